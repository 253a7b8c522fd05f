// Stand-in for RhinoCommon (curves, surfaces, breps, Point3dList): own code written from the plug-in's calls; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.Collections
{
    public class Point3dList : List<Point3d>
    {
        public Point3dList() { }
        public Point3dList(IEnumerable<Point3d> collection) : base(collection) { }
    }
}

namespace Rhino.Geometry
{
    /// <summary>Here every curve is a polyline: parameter i at point i, domain 0 to the segment count.</summary>
    public abstract class Curve : GeometryBase
    {
        internal readonly List<Point3d> Pts;
        internal Curve(IEnumerable<Point3d> points) { Pts = points.ToList(); }

        public Interval Domain => new Interval(0, Pts.Count - 1);
        public Point3d PointAtStart => Pts[0];
        public Point3d PointAtEnd => Pts[Pts.Count - 1];
        public bool IsClosed => Pts.Count > 2 && PointAtStart.DistanceTo(PointAtEnd) == 0;

        public Point3d PointAt(double t)
        {
            if (Pts.Count == 1) { return Pts[0]; }
            t = Domain.Clamp(t);
            int i = Math.Min((int)Math.Floor(t), Pts.Count - 2);
            return Pts[i] + (t - i) * (Pts[i + 1] - Pts[i]);
        }

        public bool ClosestPoint(Point3d testPoint, out double t)
        {
            t = 0;
            double best = double.MaxValue;
            for (int i = 0; i + 1 < Pts.Count; i++)
            {
                Vector3d d = Pts[i + 1] - Pts[i];
                double dd = d * d;
                double s = dd > 0 ? Math.Max(0, Math.Min(1, ((testPoint - Pts[i]) * d) / dd)) : 0;
                Vector3d e = Pts[i] + s * d - testPoint;
                if (e * e < best) { best = e * e; t = i + s; }
            }
            return Pts.Count > 0;
        }

