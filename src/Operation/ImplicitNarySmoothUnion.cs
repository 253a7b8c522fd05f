/*
 * Grasshopper component that collects a list of bounded implicit functions and a strength value,
 * then outputs one ImplicitNarySmoothUnion3dV2 object built from them. Because the Functions input
 * is registered with list access, every item arrives together in a single SolveInstance call.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Operation
{
    public class ImplicitNarySmoothUnion : GH_Component
    {
        public ImplicitNarySmoothUnion() : base("ImplicitNarySmoothUnion", "ImplicitNarySmoothUnion", "Implicit N Array Smooth Union", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Functions", "F", "Functions", GH_ParamAccess.list);
            // Strength defaults to 0.1, so leaving it unconnected does not block the solve.
            pManager.AddNumberParameter("Strength", "S", "Strength", GH_ParamAccess.item, 0.1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitNarySmoothUnion", "F", "ImplicitNarySmoothUnion", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var functions = new List<BoundedImplicitFunction3d>();
            var strength = 0.1;
            // If the list input cannot be read, the method returns without calling SetData, so the
            // output stays empty.
            if (!DA.GetDataList(0, functions)) { return; }
            if (!DA.GetData(1, ref strength)) { return; }
            DA.SetData(0, new ImplicitNarySmoothUnion3dV2()
            {
                Children = functions,
                Strength = strength
            });
        }

        protected override Bitmap Icon => Properties.Resources.ImplicitUnionNS;

        public override Guid ComponentGuid => new Guid("ca7cfe28-c92b-4bea-af56-3503464f5269");
    }
}
