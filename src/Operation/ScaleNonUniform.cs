/*
 * Grasshopper component that reads a bounded implicit function, three per-axis scale factors and a
 * center plane, then outputs a ScaleNonUniform3d object holding them. The five inputs are read by
 * indices 0 to 4 in the order they are registered, and the first one that fails to read ends the
 * solve without output.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Operation
{
    public class ScaleNonUniform : GH_Component
    {
        public ScaleNonUniform() : base("ScaleNonUniform", "ScaleNonUniform", "ScaleNonUniform", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
            // Each axis factor defaults to 1.0, so an unconnected axis input still supplies a
            // value.
            pManager.AddNumberParameter("ScaleX", "SX", "Scale at X Direction", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("ScaleY", "SY", "Scale atY Direction", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("ScaleZ", "SZ", "Scale at Z Direction", GH_ParamAccess.item, 1.0);
            // The center is a plane rather than a point, and it has no default, so it must be
            // connected before any output appears.
            pManager.AddPlaneParameter("Center", "C", "Center Plane", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d f = null;
            double scaleX = 1.0;
            double scaleY = 1.0;
            double scaleZ = 1.0;
            // GetData overwrites this plane; if reading fails, the method returns before the plane
            // is used.
            Plane center = new Plane();

            if (!DA.GetData(0, ref f)) { return; }
            if (!DA.GetData(1, ref scaleX)) { return; }
            if (!DA.GetData(2, ref scaleY)) { return; }
            if (!DA.GetData(3, ref scaleZ)) { return; }
            if (!DA.GetData(4, ref center)) { return; }
            DA.SetData(0, new ScaleNonUniform3d()
            {
                Function = f,
                ScaleX = scaleX,
                ScaleY = scaleY,
                ScaleZ = scaleZ,
                Center = center
            });
        }

        protected override Bitmap Icon => Properties.Resources.ScaleNU;

        public override Guid ComponentGuid => new Guid("890752b6-1caf-40c9-bcd8-799140abf63e");
    }
}
