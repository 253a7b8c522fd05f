/*
 * Wraps one implicit function A, a list of functions B and a strength value into an
 * ImplicitNarySmoothDifference3dV2 object and outputs it for downstream components; nothing is
 * evaluated here. SolveInstance reads the three inputs in order and returns without setting the
 * output as soon as any read fails.
 */
using g3;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Jellyfish.Operation
{
    public class ImplicitNarySmoothDifference : GH_Component
    {
        public ImplicitNarySmoothDifference() : base("ImplicitNarySmoothDifference", "ImplicitNarySmoothDifference", "Implicit N Array Smooth Difference", "Jellyfish", "Operation")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionA", "A", "Function A", GH_ParamAccess.item);
            // B uses list access, so one solve receives every connected function at once, and they
            // all go into the single BSet of one output object.
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionB", "B", "Function B", GH_ParamAccess.list);

            pManager.AddNumberParameter("Strength", "S", "Strength", GH_ParamAccess.item, 0.1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitNarySmoothDifference", "F", "ImplicitNarySmoothDifference", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Input
            BoundedImplicitFunction3d a = null;
            List<BoundedImplicitFunction3d> b = new List<BoundedImplicitFunction3d>();            
            // This starting value is overwritten by the read from input 2, whose registered
            // default is also 0.1.
            double s = 0.1;

            if (!DA.GetData(0, ref a)) return;
            if (!DA.GetDataList(1, b)) return;
            if (!DA.GetData(2, ref s)) return;

            ImplicitNarySmoothDifference3dV2 difference = new ImplicitNarySmoothDifference3dV2();
            difference.A = a;
            difference.BSet = b;            
            difference.Strength = s;

            DA.SetData(0, difference);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitDifferenceNS;
            }
        }
        public override Guid ComponentGuid
        {
            // This Guid identifies the component in saved Grasshopper definitions, so changing it
            // stops existing files from finding this component.
            get { return new Guid("d8eadcc3-b24a-4fe2-bc6b-592f22812190"); }
        }
    }
}
