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
            double[] t = TriGeometry.Snapshot(mesh, new[] { tID });
            double u, v;
            TriGeometry.DistSq(t, 0, p.x, p.y, p.z, out u, out v);
            Vector3d a = TriGeometry.Vertex(t, 0);
            return a + u * (TriGeometry.Vertex(t, 3) - a) + v * (TriGeometry.Vertex(t, 6) - a);
        }
    }

    // Triangles as flat arrays: nine coordinates (three vertices) per triangle.
    internal static class TriGeometry
    {
        public static double[] Snapshot(DMesh3 mesh, IList<int> ids)
        {
            double[] t = new double[9 * ids.Count];
            Vector3d a = Vector3d.Zero, b = Vector3d.Zero, c = Vector3d.Zero;
            for (int i = 0; i < ids.Count; i++)
            {
                mesh.GetTriVertices(ids[i], ref a, ref b, ref c);
                for (int k = 0; k < 3; k++)
                {
                    t[9 * i + k] = a[k]; t[9 * i + 3 + k] = b[k]; t[9 * i + 6 + k] = c[k];
                }
            }
            return t;
        }

        // Generalized winding number of triangles (TriGeometry layout) at p: sum of solid angles / 4 pi.
        public static double Winding(double[] tc, Vector3d p)
        {
            double sum = 0;
            for (int i = 0; i < tc.Length; i += 9)
            {
                double ax = tc[i] - p.x, ay = tc[i + 1] - p.y, az = tc[i + 2] - p.z;
                double bx = tc[i + 3] - p.x, by = tc[i + 4] - p.y, bz = tc[i + 5] - p.z;
                double cx = tc[i + 6] - p.x, cy = tc[i + 7] - p.y, cz = tc[i + 8] - p.z;
                double la = Math.Sqrt(ax * ax + ay * ay + az * az), lb = Math.Sqrt(bx * bx + by * by + bz * bz);
                double lc = Math.Sqrt(cx * cx + cy * cy + cz * cz);
                double det = ax * (by * cz - bz * cy) + ay * (bz * cx - bx * cz) + az * (bx * cy - by * cx);
                double ab = ax * bx + ay * by + az * bz, ac = ax * cx + ay * cy + az * cz, bc = bx * cx + by * cy + bz * cz;
                sum += 2 * Math.Atan2(det, la * lb * lc + ab * lc + ac * lb + bc * la);
            }
            return sum / (4 * Math.PI);
        }

        public static Vector3d Vertex(double[] t, int o)
        {
            return new Vector3d(t[o], t[o + 1], t[o + 2]);
        }

        // Squared distance from p to the triangle at t[o]; closest point = a + u (b - a) + v (c - a),
        // found by the Voronoi region of p.
        public static double DistSq(double[] t, int o, double px, double py, double pz, out double u, out double v)
        {
            double ax = t[o], ay = t[o + 1], az = t[o + 2];
            double abx = t[o + 3] - ax, aby = t[o + 4] - ay, abz = t[o + 5] - az;
            double acx = t[o + 6] - ax, acy = t[o + 7] - ay, acz = t[o + 8] - az;
            double apx = px - ax, apy = py - ay, apz = pz - az;
            double abab = abx * abx + aby * aby + abz * abz, acac = acx * acx + acy * acy + acz * acz;
            double abac = abx * acx + aby * acy + abz * acz;
            double d1 = abx * apx + aby * apy + abz * apz, d2 = acx * apx + acy * apy + acz * apz;
            if (abab * acac - abac * abac > 1e-14 * abab * acac)
            {
                Regions(d1, d2, abab, acac, abac, out u, out v);
            }
            else
            {
                // degenerate: nearest of the three edges
                double best = double.MaxValue, bcbc = abab - 2 * abac + acac;
                u = v = 0;
                for (int e = 0; e < 3; e++)
                {
                    double tu = e == 0 ? Frac(d1, abab) : (e == 1 ? 0 : 1 - Frac(d2 - d1 - abac + abab, bcbc));
                    double tv = e == 0 ? 0 : (e == 1 ? Frac(d2, acac) : 1 - tu);
                    double ex = apx - tu * abx - tv * acx, ey = apy - tu * aby - tv * acy, ez = apz - tu * abz - tv * acz;
                    double dd = ex * ex + ey * ey + ez * ez;
                    if (dd < best)
                    {
                        best = dd; u = tu; v = tv;
                    }
                }
            }
            double qx = apx - u * abx - v * acx, qy = apy - u * aby - v * acy, qz = apz - u * abz - v * acz;
            return qx * qx + qy * qy + qz * qz;
        }

        static double Frac(double n, double d)
        {
            return d > 0 ? MathUtil.Clamp(n / d, 0, 1) : 0;
        }

        // d1 = ab.ap, d2 = ac.ap; the dot products with bp and cp follow from them.
        static void Regions(double d1, double d2, double abab, double acac, double abac, out double u, out double v)
        {
            u = v = 0;
            if (d1 <= 0 && d2 <= 0)
                return;
            double d3 = d1 - abab, d4 = d2 - abac;
            if (d3 >= 0 && d4 <= d3)
            {
                u = 1;
                return;
            }
            double vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0)
            {
                u = d1 / (d1 - d3);
                return;
            }
            double d5 = d1 - abac, d6 = d2 - acac;
            if (d6 >= 0 && d5 <= d6)
            {
                v = 1;
                return;
            }
            double vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0)
            {
                v = d2 / (d2 - d6);
                return;
            }
            double va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0)
            {
                v = (d4 - d3) / ((d4 - d3) + (d5 - d6));
                u = 1 - v;
                return;
            }
            double s = 1 / (va + vb + vc);
            u = vb * s;
            v = vc * s;
        }
    }

    public class DMeshAABBTree3
    {
        const int LeafSize = 8;
        DMesh3 mesh;
        int[] triID;          // triangle ids in leaf order
        double[] tv;          // their vertices (TriGeometry layout)
        double[] plane;       // unit normal and offset per entry: plane distance bounds the triangle distance
        double[] box;         // oriented box per node: centre, three unit axes, three half extents
        int[] first, count;   // count 0: inner node, first = left child (right = left + 1)
        int nodes;
        [ThreadStatic] static int[] stack;
        [ThreadStatic] static double[] stackDist;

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
            double[] t = TriGeometry.Snapshot(mesh, ids);
            double[] cen = new double[3 * n];
            int[] order = new int[n];
            for (int i = 0; i < n; i++)
            {
                for (int k = 0; k < 3; k++)
                    cen[3 * i + k] = (t[9 * i + k] + t[9 * i + 3 + k] + t[9 * i + 6 + k]) / 3;
                order[i] = i;
            }
            int cap = Math.Max(1, 2 * n);
            box = new double[15 * cap];
            first = new int[cap];
            count = new int[cap];
            nodes = 1;
            tv = t;
            Split(0, order, cen, new double[n], 0, n);
            // store triangles in leaf order
            triID = new int[n];
            tv = new double[9 * n];
            plane = new double[4 * n];
            for (int i = 0; i < n; i++)
            {
                triID[i] = ids[order[i]];
                Array.Copy(t, 9 * order[i], tv, 9 * i, 9);
                Vector3d a = TriGeometry.Vertex(tv, 9 * i);
                Vector3d nrm = (TriGeometry.Vertex(tv, 9 * i + 3) - a).Cross(TriGeometry.Vertex(tv, 9 * i + 6) - a).Normalized;
                plane[4 * i] = nrm.x; plane[4 * i + 1] = nrm.y; plane[4 * i + 2] = nrm.z;
                plane[4 * i + 3] = nrm.Dot(a);
            }
        }

        void Split(int node, int[] order, double[] cen, double[] key, int s, int e)
        {
            // box axes: the mean normal and two perpendiculars (tight around flat patches), else world axes
            AxisAlignedBox3d cbox = AxisAlignedBox3d.Empty;
            Vector3d nrm = Vector3d.Zero;
            for (int i = s; i < e; i++)
            {
                Vector3d a = TriGeometry.Vertex(tv, 9 * order[i]);
                nrm += (TriGeometry.Vertex(tv, 9 * order[i] + 3) - a).Cross(TriGeometry.Vertex(tv, 9 * order[i] + 6) - a);
                cbox.Contain(TriGeometry.Vertex(cen, 3 * order[i]));
            }
            Vector3d[] ax = { Vector3d.AxisX, Vector3d.AxisY, Vector3d.AxisZ };
            if (nrm.Normalize(0) > 0)
            {
                ax[2] = nrm;
                ax[0] = nrm.Cross(Math.Abs(nrm.x) < 0.6 ? Vector3d.AxisX : Vector3d.AxisY).Normalized;
                ax[1] = nrm.Cross(ax[0]);
            }
            AxisAlignedBox3d bx = AxisAlignedBox3d.Empty;
            for (int i = s; i < e; i++)
            {
                for (int k = 0; k < 3; k++)
                {
                    Vector3d v = TriGeometry.Vertex(tv, 9 * order[i] + 3 * k);
                    bx.Contain(new Vector3d(v.Dot(ax[0]), v.Dot(ax[1]), v.Dot(ax[2])));
                }
            }
            Vector3d c = bx.Center;
            c = c.x * ax[0] + c.y * ax[1] + c.z * ax[2];
            for (int k = 0; k < 3; k++)
            {
                box[15 * node + k] = c[k];
                box[15 * node + 12 + k] = 0.5 * (bx.Max[k] - bx.Min[k]);
                for (int q = 0; q < 3; q++)
                    box[15 * node + 3 + 3 * k + q] = ax[k][q];
            }
            if (e - s <= LeafSize)
            {
                first[node] = s;
                count[node] = e - s;
                return;
            }
            Vector3d d = cbox.Diagonal;
            int axis = d.x >= d.y && d.x >= d.z ? 0 : (d.y >= d.z ? 1 : 2);
            for (int i = s; i < e; i++)
                key[i] = cen[3 * order[i] + axis];
            Array.Sort(key, order, s, e - s);
            int left = nodes;
            nodes += 2;
            first[node] = left;
            int m = (s + e) / 2;
            Split(left, order, cen, key, s, m);
            Split(left + 1, order, cen, key, m, e);
        }

        double BoxDistSq(int node, double x, double y, double z)
        {
            double[] bx = box;
            int o = 15 * node;
            double dx = x - bx[o], dy = y - bx[o + 1], dz = z - bx[o + 2], d = 0;
            double t0 = dx * bx[o + 3] + dy * bx[o + 4] + dz * bx[o + 5];
            double t1 = dx * bx[o + 6] + dy * bx[o + 7] + dz * bx[o + 8];
            double t2 = dx * bx[o + 9] + dy * bx[o + 10] + dz * bx[o + 11];
            t0 = (t0 < 0 ? -t0 : t0) - bx[o + 12];
            t1 = (t1 < 0 ? -t1 : t1) - bx[o + 13];
            t2 = (t2 < 0 ? -t2 : t2) - bx[o + 14];
            if (t0 > 0)
                d += t0 * t0;
            if (t1 > 0)
                d += t1 * t1;
            if (t2 > 0)
                d += t2 * t2;
            return d;
        }

        public int FindNearestTriangle(Vector3d p, double fMaxDist = double.MaxValue)
        {
            double d2 = fMaxDist < double.MaxValue ? fMaxDist * fMaxDist : double.MaxValue;
            int i = Nearest(p, ref d2);
            return i < 0 ? DMesh3.InvalidID : triID[i];
        }

        // Squared distance from p to the triangle at leaf position i.
        internal double DistSq(int i, Vector3d p)
        {
            double u, v;
            return TriGeometry.DistSq(tv, 9 * i, p.x, p.y, p.z, out u, out v);
        }

        // Branch and bound: leaf position of the nearest triangle closer than sqrt(distSq), else -1;
        // distSq becomes its squared distance.
        internal int Nearest(Vector3d p, ref double distSq)
        {
            if (tv.Length == 0)
                return -1;
            if (stack == null)
            {
                stack = new int[128];
                stackDist = new double[128];
            }
            int[] sn = stack;
            double[] sd = stackDist;
            int best = -1, top = 1;
            double x = p.x, y = p.y, z = p.z;
            sn[0] = 0;
            sd[0] = 0;
            while (top > 0)
            {
                int node = sn[--top];
                if (sd[top] >= distSq)
                    continue;
                if (count[node] > 0)
                {
                    for (int i = first[node], e = i + count[node]; i < e; i++)
                    {
                        double pd = plane[4 * i] * x + plane[4 * i + 1] * y + plane[4 * i + 2] * z - plane[4 * i + 3];
                        if (pd * pd >= distSq)
                            continue;
                        double u, v;
                        double d = TriGeometry.DistSq(tv, 9 * i, x, y, z, out u, out v);
                        if (d < distSq)
                        {
                            distSq = d;
                            best = i;
                        }
                    }
                    continue;
                }
                // push the farther child first, so the nearer is searched first
                int l = first[node], r = l + 1;
                double dl = BoxDistSq(l, x, y, z), dr = BoxDistSq(r, x, y, z);
                if (dl > dr)
                {
                    int tn = l; l = r; r = tn;
                    double td = dl; dl = dr; dr = td;
                }
                if (dr < distSq)
                {
                    sn[top] = r; sd[top++] = dr;
                }
                if (dl < distSq)
                {
                    sn[top] = l; sd[top++] = dl;
                }
            }
            return best;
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
