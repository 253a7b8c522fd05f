/*
 * Implicit fields around a Rhino surface, built from the closest point found by surface
 * parameters. One class takes the unsigned distance minus Offset, giving a slab of that
 * half-thickness around the surface. The other signs the distance by the surface normal and
 * subtracts Radius, so only one side counts. Bounds pad the surface's box by that amount, or by
 * 0.1 when it is zero.
 */
using g3;
using Rhino.Display;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;

namespace Jellyfish
{
    // surface or plane with fixed offset
    public class ImplicitSurface3d : BoundedImplicitFunction3d
    {
        public Surface Surface;
        public double Offset;

        public double Value(ref Vector3d pt)
        {
            Point3d rPt = new Point3d(pt.x, pt.y, pt.z);
            double u = 0;
            double v = 0;
            double dist = 0;
            Surface.ClosestPoint(rPt, out u, out v);
            // Both sides of the surface give a positive distance, so the field is negative only
            // within Offset of it.
            dist = Surface.PointAt(u, v).DistanceTo(rPt);

            return dist - Offset;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = Surface.GetBoundingBox(true);
            Point3d max = bounds.Corner(true, true, true);
            Point3d min = bounds.Corner(false, false, false);
            Vector3d rad = 0.1 * Vector3d.One;
            if (Offset != 0) { rad = Offset * Vector3d.One; }
            var g3Max = new Vector3d(max.X, max.Y, max.Z);
            var g3Min = new Vector3d(min.X, min.Y, min.Z);
            AxisAlignedBox3d box = new AxisAlignedBox3d(g3Max - rad, g3Max + rad);
            box.Contain(g3Min - rad);
            box.Contain(g3Min + rad);

            return box;
        }
    }

    // single sided surface or plane with fixed offset and sign params
    public class ImplicitSurface3dSided : BoundedImplicitFunction3d
    {
        public Surface Surface;
        public double Radius;

        public double Value(ref Vector3d pt)
        {
            Point3d rPt = new Point3d(pt.x, pt.y, pt.z);
            double u = 0;
            double v = 0;
            double dist = 0;
            Surface.ClosestPoint(rPt, out u, out v);
            Point3d closestPt = Surface.PointAt(u, v);
            var normal = Surface.NormalAt(u, v);
            Rhino.Geometry.Vector3d vec = rPt - closestPt;
            double dot = Rhino.Geometry.Vector3d.Multiply(vec, normal);
            // Points on the normal's side get a positive distance and points behind it a negative
            // one, so the region behind the surface counts as inside; with Radius 1, a point 3
            // behind gives -4.
            if (dot >= 0)
            {
                dist = closestPt.DistanceTo(rPt);
            }
            else
            {
                dist = -closestPt.DistanceTo(rPt);
            }
            return dist - Radius;
            
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = Surface.GetBoundingBox(true);
            Point3d max = bounds.Corner(true, true, true);
            Point3d min = bounds.Corner(false, false, false);
            Vector3d rad = 0.1 * Vector3d.One;
            // A zero Radius falls back to a 0.1 pad so a planar surface's box keeps some
            // thickness.
            if (Radius != 0) { rad = Radius * Vector3d.One; }
            var g3Max = new Vector3d(max.X, max.Y, max.Z);
            var g3Min = new Vector3d(min.X, min.Y, min.Z);
            AxisAlignedBox3d box = new AxisAlignedBox3d(g3Max - rad, g3Max + rad);
            box.Contain(g3Min - rad);
            box.Contain(g3Min + rad);

            return box;
        }
    }
}
