// Stand-in for geometry3Sharp (g3) mesh refinement (Reducer, Remesher, constraints): own code written from the plug-in's calls; not the real library.
using System;
using System.Collections.Generic;

namespace g3
{
    // Fixed edges (kept as vertex pairs, so collapses elsewhere cannot lose them) and pinned vertices.
    public class MeshConstraints
    {
        internal readonly HashSet<int> Pinned = new HashSet<int>();
        internal readonly HashSet<long> FixedEdges = new HashSet<long>();

        internal void FixEdge(int a, int b)
        {
            Pinned.Add(a);
            Pinned.Add(b);
            FixedEdges.Add(Key(a, b));
        }

        internal bool IsFixed(DMesh3 mesh, int eID)
        {
            Index2i ev = mesh.GetEdgeV(eID);
            return FixedEdges.Contains(Key(ev.a, ev.b));
        }

        static long Key(int a, int b)
        {
            return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
        }
    }

    public static class MeshConstraintUtil
    {
        // Every boundary edge fixed, every boundary vertex pinned.
        public static void FixAllBoundaryEdges(MeshConstraints cons, DMesh3 mesh)
        {
            foreach (int e in mesh.EdgeIndices())
            {
                if (mesh.IsBoundaryEdge(e))
                {
                    Index2i ev = mesh.GetEdgeV(e);
                    cons.FixEdge(ev.a, ev.b);
                }
            }
        }

        public static void FixAllBoundaryEdges(Remesher r)
        {
            if (r.Constraints == null)
                r.SetExternalConstraints(new MeshConstraints());
            FixAllBoundaryEdges(r.Constraints, r.Mesh);
        }
    }

    public abstract class MeshRefinerBase
    {
        public enum TargetProjectionMode { NoProjection, AfterRefinement, Inline }

        protected const double CosT = 0.5;  // a collapse, flip or smoothing step may turn a triangle by at most 60 degrees
        protected IProjectionTarget Target;

        protected MeshRefinerBase(DMesh3 mesh)
        {
            Mesh = mesh;
            ProjectionMode = TargetProjectionMode.AfterRefinement;
        }

        public DMesh3 Mesh { get; }
        public MeshConstraints Constraints { get; private set; }
        public TargetProjectionMode ProjectionMode { get; set; }

        public void SetExternalConstraints(MeshConstraints cons) { Constraints = cons; }
        public void SetProjectionTarget(IProjectionTarget target) { Target = target; }

        protected bool Inline { get { return Target != null && ProjectionMode == TargetProjectionMode.Inline; } }
        protected bool Pinned(int v) { return Constraints != null && Constraints.Pinned.Contains(v); }
        protected bool Fixed(int e) { return Constraints != null && Constraints.IsFixed(Mesh, e); }

        protected double Len(int e)
        {
            Index2i ev = Mesh.GetEdgeV(e);
            return Mesh.GetVertex(ev.a).Distance(Mesh.GetVertex(ev.b));
        }

        protected void Project(int v)
        {
            Mesh.SetVertex(v, Target.Project(Mesh.GetVertex(v), v));
        }

        // AfterRefinement: every vertex that may move goes onto the target.
        protected void ProjectAll()
        {
            if (Target == null || ProjectionMode != TargetProjectionMode.AfterRefinement)
                return;
            foreach (int v in new List<int>(Mesh.VertexIndices()))
                if (!Pinned(v))
                    Project(v);
        }

        // True if moving v to p turns a triangle around v (ignoring those holding skip) by more than
        // 60 degrees or makes it degenerate.
        protected bool Folds(int v, int skip, Vector3d p)
        {
            foreach (int t in Mesh.VtxTrianglesItr(v))
            {
                Index3i tv = Mesh.GetTriangle(t);
                if (tv.a == skip || tv.b == skip || tv.c == skip)
                    continue;
                Vector3d p0 = Mesh.GetVertex(tv.a), p1 = Mesh.GetVertex(tv.b), p2 = Mesh.GetVertex(tv.c);
                Vector3d n0 = (p1 - p0).Cross(p2 - p0);
                if (tv.a == v) p0 = p; else if (tv.b == v) p1 = p; else p2 = p;
                Vector3d n1 = (p1 - p0).Cross(p2 - p0);
                double l1 = n1.Length;
                if (l1 <= 1e-6 * (p0.DistanceSquared(p1) + p1.DistanceSquared(p2) + p2.DistanceSquared(p0))
                    || n0.Dot(n1) < CosT * n0.Length * l1)
                    return true;
            }
            return false;
        }

