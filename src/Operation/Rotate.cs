/*
 * Grasshopper component that combines a bounded implicit function, an angle and a plane into a
 * Rotate3d object and outputs it.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Operation
{
    public class Rotate : GH_Component
    {
        public Rotate() : base("Rotate", "Rotate", "Rotate", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
            // The angle defaults to 0.0 and the plane to world XY, so only the function input must
            // be connected.
            pManager.AddNumberParameter("Angle", "A", "Angle in radius", GH_ParamAccess.item, 0.0);
            pManager.AddPlaneParameter("Plane", "Pl", "Mirror Plane", GH_ParamAccess.item, Plane.WorldXY);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d f = null;
            double angle = 0;
            Plane plane = new Plane();

            if (!DA.GetData(0, ref f)) { return; }
            // The angle number is passed to Rotate3d as read, with no conversion or range check.
            if (!DA.GetData(1, ref angle)) { return; }
            if (!DA.GetData(2, ref plane)) { return; }
            DA.SetData(0, new Rotate3d()
            {
                Function = f,
                Angle = angle,
                Plane = plane
            });
        }

        protected override Bitmap Icon => Properties.Resources.Rotate;

        public override Guid ComponentGuid => new Guid("b834bd2b-0dcf-48bd-a412-1fb1c7f38f04");
    }
}
