/*
 * Turns one bounded implicit function into a shell by wrapping it in an ImplicitShell3d whose
 * Inside interval comes from two distances. SolveInstance reads the function and both distances,
 * builds the wrapper and outputs it unevaluated.
 */
using Grasshopper.Kernel;
using System;
using g3;

namespace Jellyfish
{
    public class ImplicitShell : GH_Component
    {
        #region Constructor
        public ImplicitShell()
          : base("ImplicitShell", "ImplicitShell",
              "Implicit Shell",
              "Jellyfish", "Operation")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
            // Neither distance has a default, so both must be connected before a shell is
            // produced.
            pManager.AddNumberParameter("OffsetDistance1", "D1", "Offset Distance", GH_ParamAccess.item);
            pManager.AddNumberParameter("OffsetDistance2", "D2", "Offset Distance", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitShell", "F", "ImplicitShell", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d function = null;
            double d1 = 0;
            double d2 = 0;
            if (!DA.GetData(0, ref function)) { return; }
            if (!DA.GetData(1, ref d1)) { return; }
            if (!DA.GetData(2, ref d2)) { return; }

            ImplicitShell3d shell = new ImplicitShell3d();
            shell.A = function;
            // The two distances become the Inside interval in the order given. For example, D1 =
            // -1 and D2 = 1 give the interval from -1 to 1 around the surface. The values are
            // passed unsorted.
            shell.Inside = new Interval1d(d1,d2);
            DA.SetData(0, shell);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.Shell; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("63e568b9-34aa-466a-a19c-613b919914d9"); }
        }
        #endregion
    }
}
