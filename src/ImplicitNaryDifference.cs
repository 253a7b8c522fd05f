/*
 * Subtracts a list of bounded implicit functions from a single one. SolveInstance reads function A
 * as one item and the B functions as a list. It puts them on a new ImplicitNaryDifference3d and
 * outputs that object unevaluated, for later sampling or combining.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using g3;

namespace Jellyfish
{
    public class ImplicitNaryDifference : GH_Component
    {
        #region Constructor
        public ImplicitNaryDifference()
          : base("ImplicitNaryDifference", "ImplicitNaryDifference",
              "Implicit N Array Difference",
              "Jellyfish", "Operation")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionA", "A", "Function A", GH_ParamAccess.item);
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionB", "B", "Function B", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitNaryDifference", "F", "ImplicitNaryDifference", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d functionA = null;
            List<BoundedImplicitFunction3d> functionB = new List<BoundedImplicitFunction3d>();
            if (!DA.GetData(0, ref functionA)) { return; }
            // A uses item access and B uses list access. On each solve, Grasshopper therefore
            // pairs one A with a whole B list rather than matching items one to one.
            if (!DA.GetDataList(1, functionB)) { return; }

            ImplicitNaryDifference3d function = new ImplicitNaryDifference3d();
            // A is the solid being cut and BSet holds the functions removed from it. The B list is
            // assigned by reference, not copied.
            function.A = functionA;
            function.BSet = functionB;
            DA.SetData(0, function);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ImplicitDifferenceN; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("d0e2de53-fc1b-4fcc-ba9c-86c3e578a8cd"); }
        }
        #endregion
    }
}
