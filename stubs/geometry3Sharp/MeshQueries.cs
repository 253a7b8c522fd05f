// Stand-in for geometry3Sharp (g3) MeshQueries (edge statistics part): own code written from the plug-in's calls; not the real library.
using System;

namespace g3
{
    public static partial class MeshQueries
    {
        // Min, max and average length over all live edges (samples is not used: every edge counts).
        public static void EdgeLengthStats(DMesh3 mesh, out double minEdgeLen, out double maxEdgeLen, out double avgEdgeLen, int samples = 0)
        {
            minEdgeLen = double.MaxValue;
            maxEdgeLen = 0;
            avgEdgeLen = 0;
            int n = 0;
            foreach (int e in mesh.EdgeIndices())
            {
                Index2i ev = mesh.GetEdgeV(e);
                double len = mesh.GetVertex(ev.a).Distance(mesh.GetVertex(ev.b));
                minEdgeLen = Math.Min(minEdgeLen, len);
                maxEdgeLen = Math.Max(maxEdgeLen, len);
                avgEdgeLen += len;
                n++;
            }
            if (n == 0)
            {
                minEdgeLen = 0;
                return;
            }
            avgEdgeLen /= n;
        }
    }
}
