// Stand-in for geometry3Sharp (g3) spatial queries (AABB tree, projection target, nearest point
// on a triangle): own code written from the plug-in's calls; not the real library.
using System;
using System.Collections.Generic;

namespace g3
{
    public static partial class MeshQueries
    {
        public static Vector3d NearestPointOnTri(DMesh3 mesh, int tID, Vector3d p)
        {
            Vector3d a = Vector3d.Zero, b = Vector3d.Zero, c = Vector3d.Zero;
            mesh.GetTriVertices(tID, ref a, ref b, ref c);
            return TriGeometry.Closest(p, a, b, c);
        }
    }

    internal static class TriGeometry
    {
        // Closest point of triangle abc to p, by the Voronoi region of p.
        public static Vector3d Closest(Vector3d p, Vector3d a, Vector3d b, Vector3d c)
        {
            Vector3d ab = b - a, ac = c - a, ap = p - a;
            double abab = ab.Dot(ab), acac = ac.Dot(ac), abac = ab.Dot(ac);
            double area2 = abab * acac - abac * abac;
            if (area2 <= 1e-14 * abab * acac)
            {
                // degenerate: nearest of the three edges
                Vector3d q0 = OnSegment(p, a, b), q1 = OnSegment(p, b, c), q2 = OnSegment(p, c, a);
                double d0 = p.DistanceSquared(q0), d1 = p.DistanceSquared(q1), d2 = p.DistanceSquared(q2);
                return d0 <= d1 && d0 <= d2 ? q0 : (d1 <= d2 ? q1 : q2);
            }
            double d1a = ab.Dot(ap), d2a = ac.Dot(ap);
            if (d1a <= 0 && d2a <= 0)
                return a;
            Vector3d bp = p - b;
            double d3 = ab.Dot(bp), d4 = ac.Dot(bp);
            if (d3 >= 0 && d4 <= d3)
                return b;
            double vc = d1a * d4 - d3 * d2a;
            if (vc <= 0 && d1a >= 0 && d3 <= 0)
                return a + (d1a / (d1a - d3)) * ab;
            Vector3d cp = p - c;
            double d5 = ab.Dot(cp), d6 = ac.Dot(cp);
            if (d6 >= 0 && d5 <= d6)
                return c;
            double vb = d5 * d2a - d1a * d6;
            if (vb <= 0 && d2a >= 0 && d6 <= 0)
                return a + (d2a / (d2a - d6)) * ac;
            double va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0)
                return b + ((d4 - d3) / ((d4 - d3) + (d5 - d6))) * (c - b);
            double s = 1.0 / (va + vb + vc);
            return a + (vb * s) * ab + (vc * s) * ac;
        }