        public bool TryGetPolyline(out Polyline polyline)
        {
            polyline = new Polyline(Pts);
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Pts);

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Pts.Count; i++) { Pts[i] = xform.Apply(Pts[i]); }
            return true;
        }
    }

    public class PolylineCurve : Curve
    {
        public PolylineCurve(IEnumerable<Point3d> points) : base(points) { }
        public override GeometryBase Duplicate() => new PolylineCurve(Pts);
    }

    /// <summary>Degree 1 through the points, parameterized as PolylineCurve.</summary>
    public class NurbsCurve : Curve
    {
        internal NurbsCurve(IEnumerable<Point3d> points) : base(points) { }
        public override GeometryBase Duplicate() => new NurbsCurve(Pts);
    }

    public class Polyline : Rhino.Collections.Point3dList
    {
        public Polyline() { }
        public Polyline(IEnumerable<Point3d> collection) : base(collection) { }
        public bool IsClosed => Count > 2 && this[0].DistanceTo(this[Count - 1]) == 0;
        public NurbsCurve ToNurbsCurve() => new NurbsCurve(this);
    }

    public abstract class Surface : GeometryBase
    {
        public abstract Interval Domain(int direction);
        public abstract Point3d PointAt(double u, double v);
        public abstract Vector3d NormalAt(double u, double v);
        /// <summary>The closest point within the domain.</summary>
        public abstract bool ClosestPoint(Point3d testPoint, out double u, out double v);
    }

    /// <summary>u, v are plane coordinates; the normal is the plane's Z.</summary>
    public class PlaneSurface : Surface
    {
        private Plane plane;
        private Interval x, y;

        public PlaneSurface(Plane plane, Interval xExtents, Interval yExtents)
        {
            this.plane = plane;
            x = xExtents;
            y = yExtents;
        }

        public override Interval Domain(int direction) => direction == 0 ? x : y;
        public override Point3d PointAt(double u, double v) => plane.PointAt(u, v);
        public override Vector3d NormalAt(double u, double v) => plane.ZAxis;

        public override bool ClosestPoint(Point3d testPoint, out double u, out double v)
        {
            plane.ClosestParameter(testPoint, out u, out v);
            u = x.Clamp(u);
            v = y.Clamp(v);
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate) =>
            new BoundingBox(new[] { PointAt(x.T0, y.T0), PointAt(x.T1, y.T0), PointAt(x.T0, y.T1), PointAt(x.T1, y.T1) });

        public override bool Transform(Transform xform)
        {
            plane = plane.Transformed(xform, out double sx, out double sy, out _);
            x = x.Scaled(sx);
            y = y.Scaled(sy);
            return true;
        }
    }

    /// <summary>Only box breps: faces 2a (min side) and 2a+1 (max side) on axis a of the box plane;
    /// edge 4a + bits of the other two sides along axis a; vertex x + 2y + 4z bits (1 = max side).</summary>
    public class Brep : GeometryBase
    {
        private Box box;

        private Brep(Box box) { this.box = box; }

        public static Brep CreateFromBox(Box box) => new Brep(box);


        public override BoundingBox GetBoundingBox(bool accurate) => box.BoundingBox;

        /// <summary>
        /// The result is always rebuilt as a box from the transformed plane and three scaled
        /// intervals, so a shear cannot be represented. RhinoCommon's `Brep.Transform` applies the
        /// transform to the brep's own geometry, so a sheared box becomes a slanted solid there.
        /// </summary>
        public override bool Transform(Transform xform)
        {
            var p = box.Plane.Transformed(xform, out double sx, out double sy, out double sz);
            box = new Box(p, box.X.Scaled(sx), box.Y.Scaled(sy), box.Z.Scaled(sz));
            return true;
        }

        private Vector3d Local(Point3d p)
        {
            Vector3d d = p - box.Plane.Origin;
            return new Vector3d(d * box.Plane.XAxis, d * box.Plane.YAxis, d * box.Plane.ZAxis);
        }

        private Interval Side(int axis) => axis == 0 ? box.X : axis == 1 ? box.Y : box.Z;

        public Point3d ClosestPoint(Point3d testPoint)
        {
            ClosestPoint(testPoint, out Point3d p, out _, out _, out _, 0, out _);
            return p;
        }

        public bool ClosestPoint(Point3d testPoint, out Point3d closestPoint, out ComponentIndex ci, out double s, out double t, double maximumDistance, out Vector3d normal)
        {
            Vector3d q = Local(testPoint);
            double[] c = { q.X, q.Y, q.Z };
            bool inside = true;
            int near = 0;
            double nearD = double.MaxValue, nearV = 0;
            for (int a = 0; a < 3; a++)
            {
                Interval iv = Side(a);
                if (c[a] < iv.Min || c[a] > iv.Max) { inside = false; }
                c[a] = iv.Clamp(c[a]);
                foreach (double b in new[] { iv.Min, iv.Max })
                {
                    if (Math.Abs(c[a] - b) < nearD) { nearD = Math.Abs(c[a] - b); near = a; nearV = b; }
                }
            }
            // A point inside goes to the nearest face.
            if (inside) { c[near] = nearV; }
            int[] side = new int[3];
            int count = 0, edgeAxis = 0;
            var n = Vector3d.Zero;
            Vector3d[] axes = { box.Plane.XAxis, box.Plane.YAxis, box.Plane.ZAxis };
            for (int a = 0; a < 3; a++)
            {
                Interval iv = Side(a);
                side[a] = c[a] <= iv.Min ? -1 : c[a] >= iv.Max ? 1 : 0;
                if (side[a] != 0) { count++; n += side[a] * axes[a]; }
                else { edgeAxis = a; }
            }
            n.Unitize();
            normal = n;
            closestPoint = box.PointAt(c[0], c[1], c[2]);
            int f = Array.FindIndex(side, k => k != 0);
            s = c[(f + 1) % 3];
            t = c[(f + 2) % 3];
            int bit(int a) => side[a] > 0 ? 1 : 0;
            ci = count == 1 ? new ComponentIndex(ComponentIndexType.BrepFace, 2 * f + bit(f))
                : count == 2 ? new ComponentIndex(ComponentIndexType.BrepEdge, 4 * edgeAxis + bit((edgeAxis + 1) % 3) + 2 * bit((edgeAxis + 2) % 3))
                : new ComponentIndex(ComponentIndexType.BrepVertex, bit(0) + 2 * bit(1) + 4 * bit(2));
            if (maximumDistance > 0 && closestPoint.DistanceTo(testPoint) > maximumDistance)
            {
                ci = new ComponentIndex();
                return false;
            }
            return true;
        }

        /// <summary>Within tolerance of the surface counts as inside unless strictlyIn.</summary>
        public bool IsPointInside(Point3d point, double tolerance, bool strictlyIn)
        {
            Vector3d q = Local(point);
            double tol = strictlyIn ? -tolerance : tolerance;
            for (int a = 0; a < 3; a++)
            {
                Interval iv = Side(a);
                if (strictlyIn ? !(q[a] > iv.Min - tol && q[a] < iv.Max + tol) : !(q[a] >= iv.Min - tol && q[a] <= iv.Max + tol))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
