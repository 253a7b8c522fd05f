/*
 * Translates a copy of any geometry so that the minimum corner of its world-aligned bounding box
 * lands on the world origin.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;

namespace Jellyfish.Utility
{
    public class MoveGeoToWorldOrigin : GH_Component
    {
        public MoveGeoToWorldOrigin() : base("MoveGeoToWorldOrigin", "MoveGeoToWorldOrigin", "Move Object To World Origin", "Jellyfish", "Utility")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geo", "G", "Geometry", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geo", "G", "Geometry", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GeometryBase g = null;

            if (!DA.GetData(0, ref g)) return;

            // The accurate bounds are used, so the result sits exactly at the origin rather than
            // offset by a loose estimate.
            BoundingBox bbox = g.GetBoundingBox(true);
            // Corner(true, true, true) picks the corner with the smallest X, Y and Z.
            Point3d pt = bbox.Corner(true,true,true);
            Plane p = new Plane(pt,Plane.WorldXY.XAxis,Plane.WorldXY.YAxis);
            // Both planes share the world X and Y axes, so the mapping is a pure translation by
            // minus pt; for bounds starting at (5, 2, -1), the geometry moves by (-5, -2, 1).
            Transform transform = Transform.PlaneToPlane(p, Plane.WorldXY);
            // Transform changes the geometry in place, so a copy is moved and output, and the
            // incoming object is left as it is.
            g = g.Duplicate();
            g.Transform(transform);
            DA.SetData(0, g);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MoveOrigin;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("6f7d5057-09a9-4df9-9c03-915ee9d1200e"); }
        }
    }
}
