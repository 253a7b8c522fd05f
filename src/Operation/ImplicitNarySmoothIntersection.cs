/*
 * Grasshopper component that gathers a list of bounded implicit functions and a strength number,
 * then outputs one ImplicitNarySmoothIntersection3dV2 object whose Children is that list. The list
 * input uses list access, so the whole list arrives in one SolveInstance call rather than one call
 * per item.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Operation
{
    public class ImplicitNarySmoothIntersection : GH_Component
    {
        public ImplicitNarySmoothIntersection() : base("ImplicitNarySmoothIntersection", "ImplicitNarySmoothIntersection", "Implicit N Array Smooth Intersection", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Functions", "F", "Functions", GH_ParamAccess.list);
            pManager.AddNumberParameter("Strength", "S", "Strength", GH_ParamAccess.item, 0.1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitNarySmoothIntersection", "F", "ImplicitNarySmoothIntersection", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var functions = new List<BoundedImplicitFunction3d>();
            var strength = 0.1;
            // GetDataList fills the list created above; if the input cannot be read, the solve
            // stops and no output is set.
            if (!DA.GetDataList(0, functions)) { return; }
            if (!DA.GetData(1, ref strength)) { return; }
            DA.SetData(0, new ImplicitNarySmoothIntersection3dV2()
            {
                Children = functions,
                Strength = strength
            });
        }

        protected override Bitmap Icon => Properties.Resources.ImplicitIntersectionNS;

        public override Guid ComponentGuid => new Guid("1b23f8a2-cf0d-48af-842a-f825841aaa5d");
    }
}
