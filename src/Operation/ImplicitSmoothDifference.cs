/*
 * Grasshopper component that reads two bounded implicit functions and a strength number, then
 * outputs an ImplicitSmoothDifference3dV2 built from them. A comes from input 0 and B from input
 * 1, and each goes into the property of the same name, so swapping the registrations swaps the
 * operands.
 */
using System;
using Grasshopper.Kernel;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Operation
{
    public class ImplicitSmoothDifference : GH_Component
    {
        public ImplicitSmoothDifference() : base("ImplicitSmoothDifference", "ImplicitSmoothDifference", "Implicit Smooth Difference", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionA", "A", "Function A", GH_ParamAccess.item);
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionB", "B", "Function B", GH_ParamAccess.item);
            // With the 0.1 default, the strength input need not be connected.
            pManager.AddNumberParameter("Strength", "S", "Strength", GH_ParamAccess.item, 0.1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitSmoothDifference", "F", "ImplicitSmoothDifference", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d function3dA = null;
            BoundedImplicitFunction3d function3dB = null;
            var strength = 0.1;

            // Each GetData failure returns before SetData, so a missing function leaves the output
            // empty.
            if (!DA.GetData(0, ref function3dA)) { return; }
            if (!DA.GetData(1, ref function3dB)) { return; }
            if (!DA.GetData(2, ref strength)) { return; }
            DA.SetData(0, new ImplicitSmoothDifference3dV2()
            {
                A = function3dA,
                B = function3dB,
                Strength = strength
            });
        }

        protected override Bitmap Icon => Properties.Resources.ImplicitDifferenceS;

        /// <summary>
        /// Grasshopper uses this fixed Guid to match saved components to this class.
        /// </summary>
        public override Guid ComponentGuid => new Guid("b504f3cb-afed-4369-bb41-3344c60d8bfc");
    }
}
