/*
 * Grasshopper component that pairs one bounded implicit function with a thickness number and
 * outputs an ImplicitOnion3d object holding both. Both inputs are read by index in the order they
 * are registered.
 */
using System;
using Grasshopper.Kernel;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Operation
{
    public class ImplicitOnion : GH_Component
    {
        public ImplicitOnion() : base("ImplicitOnion", "ImplicitOnion", "Implicit Onion", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
            // Thickness has no default value, so it must be supplied for the solve to continue.
            pManager.AddNumberParameter("Thickness", "T", "Thickness", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitOnion", "O", "ImplicitOnion", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d function3d = null;
            // GetData replaces this starting value when it succeeds; if it fails, the method
            // returns first, so 0.1 never reaches the output.
            var thickness = 0.1;

            if (!DA.GetData(0, ref function3d)) { return; }
            if (!DA.GetData(1, ref thickness)) { return; }
            DA.SetData(0, new ImplicitOnion3d()
            {
                Function = function3d,
                Thickness = thickness
            });
        }

        protected override Bitmap Icon => Properties.Resources.Onion;

        public override Guid ComponentGuid => new Guid("25ef74ec-88c1-4410-bc07-5aec84e890a9");
    }
}
