// Stand-in for geometry3Sharp (g3) cutting: own code written from the plug-in's calls; not the real library.
// MeshPlaneCut (with EdgeLoop, DCurve3) and MeshMeshCut2, which the plug-in uses but g3 lacks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace g3
{
    public class DCurve3
    {
        List<Vector3d> points;

        /// <summary>
        /// Only this stub's EdgeLoop.ToCurve can build one, and Closed cannot be set afterwards,
        /// unlike g3, whose DCurve3 has public constructors and a settable Closed.
        /// </summary>
        internal DCurve3(List<Vector3d> points, bool closed)
        {
            this.points = points;
            Closed = closed;
        }

        public bool Closed { get; private set; }
        public int VertexCount { get { return points.Count; } }
        public Vector3d GetVertex(int i) { return points[i]; }
    }

    public class EdgeLoop
    {
        public DMesh3 Mesh;
        /// <summary>
        /// Only the loop's vertex ids are kept, in order, with no edge ids, unlike g3's EdgeLoop,
        /// which also carries an Edges array.
        /// </summary>
        public int[] Vertices;

        internal EdgeLoop(DMesh3 mesh, int[] vertices)
        {
            Mesh = mesh;
            Vertices = vertices;
        }

        public DCurve3 ToCurve()
        {
            return new DCurve3(Vertices.Select(v => Mesh.GetVertex(v)).ToList(), true);
        }
    }

    public class MeshPlaneCut
    {
        public List<EdgeLoop> CutLoops = new List<EdgeLoop>();
        DMesh3 mesh;
        Vector3d origin, normal;
        const double Tol = 1e-8;

        public MeshPlaneCut(DMesh3 mesh, Vector3d origin, Vector3d normal)
        {
            this.mesh = mesh;
            this.origin = origin;
            this.normal = normal.Normalized;
        }

        double Side(int v) { return (mesh.GetVertex(v) - origin).Dot(normal); }

        void Snap(int v) { mesh.SetVertex(v, mesh.GetVertex(v) - Side(v) * normal); }

        // Splits crossing edges at the plane, removes the side the normal points to, collects the loops.
        public bool Cut()
        {
            var on = new HashSet<int>();
            foreach (int v in mesh.VertexIndices().ToList())
            {
                if (Math.Abs(Side(v)) <= Tol)
                {
                    Snap(v);
                    on.Add(v);
                }
            }
            foreach (int e in mesh.EdgeIndices().ToList())
            {
                Index2i ev = mesh.GetEdgeV(e);
                double da = Side(ev.a), db = Side(ev.b);
                EdgeSplitInfo info;
                if (on.Contains(ev.a) || on.Contains(ev.b) || da * db >= 0
                    || mesh.SplitEdge(e, out info, da / (da - db)) != MeshResult.Ok) continue;
                Snap(info.vNew);
                on.Add(info.vNew);
            }
            foreach (int t in mesh.TriangleIndices().ToList())
            {
                Index3i tv = mesh.GetTriangle(t);
                if (Side(tv.a) > Tol || Side(tv.b) > Tol || Side(tv.c) > Tol) mesh.RemoveTriangle(t);
            }

            // boundary edges on the plane, directed as in their triangle
            var next = new Dictionary<int, int>();
            foreach (int e in mesh.EdgeIndices())
            {
                Index2i ev = mesh.GetEdgeV(e);
                if (!mesh.IsBoundaryEdge(e) || !on.Contains(ev.a) || !on.Contains(ev.b)) continue;
                Index3i tv = mesh.GetTriangle(mesh.GetEdgeT(e).a);
                int i = tv.a == ev.a ? 0 : tv.b == ev.a ? 1 : 2;
                if (tv[(i + 1) % 3] == ev.b) next[ev.a] = ev.b;
                else next[ev.b] = ev.a;
            }
            CutLoops = new List<EdgeLoop>();
            var done = new HashSet<int>();
            foreach (int s in next.Keys)
            {
                var loop = new List<int>();
                int v = s, w;
                while (done.Add(v) && next.TryGetValue(v, out w))
                {
                    loop.Add(v);
                    v = w;
                }
                if (v == s && loop.Count > 2) CutLoops.Add(new EdgeLoop(mesh, loop.ToArray()));
            }
            return true;
        }

        // Closes each cut loop with a fan around its centroid, facing along the plane normal.
        public bool FillHoles()
        {
            bool ok = true;
            foreach (EdgeLoop loop in CutLoops)
            {
                int[] lv = loop.Vertices;
                Vector3d c = Vector3d.Zero;
                foreach (int v in lv) c += mesh.GetVertex(v);
                int vc = mesh.AppendVertex(c / lv.Length);
                if (mesh.HasVertexNormals) mesh.SetVertexNormal(vc, new Vector3f(normal.x, normal.y, normal.z));
                for (int i = 0; i < lv.Length; i++)
                    ok &= mesh.AppendTriangle(lv[(i + 1) % lv.Length], lv[i], vc) >= 0;
            }
            return ok;
        }
    }

    public class MeshMeshCut2
    {
        public DMesh3 Target;
        public DMesh3 CutMesh;
        const double Tol = 1e-9;

        struct Tri
        {
            public Vector3d p0, p1, p2, n, min, max;
        }

        // Splits target edges where they cross the cut mesh until none does.
        public void Compute()
        {
            var tris = new List<Tri>();
            foreach (int t in CutMesh.TriangleIndices())
            {
                var r = new Tri();
                CutMesh.GetTriVertices(t, ref r.p0, ref r.p1, ref r.p2);
                r.n = (r.p1 - r.p0).Cross(r.p2 - r.p0);
                r.min = Min(Min(r.p0, r.p1), r.p2);
                r.max = Max(Max(r.p0, r.p1), r.p2);
                tris.Add(r);
            }
            Tri[] ta = tris.ToArray();
            var work = new Stack<int>(Target.EdgeIndices());
            while (work.Count > 0)
            {
                int e = work.Pop();
                Index2i ev = Target.GetEdgeV(e);
                double t = Crossing(ta, Target.GetVertex(ev.a), Target.GetVertex(ev.b));
                EdgeSplitInfo info;
                if (t < 0 || Target.SplitEdge(e, out info, t) != MeshResult.Ok) continue;
                foreach (int ne in new[] { e, info.eNewBN, info.eNewCN, info.eNewDN })
                    if (ne >= 0) work.Push(ne);
            }
        }

        // Parameter of a crossing of segment ab with the cut surface away from its ends, or -1.
        static double Crossing(Tri[] tris, Vector3d a, Vector3d b)
        {
            Vector3d lo = Min(a, b), hi = Max(a, b);
            for (int i = 0; i < tris.Length; i++)
            {
                ref Tri r = ref tris[i];
                if (r.max.x < lo.x || r.min.x > hi.x || r.max.y < lo.y || r.min.y > hi.y
                    || r.max.z < lo.z || r.min.z > hi.z) continue;
                double da = r.n.Dot(a - r.p0), db = r.n.Dot(b - r.p0);
                if (da * db >= 0) continue;
                double t = da / (da - db);
                if (t <= Tol || t >= 1 - Tol) continue;
                Vector3d x = Vector3d.Lerp(a, b, t);
                double eps = -1e-9 * r.n.LengthSquared;
                if (r.n.Dot((r.p1 - r.p0).Cross(x - r.p0)) >= eps && r.n.Dot((r.p2 - r.p1).Cross(x - r.p1)) >= eps
                    && r.n.Dot((r.p0 - r.p2).Cross(x - r.p2)) >= eps) return t;
            }
            return -1;
        }

        static Vector3d Min(Vector3d a, Vector3d b) { return new Vector3d(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
        static Vector3d Max(Vector3d a, Vector3d b) { return new Vector3d(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

        public void RemoveContained() { Remove(true); }
        public void RemoveOutside() { Remove(false); }

        // Tests every triangle's centroid (in parallel), then removes the chosen side.
        void Remove(bool inside)
        {
            double[] cut = TriGeometry.Snapshot(CutMesh, CutMesh.TriangleIndices().ToList());
            AxisAlignedBox3d box = CutMesh.GetBounds();
            int[] ts = Target.TriangleIndices().ToArray();
            var drop = new bool[ts.Length];
            Parallel.For(0, ts.Length, i =>
            {
                Vector3d c = Target.GetTriCentroid(ts[i]);
                drop[i] = (box.Contains(c) && TriGeometry.Winding(cut, c) > 0.5) == inside;
            });
            for (int i = 0; i < ts.Length; i++)
                if (drop[i]) Target.RemoveTriangle(ts[i]);
        }
    }
}
