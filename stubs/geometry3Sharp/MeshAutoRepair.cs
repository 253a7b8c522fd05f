// Stand-in for gs.MeshAutoRepair (geometry3Sharp's gs namespace): own code written from the plug-in's
// one caller; not the real library. The real tool's full repair would outgrow that caller, so this is
// a plain version: it removes triangles with an edge shorter than MinEdgeLengthTol or with no area,
// duplicate triangles, then vertices no triangle uses; with Interior or Occluded it also removes each
// connected part that lies inside another part (winding number of the other part > 0.5).
using System;
using System.Collections.Generic;
using System.Linq;
using g3;

namespace gs
{
    public class MeshAutoRepair
    {
        public enum RemoveModes { None, Interior, Occluded }

        public RemoveModes RemoveMode = RemoveModes.None;
        public double MinEdgeLengthTol = MathUtil.ZeroTolerance;
        DMesh3 mesh;

        public MeshAutoRepair(DMesh3 mesh)
        {
            this.mesh = mesh;
        }

        public bool Apply()
        {
            var seen = new HashSet<(int, int, int)>();
            foreach (int t in mesh.TriangleIndices().ToList())
            {
                Vector3d a = Vector3d.Zero, b = a, c = a;
                mesh.GetTriVertices(t, ref a, ref b, ref c);
                double la = a.Distance(b), lb = b.Distance(c), lc = c.Distance(a);
                Index3i tv = mesh.GetTriangle(t);
                int[] s = { tv.a, tv.b, tv.c };
                Array.Sort(s);
                // an edge too short, a height too small (no area) or a repeat of an earlier triangle
                if (Math.Min(la, Math.Min(lb, lc)) <= MinEdgeLengthTol
                    || 2 * mesh.GetTriArea(t) <= MinEdgeLengthTol * Math.Max(la, Math.Max(lb, lc))
                    || !seen.Add((s[0], s[1], s[2])))
                    mesh.RemoveTriangle(t);
            }
            foreach (int v in mesh.VertexIndices().ToList())
            {
                if (mesh.VtxTrianglesItr(v).Any()) continue;
                // DMesh3 removes a vertex only with its last triangle: give it a throwaway one
                int va = mesh.AppendVertex(Vector3d.Zero), vb = mesh.AppendVertex(Vector3d.Zero);
                mesh.RemoveTriangle(mesh.AppendTriangle(v, va, vb));
            }
            if (RemoveMode == RemoveModes.None) return true;

            // connected parts (triangles joined through shared vertices)
            var parts = new List<List<int>>();
            var done = new HashSet<int>();
            foreach (int t0 in mesh.TriangleIndices())
            {
                if (!done.Add(t0)) continue;
                var part = new List<int> { t0 };
                for (int i = 0; i < part.Count; i++)
                {
                    Index3i tv = mesh.GetTriangle(part[i]);
                    for (int j = 0; j < 3; j++)
                        foreach (int t in mesh.VtxTrianglesItr(tv[j]))
                            if (done.Add(t)) part.Add(t);
                }
                parts.Add(part);
            }
            var coords = parts.Select(p => TriGeometry.Snapshot(mesh, p)).ToList();
            var inner = parts.Where((p, i) => Enumerable.Range(0, parts.Count).Any(j => j != i
                && TriGeometry.Winding(coords[j], mesh.GetVertex(mesh.GetTriangle(p[0]).a)) > 0.5)).ToList();
            foreach (var part in inner)
                foreach (int t in part) mesh.RemoveTriangle(t);
            return true;
        }
    }
}
