/*
 * Mesh counterparts of the Brep fields. The shell's value is the unsigned distance to the closest
 * mesh point minus Radius. The solid's distance is signed, negative inside, and reduced by Offset.
 * Bounds pad the mesh's bounding box by Radius or Offset, or by 0.1 when that is zero.
 */
using g3;
using Rhino.Display;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;

namespace Jellyfish
{
    public class ImplicitMesh3d : BoundedImplicitFunction3d
    {
        public Mesh Geo;
        public double Radius;

        public double Value(ref Vector3d pt)
        {
            Point3d rPt = new Point3d(pt.x, pt.y, pt.z);
            Point3d rClPt = Geo.ClosestPoint(rPt);
            // A point on the mesh gives -Radius, the deepest value of the shell.
            double dist = rClPt.DistanceTo(rPt);
            return dist - Radius;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = Geo.GetBoundingBox(true);
            Point3d max = bounds.Corner(true, true, true);
            Point3d min = bounds.Corner(false, false, false);
            Vector3d rad = 0.1 * Vector3d.One;
            if (Radius != 0) { rad = Radius * Vector3d.One; }
            var g3Max = new Vector3d(max.X, max.Y, max.Z);
            var g3Min = new Vector3d(min.X, min.Y, min.Z);
            AxisAlignedBox3d box = new AxisAlignedBox3d(g3Max - rad, g3Max + rad);
            box.Contain(g3Min - rad);
            box.Contain(g3Min + rad);

            return box;
        }
    }

    // closed Mesh implicit with fixed offset
    public class ImplicitMeshSolid3d : BoundedImplicitFunction3d
    {
        public Mesh Geo;
        public double Offset;
        public int Mode;

        public double Value(ref Vector3d pt)
        {
            Point3d rPt = new Point3d(pt.x, pt.y, pt.z);
            Point3d rClPt = new Point3d();
            double dist = 0;
            // Mode 0 signs the distance by a point-in-mesh test with zero tolerance; any other
            // Mode uses the mesh normal at the closest point.
            if (Mode == 0)
            {
                rClPt = Geo.ClosestPoint(rPt);

                if (Geo.IsPointInside(rPt, 0.0, false))
                {
                    dist = -rClPt.DistanceTo(rPt);
                }
                else
                {
                    dist = rClPt.DistanceTo(rPt);
                }
            }
            else
            {
                Rhino.Geometry.Vector3d normalAtClosestPt = new Rhino.Geometry.Vector3d();
                // Only the sign of the dot product matters, so the vector is not unitized; unlike
                // the Brep version, there is no separate handling at edges or vertices.
                Geo.ClosestPoint(rPt, out rClPt, out normalAtClosestPt, 0.0);
                Rhino.Geometry.Vector3d vecToClosestPt = rPt - rClPt;
                double dot = Rhino.Geometry.Vector3d.Multiply(vecToClosestPt, normalAtClosestPt);
                if (dot >= 0)
                {
                    dist = rClPt.DistanceTo(rPt);
                }
                else
                {
                    dist = -rClPt.DistanceTo(rPt);
                }
            }

            // Points on the side the normal faces come out positive, so with outward normals a
            // positive Offset thickens the solid.
            return dist - Offset;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = Geo.GetBoundingBox(true);
            Point3d max = bounds.Corner(true, true, true);
            Point3d min = bounds.Corner(false, false, false);
            Vector3d offset = 0.1 * Vector3d.One;
            if (Offset != 0) { offset = Offset * Vector3d.One; }
            var g3Max = new Vector3d(max.X, max.Y, max.Z);
            var g3Min = new Vector3d(min.X, min.Y, min.Z);
            // Merging both grown corners spans min - pad to max + pad on every axis.
            AxisAlignedBox3d box = new AxisAlignedBox3d(g3Max - offset, g3Max + offset);
            box.Contain(g3Min - offset);
            box.Contain(g3Min + offset);

            return box;
        }
    }
}