        // Collapses edge e if allowed: not fixed, manifold result, every new edge at most maxLen and,
        // with checkFold, no remaining triangle folded over or degenerate. Returns the kept vertex or -1.
        protected int TryCollapse(int e, double maxLen, bool checkFold)
        {
            if (Fixed(e))
                return -1;
            Index2i ev = Mesh.GetEdgeV(e);
            int a = ev.a, b = ev.b;
            bool pa = Pinned(a), pb = Pinned(b);
            bool ba = Mesh.IsBoundaryVertex(a), bb = Mesh.IsBoundaryVertex(b), be = Mesh.IsBoundaryEdge(e);
            if ((pa && pb) || (ba && bb && !be))
                return -1;
            int keep = a, rem = b;
            if (pb || (bb && !ba))
            {
                keep = b;
                rem = a;
            }
            Vector3d p = Mesh.GetVertex(keep);
            if (!pa && !pb && ba == bb)
            {
                p = 0.5 * (p + Mesh.GetVertex(rem));
                if (Inline)
                    p = Target.Project(p, keep);
            }

            // Link condition: the ends share only the edge's opposite vertices.
            Index2i ov = Mesh.GetEdgeOpposingV(e);
            foreach (int n in Mesh.VtxVerticesItr(a))
                if (n != b && n != ov.a && n != ov.b && Mesh.FindEdge(n, b) != DMesh3.InvalidID)
                    return -1;
            if (ov.b != DMesh3.InvalidID && Mesh.FindTriangle(a, ov.a, ov.b) != DMesh3.InvalidID
                && Mesh.FindTriangle(b, ov.a, ov.b) != DMesh3.InvalidID)
                return -1;
            if (be && Mesh.IsBoundaryEdge(Mesh.FindEdge(a, ov.a)) && Mesh.IsBoundaryEdge(Mesh.FindEdge(b, ov.a)))
                return -1;

            foreach (int v in new[] { a, b })
                foreach (int n in Mesh.VtxVerticesItr(v))
                    if (n != a && n != b && p.Distance(Mesh.GetVertex(n)) > maxLen)
                        return -1;
            if (checkFold && (Folds(a, b, p) || Folds(b, a, p)))
                return -1;
            EdgeCollapseInfo info;
            if (Mesh.CollapseEdge(keep, rem, out info) != MeshResult.Ok)
                return -1;
            Mesh.SetVertex(keep, p);
            return keep;
        }
    }

    // Decimation by shortest-edge-first collapses.
    public class Reducer : MeshRefinerBase
    {
        public Reducer(DMesh3 mesh) : base(mesh) { }

        /// <summary>
        /// In this stub, each collapse takes the shortest remaining edge and moves the surviving
        /// vertex to the edge midpoint, or to a pinned or boundary end. g3's Reducer instead orders
        /// collapses by quadric error and places the surviving vertex where that error is smallest.
        /// </summary>
        public void ReduceToTriangleCount(int n) { Reduce(() => Mesh.TriangleCount <= n, double.MaxValue); }
        public void ReduceToVertexCount(int n) { Reduce(() => Mesh.VertexCount <= n, double.MaxValue); }
        public void ReduceToEdgeLength(double len) { Reduce(() => false, len); }

        // Passes over a length-ordered queue (stale entries skipped) until done or a pass collapses nothing.
        void Reduce(Func<bool> done, double minLen)
        {
            bool any = true;
            while (any && !done())
            {
                any = false;
                var queue = new SortedSet<(double, int)>();
                foreach (int e in Mesh.EdgeIndices())
                    queue.Add((Len(e), e));
                while (queue.Count > 0 && !done())
                {
                    var top = queue.Min;
                    queue.Remove(top);
                    if (top.Item1 >= minLen)
                        break;
                    if (!Mesh.IsEdge(top.Item2) || Len(top.Item2) != top.Item1)
                        continue;
                    int kept = TryCollapse(top.Item2, double.MaxValue, true);
                    if (kept < 0)
                        continue;
                    any = true;
                    foreach (int e in Mesh.VtxEdgesItr(kept))
                        queue.Add((Len(e), e));
                }
            }
            ProjectAll();
        }
    }

    // Isotropic remeshing: split long, collapse short, flip toward valence 6, tangential smoothing.
    public class Remesher : MeshRefinerBase
    {
        double length = 1;