        static Vector3d OnSegment(Vector3d p, Vector3d a, Vector3d b)
        {
            Vector3d d = b - a;
            double l = d.LengthSquared;
            return l > 0 ? a + MathUtil.Clamp((p - a).Dot(d) / l, 0, 1) * d : a;
        }
    }

    public class DMeshAABBTree3
    {
        const int LeafSize = 6;
        DMesh3 mesh;
        int[] triID;          // triangle ids in leaf order
        Vector3d[] tv;        // three vertices per entry of triID
        Vector3d[] boxMin, boxMax;
        int[] first, count;   // count 0: inner node, first = left child (right = left + 1)
        int nodes;

        public DMeshAABBTree3(DMesh3 mesh, bool autoBuild = false)
        {
            this.mesh = mesh;
            if (autoBuild)
                Build();
        }

        public DMesh3 Mesh { get { return mesh; } }

        public void Build()
        {
            List<int> ids = new List<int>(mesh.TriangleIndices());
            int n = ids.Count;
            triID = new int[n];
            tv = new Vector3d[3 * n];
            Vector3d[] cen = new Vector3d[n];
            int[] order = new int[n];
            Vector3d a = Vector3d.Zero, b = Vector3d.Zero, c = Vector3d.Zero;
            for (int i = 0; i < n; i++)
            {
                mesh.GetTriVertices(ids[i], ref a, ref b, ref c);
                tv[3 * i] = a; tv[3 * i + 1] = b; tv[3 * i + 2] = c;
                cen[i] = (a + b + c) / 3;
                order[i] = i;
            }
            int cap = Math.Max(1, 2 * n);
            boxMin = new Vector3d[cap]; boxMax = new Vector3d[cap];
            first = new int[cap]; count = new int[cap];
            nodes = 1;
            Split(0, order, cen, new double[n], 0, n);
            // put triangles in leaf order
            Vector3d[] sorted = new Vector3d[3 * n];
            for (int i = 0; i < n; i++)
            {
                triID[i] = ids[order[i]];
                for (int k = 0; k < 3; k++)
                    sorted[3 * i + k] = tv[3 * order[i] + k];
            }
            tv = sorted;
        }

        void Split(int node, int[] order, Vector3d[] cen, double[] key, int s, int e)
        {
            AxisAlignedBox3d box = AxisAlignedBox3d.Empty, cbox = AxisAlignedBox3d.Empty;
            for (int i = s; i < e; i++)
            {
                for (int k = 0; k < 3; k++)
                    box.Contain(tv[3 * order[i] + k]);
                cbox.Contain(cen[order[i]]);
            }
            boxMin[node] = box.Min; boxMax[node] = box.Max;
            if (e - s <= LeafSize)
            {
                first[node] = s; count[node] = e - s;
                return;
            }
            Vector3d d = cbox.Diagonal;
            int axis = d.x >= d.y && d.x >= d.z ? 0 : (d.y >= d.z ? 1 : 2);
            for (int i = s; i < e; i++)
                key[i] = cen[order[i]][axis];
            Array.Sort(key, order, s, e - s);
            int left = nodes;
            nodes += 2;
            first[node] = left;
            int m = (s + e) / 2;
            Split(left, order, cen, key, s, m);
            Split(left + 1, order, cen, key, m, e);
        }

        double BoxDistSq(int node, Vector3d p)
        {
            Vector3d lo = boxMin[node], hi = boxMax[node];
            double dx = Math.Max(0, Math.Max(lo.x - p.x, p.x - hi.x));
            double dy = Math.Max(0, Math.Max(lo.y - p.y, p.y - hi.y));
            double dz = Math.Max(0, Math.Max(lo.z - p.z, p.z - hi.z));
            return dx * dx + dy * dy + dz * dz;
        }

        public int FindNearestTriangle(Vector3d p, double fMaxDist = double.MaxValue)
        {
            double d2 = fMaxDist < double.MaxValue ? fMaxDist * fMaxDist : double.MaxValue;
            return Nearest(p, ref d2);
        }

        // Branch and bound: nearest triangle closer than sqrt(distSq); distSq becomes its squared distance.
        internal int Nearest(Vector3d p, ref double distSq)
        {
            if (tv.Length == 0)
                return DMesh3.InvalidID;
            int best = DMesh3.InvalidID;
            int[] stack = new int[128];
            int top = 0;
            stack[top++] = 0;
            while (top > 0)
            {
                int node = stack[--top];
                if (BoxDistSq(node, p) >= distSq)
                    continue;
                if (count[node] > 0)
                {
                    for (int i = first[node], e = i + count[node]; i < e; i++)
                    {
                        double d = p.DistanceSquared(TriGeometry.Closest(p, tv[3 * i], tv[3 * i + 1], tv[3 * i + 2]));
                        if (d < distSq)
                        {
                            distSq = d;
                            best = triID[i];
                        }
                    }
                    continue;
                }
                int l = first[node];
                double dl = BoxDistSq(l, p), dr = BoxDistSq(l + 1, p);
                // nearer child goes on top
                if (dl <= dr)
                {
                    if (dr < distSq) stack[top++] = l + 1;
                    if (dl < distSq) stack[top++] = l;
                }
                else
                {
                    if (dl < distSq) stack[top++] = l;
                    if (dr < distSq) stack[top++] = l + 1;
                }
            }
            return best;
        }

        // Generalized winding number: sum of the signed solid angles of the triangles / 4pi.
        public double WindingNumber(Vector3d p)
        {
            double sum = 0;
            for (int i = 0; i < tv.Length; i += 3)
            {
                Vector3d a = tv[i] - p, b = tv[i + 1] - p, c = tv[i + 2] - p;
                double la = a.Length, lb = b.Length, lc = c.Length;
                double num = a.Dot(b.Cross(c));
                double den = la * lb * lc + a.Dot(b) * lc + a.Dot(c) * lb + b.Dot(c) * la;
                sum += 2 * Math.Atan2(num, den);
            }
            return sum / (4 * Math.PI);
        }

        public bool IsInside(Vector3d p)
        {
            return WindingNumber(p) > 0.5;
        }
    }

    public interface IProjectionTarget
    {
        Vector3d Project(Vector3d vPoint, int identifier = -1);
    }

    public class MeshProjectionTarget : IProjectionTarget
    {
        public DMesh3 Mesh;
        public DMeshAABBTree3 Spatial;

        public MeshProjectionTarget(DMesh3 mesh, DMeshAABBTree3 spatial)
        {
            Mesh = mesh;
            Spatial = spatial;
        }

        public MeshProjectionTarget(DMesh3 mesh)
            : this(mesh, new DMeshAABBTree3(mesh, true))
        {
        }

        // Target on a copy (unless bForceCopy is false), so later edits of mesh leave it unchanged.
        public static MeshProjectionTarget Auto(DMesh3 mesh, bool bForceCopy = true)
        {
            return new MeshProjectionTarget(bForceCopy ? new DMesh3(mesh) : mesh);
        }

        public Vector3d Project(Vector3d vPoint, int identifier = -1)
        {
            int tID = Spatial.FindNearestTriangle(vPoint);
            return tID == DMesh3.InvalidID ? vPoint : MeshQueries.NearestPointOnTri(Mesh, tID, vPoint);
        }
    }
}
