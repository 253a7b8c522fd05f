/*
 * Grasshopper component that wraps a Rhino surface and a radius number in an
 * ImplicitSurface3dSided object and passes it out as an implicit function. It appears under the
 * Jellyfish tab in the Function panel.
 */
using System;
using Rhino.Geometry;
using Grasshopper.Kernel;
using g3;
using Jellyfish.Option;
using System.Drawing;
using Jellyfish.Property;

namespace Jellyfish.Function
{
    public class ImplicitSurfaceSided : GH_Component
    {
        public ImplicitSurfaceSided() : base("ImplicitSurfaceSided", "ImplicitSurfaceSided", "Implicit Surface Sided", "Jellyfish", "Function") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "Srf", "Surface", GH_ParamAccess.item);
            // The radius is passed on as given, with no range check, and the default of 1 means an
            // unconnected input still yields a value.
            pManager.AddNumberParameter("Radius", "R", "Radius", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitSurfaceSided", "S", "ImplicitSurfaceSided", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Surface surface = null;
            double offset = 1;

            if (!DA.GetData(0, ref surface)) { return; }
            if (!DA.GetData(1, ref offset)) { return; }
            // The local named offset feeds the Radius property, and the surface read from input 0
            // feeds the Surface property.
            DA.SetData(0, new ImplicitSurface3dSided()
            {
                Surface = surface,
                Radius = offset
            });
        }

        protected override Bitmap Icon => Properties.Resources.ImplicitSurfaceSided;

        public override Guid ComponentGuid => new Guid("1fb77e3d-2073-415c-97d1-2207f67fb1df");
    }
}