        public Remesher(DMesh3 mesh) : base(mesh)
        {
            SmoothSpeedT = 0.1;
        }

        public bool PreventNormalFlips { get; set; }
        public double SmoothSpeedT { get; set; }

        public void SetTargetEdgeLength(double len) { length = len; }

        /// <summary>
        /// This stub runs splits, collapses and flips as three separate sweeps over the edge IDs,
        /// and only then smooths and projects. g3's Remesher makes a single sweep in which each
        /// edge is tried for a collapse, then a flip, then a split.
        /// </summary>
        public void BasicRemeshPass()
        {
            double hi = length * 4.0 / 3.0, lo = length * 0.8;
            for (int e = 0; e < Mesh.MaxEdgeID; e++)
            {
                EdgeSplitInfo split;
                if (Mesh.IsEdge(e) && !Fixed(e) && Len(e) > hi && Mesh.SplitEdge(e, out split) == MeshResult.Ok && Inline)
                    Project(split.vNew);
            }
            for (int e = 0; e < Mesh.MaxEdgeID; e++)
                if (Mesh.IsEdge(e) && Len(e) < lo)
                    TryCollapse(e, hi, PreventNormalFlips);
            for (int e = 0; e < Mesh.MaxEdgeID; e++)
                if (Mesh.IsEdge(e) && !Mesh.IsBoundaryEdge(e) && !Fixed(e))
                    TryFlip(e);
            Smooth();
            ProjectAll();
        }

        int Deviation(int v, int add)
        {
            return Math.Abs(Mesh.GetVtxEdgeCount(v) + add - (Mesh.IsBoundaryVertex(v) ? 4 : 6));
        }

        void TryFlip(int e)
        {
            Index2i ev = Mesh.GetEdgeV(e), ov = Mesh.GetEdgeOpposingV(e);
            int a = ev.a, b = ev.b, c = ov.a, d = ov.b;
            int before = Deviation(a, 0) + Deviation(b, 0) + Deviation(c, 0) + Deviation(d, 0);
            int after = Deviation(a, -1) + Deviation(b, -1) + Deviation(c, 1) + Deviation(d, 1);
            if (after >= before || Mesh.FindEdge(c, d) != DMesh3.InvalidID)
                return;
            if (PreventNormalFlips)
            {
                // Order so that a->b->c is the first triangle and b->a->d the second.
                Index3i t = Mesh.GetTriangle(Mesh.GetEdgeT(e).a);
                int k = 0;
                while (t[k] == ev.a || t[k] == ev.b)
                    k++;
                c = t[k];
                a = t[(k + 1) % 3];
                b = t[(k + 2) % 3];
                d = c == ov.a ? ov.b : ov.a;
                Vector3d nOld = Normal(a, b, c) + Normal(b, a, d), m0 = Normal(a, d, c), m1 = Normal(b, c, d);
                if (m0.Dot(m1) <= CosT || m0.Dot(nOld) <= CosT * nOld.Length || m1.Dot(nOld) <= CosT * nOld.Length)
                    return;
            }
            EdgeFlipInfo flip;
            Mesh.FlipEdge(e, out flip);
        }

        Vector3d Normal(int a, int b, int c)
        {
            Vector3d pa = Mesh.GetVertex(a);
            return (Mesh.GetVertex(b) - pa).Cross(Mesh.GetVertex(c) - pa).Normalized;
        }

        // Each free interior vertex moves toward its neighbours' centroid within its tangent plane.
        void Smooth()
        {
            foreach (int v in Mesh.VertexIndices())
            {
                if (Pinned(v) || Mesh.IsBoundaryVertex(v) || Mesh.GetVtxEdgeCount(v) == 0)
                    continue;
                Vector3d p = Mesh.GetVertex(v), c = Vector3d.Zero, n = Vector3d.Zero;
                int count = 0;
                foreach (int u in Mesh.VtxVerticesItr(v))
                {
                    c += Mesh.GetVertex(u);
                    count++;
                }
                foreach (int t in Mesh.VtxTrianglesItr(v))
                    n += Mesh.GetTriArea(t) * Mesh.GetTriNormal(t);
                n = n.Normalized;
                Vector3d delta = c / count - p;
                p += SmoothSpeedT * (delta - n * delta.Dot(n));
                if (Inline)
                    p = Target.Project(p, v);
                if (!PreventNormalFlips || !Folds(v, -1, p))
                    Mesh.SetVertex(v, p);
            }
        }
    }
}
