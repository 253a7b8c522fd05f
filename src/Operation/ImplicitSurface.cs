/*
 * Grasshopper component that turns a Rhino surface and a radius into an ImplicitSurface3d and
 * outputs it. It rejects a zero radius with an error message before building anything, and it is
 * listed under the Function panel.
 */
using System;
using Rhino.Geometry;
using Grasshopper.Kernel;
using g3;
using Jellyfish.Option;
using System.Drawing;
using Jellyfish.Property;

namespace Jellyfish.Operation
{
    public class ImplicitSurface : GH_Component
    {
        public ImplicitSurface() : base("ImplicitSurface", "ImplicitSurface", "Implicit Surface", "Jellyfish", "Function") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "Srf", "Surface", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius", "R", "Radius", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplictSurface", "S", "ImplictSurface", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Surface surface = null;
            // The radius input is stored in a local called offset and handed to the Offset
            // property.
            double offset = 1;

            if (!DA.GetData(0, ref surface)) { return; }
            if (!DA.GetData(1, ref offset)) { return; }
            // A radius of exactly 0 adds an error message to the component and returns with no
            // output; any other value, negative ones included, passes through unchanged.
            if (offset == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Radius must be a Non Zero Value");
                return;
            }
            DA.SetData(0, new ImplicitSurface3d()
            {
                Surface = surface,
                Offset = offset
            });
        }

        protected override Bitmap Icon => Properties.Resources.ImplicitSurface;

        public override Guid ComponentGuid => new Guid("f31842d8-636c-4690-9a8d-88f527a7f419");
    }
}
