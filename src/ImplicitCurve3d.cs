/*
 * Builds tube-like implicit fields around a Rhino curve: the value is the distance from a sample
 * point to the closest curve point minus a radius, negative inside the tube. The radius is either
 * fixed or taken from the closest point's normalized parameter. It varies linearly between two
 * radii, or piecewise between three with the split at Location. Bounds pad the curve's bounding
 * box by the largest radius.
 */
using System;
using g3;
using Rhino.Display;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;

namespace Jellyfish
{
    // Simple implicit sweep with fixed width
    public class ImplicitCurve3d : BoundedImplicitFunction3d
    {
        public Curve Curve;
        public double Radius;
        public double Value(ref Vector3d pt)
        {
            Point3d rPt = new Point3d(pt.x, pt.y, pt.z);
            double t = 0;
            Curve.ClosestPoint(rPt, out t);

            double dist = (Curve.PointAt(t).DistanceTo(rPt));
            return dist - Radius;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = Curve.GetBoundingBox(true);
            Point3d max = bounds.Corner(true, true, true);
            Point3d min = bounds.Corner(false, false, false);
            // No minimum pad applies here, so a zero Radius leaves the box at the curve's own
            // extent.
            Vector3d rad = Radius * Vector3d.One;

            var g3Max = new Vector3d(max.X, max.Y, max.Z);
            var g3Min = new Vector3d(min.X, min.Y, min.Z);
            AxisAlignedBox3d box = new AxisAlignedBox3d(g3Max - rad, g3Max + rad);
            box.Contain(g3Min - rad);
            box.Contain(g3Min + rad);

            return box;
        }
    }

    // Implicit sweep with variable width, profile points determine total variation in a 1-1-1 pattern
    public class ImplicitCurve3dVar3Pts : BoundedImplicitFunction3d
    {
        public Curve Curve;
        public double Radius0;
        public double Radius1;
        public double Radius2;
        public double Location;

        private double Dif1 { get { return Radius1 - Radius0; } }
        private double Dif2 { get { return Radius2 - Radius1; } }
        private double Max { get { return MathUtil.Max(Radius0, Radius1, Radius2); } }

        private Interval Domain { get { return Curve.Domain; } }
        public double Value(ref Vector3d pt)
        {
            Point3d rPt = new Point3d(pt.x, pt.y, pt.z);
            double t = 0;
            Curve.ClosestPoint(rPt, out t);

            // p is the fraction of the parameter domain, from 0 at the start to 1 at the end,
            // which follows parameter spacing and not arc length.
            double p = Domain.NormalizedParameterAt(t);
            double dist = (Curve.PointAt(t).DistanceTo(rPt));
            double val = 0;
            // Below Location the radius goes linearly from Radius0 to Radius1, and above it from
            // Radius1 to Radius2. With radii 1, 3, 2 and Location 0.5, p = 0.25 gives radius 1 + 2
            // * 0.25 / 0.5 = 2, and p = 0.75 gives 3 - 1 * 0.5 = 2.5.
            if (p < Location)
            {
                val = dist - Radius0 - Dif1 * p / Location;
            }
            else
            {
                val = dist - Radius1 - Dif2 * (p - Location) / (1.0 - Location);
            }

            return val;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = Curve.GetBoundingBox(true);
            Point3d max = bounds.Corner(true, true, true);
            Point3d min = bounds.Corner(false, false, false);
            // Padding by the largest of the three radii covers the widest part of the tube
            // wherever it occurs.
            Vector3d rad = Max * Vector3d.One;

            var g3Max = new Vector3d(max.X, max.Y, max.Z);
            var g3Min = new Vector3d(min.X, min.Y, min.Z);

            var box = new AxisAlignedBox3d(g3Max - rad, g3Max + rad);
            box.Contain(g3Min - rad);
            box.Contain(g3Min + rad);

            return box;
        }
    }

    // Implicit sweep with variable width, profile points determine total variation in a 1-1 pattern
    public class ImplicitCurve3dVar2Pts : BoundedImplicitFunction3d
    {
        public Curve Curve;
        public double Radius0;
        public double Radius1;
        private double Dif { get { return Radius1 - Radius0; } }
        private double Max { get { return Math.Max(Radius0, Radius1); } }
        private Interval Domain { get { return Curve.Domain; } }
        public double Value(ref Vector3d pt)
        {
            Point3d rPt = new Point3d(pt.x, pt.y, pt.z);
            double t = 0;
            Curve.ClosestPoint(rPt, out t);

            double p = Domain.NormalizedParameterAt(t);
            double dist = (Curve.PointAt(t).DistanceTo(rPt));
            // The radius moves linearly from Radius0 at the curve start to Radius1 at its end; at
            // p = 0.5 it is their average.
            return dist - Radius0 - Dif * p;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = Curve.GetBoundingBox(true);
            Point3d max = bounds.Corner(true, true, true);
            Point3d min = bounds.Corner(false, false, false);
            Vector3d rad = Max * Vector3d.One;

            var g3Max = new Vector3d(max.X, max.Y, max.Z);
            var g3Min = new Vector3d(min.X, min.Y, min.Z);

            var box = new AxisAlignedBox3d(g3Max - rad, g3Max + rad);
            box.Contain(g3Min - rad);
            box.Contain(g3Min + rad);

            return box;
        }
    }
}
