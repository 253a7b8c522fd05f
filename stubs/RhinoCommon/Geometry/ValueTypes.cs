// Stand-in for RhinoCommon (Rhino.Geometry value types): own code written from the plug-in's calls; not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Rhino.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public static Point3d Origin => new Point3d(0, 0, 0);

        public double DistanceTo(Point3d other) => (this - other).Length;

        public void Transform(Transform xform)
        {
            this = xform.Apply(this);
        }

        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator +(Point3d a, Vector3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3d operator -(Point3d a, Vector3d b) => new Point3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3d operator *(Point3d a, double t) => new Point3d(a.X * t, a.Y * t, a.Z * t);
        public static Point3d operator *(double t, Point3d a) => a * t;
        public static Point3d operator /(Point3d a, double t) => new Point3d(a.X / t, a.Y / t, a.Z / t);

        public override string ToString() => Format(X, Y, Z);

        internal static string Format(double x, double y, double z) =>
            string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", x, y, z);
    }

    public struct Point3f
    {
        public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector3d(Point3d p) : this(p.X, p.Y, p.Z) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public static Vector3d Zero => new Vector3d(0, 0, 0);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public bool Unitize()
        {
            double l = Length;
            if (l == 0 || double.IsNaN(l)) { return false; }
            this = this / l;
            return true;
        }

        public static double Multiply(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static Vector3d CrossProduct(Vector3d a, Vector3d b) =>
            new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
        public static Vector3d operator *(double t, Vector3d a) => a * t;
        public static double operator *(Vector3d a, Vector3d b) => Multiply(a, b);
        public static Vector3d operator /(Vector3d a, double t) => new Vector3d(a.X / t, a.Y / t, a.Z / t);

        public override string ToString() => Point3d.Format(X, Y, Z);

        internal double this[int i] => i == 0 ? X : i == 1 ? Y : Z;
    }

    public struct Plane
    {
        /// <summary>X is unitized, Y made orthogonal to X and unitized, Z = X × Y.</summary>
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            Origin = origin;
            xDirection.Unitize();
            yDirection -= (yDirection * xDirection) * xDirection;
            yDirection.Unitize();
            XAxis = xDirection;
            YAxis = yDirection;
            ZAxis = Vector3d.CrossProduct(xDirection, yDirection);
        }

        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }
        public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
        public static Plane WorldYZ => new Plane(Point3d.Origin, Vector3d.YAxis, Vector3d.ZAxis);

        public Point3d PointAt(double u, double v) => Origin + u * XAxis + v * YAxis;
        public Point3d PointAt(double u, double v, double w) => Origin + u * XAxis + v * YAxis + w * ZAxis;

        public bool ClosestParameter(Point3d testPoint, out double s, out double t)
        {
            Vector3d d = testPoint - Origin;
            s = d * XAxis;
            t = d * YAxis;
            return true;
        }

        public double DistanceTo(Point3d testPoint) => (testPoint - Origin) * ZAxis;

        // The image of this plane under xform, with the signed scale along each axis.
        internal Plane Transformed(Transform xform, out double sx, out double sy, out double sz)
        {
            Point3d o = xform.Apply(Origin);
            Vector3d x = xform.Apply(Origin + XAxis) - o, y = xform.Apply(Origin + YAxis) - o;
            var p = new Plane(o, x, y);
            sx = x * p.XAxis;
            sy = y * p.YAxis;
            sz = (xform.Apply(Origin + ZAxis) - o) * p.ZAxis;
            return p;
        }
    }

    public struct Interval
    {
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
        public double T0 { get; set; }
        public double T1 { get; set; }
        public double Min => Math.Min(T0, T1);
        public double Max => Math.Max(T0, T1);
        public double Length => T1 - T0;
        public double Mid => 0.5 * (T0 + T1);
        public double NormalizedParameterAt(double t) => (t - T0) / (T1 - T0);
        internal double Clamp(double t) => Math.Max(Min, Math.Min(Max, t));
        internal Interval Scaled(double s) => new Interval(T0 * s, T1 * s);
    }

    public struct BoundingBox
    {
        public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
        {
            Min = new Point3d(minX, minY, minZ);
            Max = new Point3d(maxX, maxY, maxZ);
        }

        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }

        public BoundingBox(IEnumerable<Point3d> points)
        {
            this = Empty;
            foreach (var p in points) { Union(p); }
        }

        public Point3d Min { get; set; }
        public Point3d Max { get; set; }
        public static BoundingBox Empty => new BoundingBox(1, 0, 0, -1, 0, 0);
        public bool IsValid => Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
        public Point3d Center => 0.5 * (Min + Max);
        public Vector3d Diagonal => Max - Min;

        /// <summary>True picks the minimum on that axis.</summary>
        public Point3d Corner(bool minX, bool minY, bool minZ) =>
            new Point3d(minX ? Min.X : Max.X, minY ? Min.Y : Max.Y, minZ ? Min.Z : Max.Z);

        public Point3d[] GetCorners()
        {
            var r = new Point3d[8];
            for (int i = 0; i < 8; i++)
            {
                r[i] = Corner((i & 1) == 0, (i & 2) == 0, (i & 4) == 0);
            }
            return r;
        }

        public bool Transform(Transform xform)
        {
            if (!IsValid) { return false; }
            var c = GetCorners();
            this = Empty;
            foreach (var p in c) { Union(xform.Apply(p)); }
            return true;
        }

        public void Union(Point3d point)
        {
            if (!IsValid) { Min = Max = point; return; }
            Min = new Point3d(Math.Min(Min.X, point.X), Math.Min(Min.Y, point.Y), Math.Min(Min.Z, point.Z));
            Max = new Point3d(Math.Max(Max.X, point.X), Math.Max(Max.Y, point.Y), Math.Max(Max.Z, point.Z));
        }

        public void Union(BoundingBox other)
        {
            if (!other.IsValid) { return; }
            Union(other.Min);
            Union(other.Max);
        }

        public bool Contains(Point3d point) =>
            Min.X <= point.X && point.X <= Max.X && Min.Y <= point.Y && point.Y <= Max.Y && Min.Z <= point.Z && point.Z <= Max.Z;

        public override string ToString() => Min + " - " + Max;
    }

    public struct Box
    {
        /// <summary>World XY plane and the box's world intervals.</summary>
        public Box(BoundingBox bbox)
            : this(Plane.WorldXY, new Interval(bbox.Min.X, bbox.Max.X), new Interval(bbox.Min.Y, bbox.Max.Y), new Interval(bbox.Min.Z, bbox.Max.Z))
        {
        }

        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize)
        {
            Plane = basePlane;
            X = xSize;
            Y = ySize;
            Z = zSize;
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }
        public Interval Z { get; set; }
        public Point3d Center => PointAt(X.Mid, Y.Mid, Z.Mid);
        public BoundingBox BoundingBox => new BoundingBox(GetCorners());
        public Point3d PointAt(double x, double y, double z) => Plane.PointAt(x, y, z);

        public Point3d[] GetCorners()
        {
            var r = new Point3d[8];
            for (int i = 0; i < 8; i++)
            {
                r[i] = PointAt((i & 1) == 0 ? X.T0 : X.T1, (i & 2) == 0 ? Y.T0 : Y.T1, (i & 4) == 0 ? Z.T0 : Z.T1);
            }
            return r;
        }
    }

    /// <summary>A 4×4 matrix acting on column vectors; a * b applies b first.</summary>
    public struct Transform
    {
        // Row-major; never changed in place (the setter copies), so copies of a Transform stay independent.
        private double[] m;
        private static readonly double[] Zero = new double[16];

        private Transform(double[] values) { m = values; }

        /// <summary>
        /// Row and column are folded into one array position with no check of each index on its
        /// own, so row 0, column 5 reads position 5 (row 1, column 1) instead of failing, and only
        /// a position outside 0 to 15 fails. RhinoCommon throws IndexOutOfRangeException whenever
        /// either index is outside 0 to 3.
        /// </summary>
        public double this[int row, int column]
        {
            get { return (m ?? Zero)[row * 4 + column]; }
            set
            {
                var c = (double[])(m ?? Zero).Clone();
                c[row * 4 + column] = value;
                m = c;
            }
        }


        public static Transform Translation(Vector3d motion) =>
            new Transform(new double[] { 1, 0, 0, motion.X, 0, 1, 0, motion.Y, 0, 0, 1, motion.Z, 0, 0, 0, 1 });

        /// <summary>Right-hand rule about the axis through the center.</summary>
        public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            rotationAxis.Unitize();
            Vector3d help = Math.Abs(rotationAxis.X) < 0.9 ? Vector3d.XAxis : Vector3d.YAxis;
            Vector3d x = Vector3d.CrossProduct(help, rotationAxis);
            x.Unitize();
            Vector3d y = Vector3d.CrossProduct(rotationAxis, x);
            double c = Math.Cos(angleRadians), s = Math.Sin(angleRadians);
            return Map(new Plane(rotationCenter, x, y), new Plane(rotationCenter, c * x + s * y, c * y - s * x), 1, 1, 1);
        }

        public static Transform Mirror(Plane mirrorPlane) => Map(mirrorPlane, mirrorPlane, 1, 1, -1);

        public static Transform Scale(Point3d anchor, double scaleFactor)
        {
            var p = Plane.WorldXY;
            p.Origin = anchor;
            return Map(p, p, scaleFactor, scaleFactor, scaleFactor);
        }

        public static Transform Scale(Plane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor) =>
            Map(plane, plane, xScaleFactor, yScaleFactor, zScaleFactor);

        public static Transform PlaneToPlane(Plane plane0, Plane plane1) => Map(plane0, plane1, 1, 1, 1);

        // Maps a's frame onto b's, scaling along a's axes by sx, sy, sz: L = sum s_k b_k a_k^T, t = b.O - L a.O.
        private static Transform Map(Plane a, Plane b, double sx, double sy, double sz)
        {
            var r = new double[16];
            Vector3d[] ax = { a.XAxis, a.YAxis, a.ZAxis }, bx = { b.XAxis, b.YAxis, b.ZAxis };
            double[] s = { sx, sy, sz };
            Vector3d ao = new Vector3d(a.Origin), bo = new Vector3d(b.Origin);
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        r[i * 4 + j] += s[k] * bx[k][i] * ax[k][j];
                    }
                    r[i * 4 + 3] -= r[i * 4 + j] * ao[j];
                }
                r[i * 4 + 3] += bo[i];
            }
            r[15] = 1;
            return new Transform(r);
        }

        public static Transform operator *(Transform a, Transform b)
        {
            var r = new double[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        r[i * 4 + j] += a[i, k] * b[k, j];
                    }
                }
            }
            return new Transform(r);
        }

        internal Point3d Apply(Point3d p)
        {
            var a = m ?? Zero;
            double w = a[12] * p.X + a[13] * p.Y + a[14] * p.Z + a[15];
            return new Point3d(
                (a[0] * p.X + a[1] * p.Y + a[2] * p.Z + a[3]) / w,
                (a[4] * p.X + a[5] * p.Y + a[6] * p.Z + a[7]) / w,
                (a[8] * p.X + a[9] * p.Y + a[10] * p.Z + a[11]) / w);
        }

        // Columns of the linear part.
        private Vector3d Col(int j) => new Vector3d(this[0, j], this[1, j], this[2, j]);

        // True when the linear part reverses orientation (a mirror).
        internal bool Flips => Vector3d.CrossProduct(Col(0), Col(1)) * Col(2) < 0;

        // Unit normal direction: the inverse transpose of the linear part, via its cofactor matrix.
        internal Vector3d ApplyNormal(Vector3d n)
        {
            Vector3d c0 = Col(0), c1 = Col(1), c2 = Col(2);
            Vector3d r = n.X * Vector3d.CrossProduct(c1, c2) + n.Y * Vector3d.CrossProduct(c2, c0) + n.Z * Vector3d.CrossProduct(c0, c1);
            r.Unitize();
            return Flips ? -r : r;
        }
    }

    public enum ComponentIndexType
    {
        InvalidType = 0,
        BrepVertex = 1,
        BrepEdge = 2,
        BrepFace = 3,
    }

    public struct ComponentIndex
    {
        public ComponentIndex(ComponentIndexType type, int index)
        {
            ComponentIndexType = type;
            Index = index;
        }

        public ComponentIndexType ComponentIndexType { get; private set; }
        public int Index { get; private set; }
    }
}
