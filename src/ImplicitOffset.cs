/*
 * Wraps one bounded implicit function in an ImplicitOffset3d that shifts its surface by a given
 * distance. SolveInstance reads the function and the distance and outputs the wrapper. Nothing is
 * evaluated here; the field is sampled later, for example by IsoSurface.
 */
using Grasshopper.Kernel;
using System;
using g3;

namespace Jellyfish
{
    public class ImplicitOffset : GH_Component
    {
        #region Constructor
        public ImplicitOffset()
          : base("ImplicitOffset", "ImplicitOffset",
              "Implicit Offset",
              "Jellyfish", "Operation")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
            // No default is given, so the solve stops at the GetData check until a distance is
            // connected.
            pManager.AddNumberParameter("OffsetDistance", "D", "Offset Distance", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitOffset", "F", "ImplicitOffset", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d function = null;
            double d = 0;
            if (!DA.GetData(0, ref function)) { return; }
            if (!DA.GetData(1, ref d)) { return; }

            ImplicitOffset3d offset = new ImplicitOffset3d();
            offset.A = function;
            // The distance is stored as given, with no check on sign or size. How a positive or
            // negative value moves the surface is decided by ImplicitOffset3d.
            offset.Offset = d;
            DA.SetData(0, offset);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ImplicitOffset; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("594ab325-b042-451d-8467-f53e7b28e1af"); }
        }
        #endregion
    }
}
