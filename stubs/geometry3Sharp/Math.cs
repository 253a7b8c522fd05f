// Stand-in for geometry3Sharp (g3) math types: own code written from the plug-in's calls; not the real library.
using System;

namespace g3
{
    public struct Vector3d
    {
        public double x, y, z;

        public Vector3d(double x, double y, double z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public static readonly Vector3d Zero = new Vector3d(0, 0, 0);
        public static readonly Vector3d One = new Vector3d(1, 1, 1);
        public static readonly Vector3d AxisX = new Vector3d(1, 0, 0);
        public static readonly Vector3d AxisY = new Vector3d(0, 1, 0);
        public static readonly Vector3d AxisZ = new Vector3d(0, 0, 1);

        public double this[int i]
        {
            get { return i == 0 ? x : (i == 1 ? y : z); }
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }

        public double LengthSquared { get { return x * x + y * y + z * z; } }
        public double Length { get { return Math.Sqrt(LengthSquared); } }
        public Vector3d Normalized
        {
            get { Vector3d v = this; v.Normalize(); return v; }
        }

        public double Normalize(double eps = MathUtil.ZeroTolerance)
        {
            double len = Length;
            if (len > eps)
            {
                x /= len; y /= len; z /= len;
            }
            else
            {
                len = 0; x = y = z = 0;
            }
            return len;
        }

        public double Dot(Vector3d v) { return x * v.x + y * v.y + z * v.z; }
        public Vector3d Cross(Vector3d v) { return new Vector3d(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x); }
        public double Distance(Vector3d v) { return (this - v).Length; }
        public double DistanceSquared(Vector3d v) { return (this - v).LengthSquared; }
        public static double Dot(Vector3d a, Vector3d b) { return a.Dot(b); }
        public static Vector3d Cross(Vector3d a, Vector3d b) { return a.Cross(b); }
        public static Vector3d Lerp(Vector3d a, Vector3d b, double t) { return a + t * (b - a); }

        public static Vector3d operator +(Vector3d a, Vector3d b) { return new Vector3d(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3d operator -(Vector3d a, Vector3d b) { return new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3d operator -(Vector3d a) { return new Vector3d(-a.x, -a.y, -a.z); }
        public static Vector3d operator *(Vector3d a, double f) { return new Vector3d(a.x * f, a.y * f, a.z * f); }
        public static Vector3d operator *(double f, Vector3d a) { return new Vector3d(a.x * f, a.y * f, a.z * f); }
        public static Vector3d operator *(Vector3d a, Vector3d b) { return new Vector3d(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3d operator /(Vector3d a, double f) { return new Vector3d(a.x / f, a.y / f, a.z / f); }
        public static implicit operator Vector3d(Vector3f v) { return new Vector3d(v.x, v.y, v.z); }

        /// <summary>
        /// Each part prints with the default double format here, where the library's Vector3d
        /// prints each part with eight decimals (F8).
        /// </summary>
        public override string ToString() { return x + " " + y + " " + z; }
    }

    public struct Vector3f
    {
        public float x, y, z;

        public Vector3f(float x, float y, float z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public Vector3f(double x, double y, double z)
        {
            this.x = (float)x; this.y = (float)y; this.z = (float)z;
        }

        public override string ToString() { return x + " " + y + " " + z; }
    }

    public struct Index3i
    {
        public int a, b, c;

        public Index3i(int a, int b, int c)
        {
            this.a = a; this.b = b; this.c = c;
        }

        public int this[int i]
        {
            get { return i == 0 ? a : (i == 1 ? b : c); }
            set { if (i == 0) a = value; else if (i == 1) b = value; else c = value; }
        }

        public override string ToString() { return a + " " + b + " " + c; }
    }

    public struct Index2i
    {
        public int a, b;

        public Index2i(int a, int b)
        {
            this.a = a; this.b = b;
        }

        public int this[int i]
        {
            get { return i == 0 ? a : b; }
            set { if (i == 0) a = value; else b = value; }
        }

        public override string ToString() { return a + " " + b; }
    }

    public struct Interval1d
    {
        public double a, b;

        public Interval1d(double a, double b)
        {
            this.a = a; this.b = b;
        }

        public bool Contains(double t) { return t >= a && t <= b; }
    }

    /// <summary>
    /// Here the four axes are stored vectors, kept exactly as given and neither normalized nor made
    /// orthogonal; the library's Frame3f holds an origin and a rotation quaternion, builds that
    /// rotation from the axes passed in, and gives X, Y and Z as read-only axes of that rotation.
    /// </summary>
    public struct Frame3f
    {
        public Vector3f Origin { get; set; }
        public Vector3f X { get; set; }
        public Vector3f Y { get; set; }
        public Vector3f Z { get; set; }

        public Frame3f(Vector3f origin, Vector3f x, Vector3f y, Vector3f z)
        {
            Origin = origin; X = x; Y = y; Z = z;
        }
    }

    public struct Box3d
    {
        public Vector3d Center, AxisX, AxisY, AxisZ, Extent;

        public Box3d(Frame3f frame, Vector3d extent)
        {
            Center = frame.Origin;
            AxisX = ((Vector3d)frame.X).Normalized;
            AxisY = ((Vector3d)frame.Y).Normalized;
            AxisZ = ((Vector3d)frame.Z).Normalized;
            Extent = extent;
        }
    }

    public struct AxisAlignedBox3d
    {
        public Vector3d Min, Max;

        public static readonly AxisAlignedBox3d Empty = new AxisAlignedBox3d(
            new Vector3d(double.MaxValue, double.MaxValue, double.MaxValue),
            new Vector3d(-double.MaxValue, -double.MaxValue, -double.MaxValue));

        public AxisAlignedBox3d(double xmin, double ymin, double zmin, double xmax, double ymax, double zmax)
        {
            Min = new Vector3d(xmin, ymin, zmin); Max = new Vector3d(xmax, ymax, zmax);
        }

        public AxisAlignedBox3d(Vector3d min, Vector3d max)
        {
            Min = min; Max = max;
        }

        public AxisAlignedBox3d(Vector3d center, double halfWidth, double halfHeight, double halfDepth)
        {
            Vector3d h = new Vector3d(halfWidth, halfHeight, halfDepth);
            Min = center - h; Max = center + h;
        }

        public double Width { get { return Math.Max(Max.x - Min.x, 0); } }
        public double Height { get { return Math.Max(Max.y - Min.y, 0); } }
        public double Depth { get { return Math.Max(Max.z - Min.z, 0); } }
        public double MaxDim { get { return MathUtil.Max(Width, Height, Depth); } }
        public Vector3d Diagonal { get { return Max - Min; } }
        public Vector3d Center { get { return 0.5 * (Min + Max); } }

        public void Contain(Vector3d v)
        {
            Min = new Vector3d(Math.Min(Min.x, v.x), Math.Min(Min.y, v.y), Math.Min(Min.z, v.z));
            Max = new Vector3d(Math.Max(Max.x, v.x), Math.Max(Max.y, v.y), Math.Max(Max.z, v.z));
        }

        public void Contain(AxisAlignedBox3d box)
        {
            Contain(box.Min); Contain(box.Max);
        }

        public bool Contains(Vector3d v)
        {
            return v.x >= Min.x && v.x <= Max.x && v.y >= Min.y && v.y <= Max.y && v.z >= Min.z && v.z <= Max.z;
        }

        public void Expand(double r)
        {
            Vector3d d = new Vector3d(r, r, r);
            Min -= d; Max += d;
        }

        public void Translate(Vector3d d)
        {
            Min += d; Max += d;
        }

        /// <summary>
        /// Boxes that do not overlap give a box with Min above Max in this stub, whose Width,
        /// Height and Depth then read as 0; the library returns Empty instead whenever any side of
        /// the result is zero or less.
        /// </summary>
        public AxisAlignedBox3d Intersect(AxisAlignedBox3d box)
        {
            return new AxisAlignedBox3d(
                Math.Max(Min.x, box.Min.x), Math.Max(Min.y, box.Min.y), Math.Max(Min.z, box.Min.z),
                Math.Min(Max.x, box.Max.x), Math.Min(Max.y, box.Max.y), Math.Min(Max.z, box.Max.z));
        }

        public override string ToString() { return Min + " - " + Max; }
    }

    public static class MathUtil
    {
        public const double ZeroTolerance = 1e-08;

        public static double Clamp(double v, double lo, double hi) { return v < lo ? lo : (v > hi ? hi : v); }
        public static int Clamp(int v, int lo, int hi) { return v < lo ? lo : (v > hi ? hi : v); }
        public static double Max(double a, double b, double c) { return Math.Max(a, Math.Max(b, c)); }
        public static double Min(double a, double b, double c) { return Math.Min(a, Math.Min(b, c)); }
    }

    public enum FailMode { DebugAssert, gDevAssert, Throw, ReturnOnly }
}
