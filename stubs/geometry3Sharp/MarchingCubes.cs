// Stand-in for geometry3Sharp (g3) MarchingCubes: own code written from the plug-in's calls; not the real library.
// The per-case triangulation is built here from the cube's faces, not typed in from a table.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace g3
{
    public class MarchingCubes
    {
        public ImplicitFunction3d Implicit;
        public AxisAlignedBox3d Bounds;
        public double CubeSize;
        public double IsoValue;
        public bool ParallelCompute = true;
        public DMesh3 Mesh;

        // Corner c of a cube sits at offset (c & 1, c >> 1 & 1, c >> 2 & 1). A cube edge is coded
        // lowCorner * 3 + axis. Per case: triangles as triples of edge codes.
        private static readonly int[][] cases = new int[256][];

        static MarchingCubes()
        {
            for (int m = 0; m < 256; m++)
            {
                cases[m] = BuildCase(m);
            }
        }

        public void Generate()
        {
            double h = CubeSize;
            Vector3d o = Bounds.Min;
            int nx = Cells(Bounds.Width), ny = Cells(Bounds.Height), nz = Cells(Bounds.Depth);
            int cx = nx + 1, cxy = cx * (ny + 1);
            double[] val = new double[cxy * (nz + 1)];
            Action<int> sample = k =>
            {
                for (int j = 0; j <= ny; j++)
                {
                    for (int i = 0; i <= nx; i++)
                    {
                        Vector3d p = new Vector3d(o.x + i * h, o.y + j * h, o.z + k * h);
                        val[k * cxy + j * cx + i] = Implicit.Value(ref p);
                    }
                }
            };
            if (ParallelCompute)
            {
                Parallel.For(0, nz + 1, sample);
            }
            else
            {
                for (int k = 0; k <= nz; k++) sample(k);
            }

            // triangles are made sequentially so the mesh does not depend on ParallelCompute
            Mesh = new DMesh3(false);
            int[] stride = { 1, cx, cxy };
            int[] vid = new int[val.Length * 3];
            for (int n = 0; n < vid.Length; n++) vid[n] = DMesh3.InvalidID;
            int[] corner = new int[8];
            for (int c = 0; c < 8; c++)
            {
                corner[c] = (c & 1) + (c >> 1 & 1) * cx + (c >> 2 & 1) * cxy;
            }
            int[] tri = new int[3];
            for (int k = 0; k < nz; k++)
            {
                for (int j = 0; j < ny; j++)
                {
                    for (int i = 0; i < nx; i++)
                    {
                        int g = k * cxy + j * cx + i, mask = 0;
                        for (int c = 0; c < 8; c++)
                        {
                            if (val[g + corner[c]] < IsoValue) mask |= 1 << c;
                        }
                        int[] tris = cases[mask];
                        for (int t = 0; t < tris.Length; t++)
                        {
                            int lo = g + corner[tris[t] / 3], axis = tris[t] % 3, key = lo * 3 + axis;
                            if (vid[key] == DMesh3.InvalidID)
                            {
                                // linear interpolation along the crossed grid edge, kept off the corners so
                                // that a corner lying exactly on the surface gives no zero-length edges
                                double v0 = val[lo], v1 = val[lo + stride[axis]];
                                double s = MathUtil.Clamp((IsoValue - v0) / (v1 - v0), 0.001, 0.999);
                                int li = lo % cx, lj = lo / cx % (ny + 1), lk = lo / cxy;
                                Vector3d p = new Vector3d(o.x + li * h, o.y + lj * h, o.z + lk * h);
                                p[axis] += s * h;
                                vid[key] = Mesh.AppendVertex(p);
                            }
                            tri[t % 3] = vid[key];
                            if (t % 3 == 2) Mesh.AppendTriangle(tri[0], tri[1], tri[2]);
                        }
                    }
                }
            }
        }

        private int Cells(double size)
        {
            return Math.Max(1, (int)Math.Ceiling(size / CubeSize - 1e-9));
        }

        // Traces the iso-segments on the six faces, chains them into loops and triangulates each loop.
        private static int[] BuildCase(int mask)
        {
            var next = new Dictionary<int, int>();
            for (int a = 0; a < 3; a++)
            {
                int u = (a + 1) % 3, w = (a + 2) % 3;
                for (int s = 0; s < 2; s++)
                {
                    // face corners counter-clockwise about the outward normal
                    int[] cs = new int[4];
                    for (int q = 0; q < 4; q++)
                    {
                        int du = q == 1 || q == 2 ? 1 : 0, dw = q >= 2 ? 1 : 0;
                        cs[s == 1 ? q : 3 - q] = (s << a) | (du << u) | (dw << w);
                    }
                    // crossings in that order; an entry (outside to inside) joins the next crossing.
                    // On a face with four crossings this cuts off each inside corner, a rule both
                    // cubes sharing the face agree on.
                    var codes = new List<int>();
                    var entry = new List<bool>();
                    for (int q = 0; q < 4; q++)
                    {
                        int c0 = cs[q], c1 = cs[(q + 1) % 4];
                        bool in0 = (mask >> c0 & 1) != 0, in1 = (mask >> c1 & 1) != 0;
                        if (in0 == in1) continue;
                        int d = c0 ^ c1;
                        codes.Add((c0 & c1) * 3 + (d == 1 ? 0 : (d == 2 ? 1 : 2)));
                        entry.Add(!in0);
                    }
                    for (int q = 0; q < codes.Count; q++)
                    {
                        if (entry[q]) next[codes[q]] = codes[(q + 1) % codes.Count];
                    }
                }
            }
            var result = new List<int>();
            var done = new HashSet<int>();
            for (int start = 0; start < 24; start++)
            {
                if (!next.ContainsKey(start) || done.Contains(start)) continue;
                var loop = new List<int>();
                for (int e = start; done.Add(e); e = next[e])
                {
                    loop.Add(e);
                }
                Triangulate(loop, result);
            }
            return result.ToArray();
        }

        // Minimum-weight triangulation of the loop (keeping its orientation) that avoids diagonals
        // between two vertices on one cube face, so no edge is shared with a neighbouring cube's diagonal.
        private static void Triangulate(List<int> loop, List<int> result)
        {
            int n = loop.Count;
            double[,] cost = new double[n, n];
            int[,] split = new int[n, n];
            Func<int, int, double> chord = (p, q) =>
            {
                if (q == p + 1 || (p == 0 && q == n - 1)) return 0;
                double pen = (FaceMask(loop[p]) & FaceMask(loop[q])) != 0 ? 1000 : 0;
                return pen + Mid(loop[p]).Distance(Mid(loop[q]));
            };
            for (int len = 2; len < n; len++)
            {
                for (int i = 0; i + len < n; i++)
                {
                    int j = i + len;
                    cost[i, j] = double.MaxValue;
                    for (int k = i + 1; k < j; k++)
                    {
                        double c = cost[i, k] + cost[k, j] + chord(i, k) + chord(k, j);
                        if (c < cost[i, j])
                        {
                            cost[i, j] = c;
                            split[i, j] = k;
                        }
                    }
                }
            }
            AddTriangles(loop, split, 0, n - 1, result);
        }

        private static void AddTriangles(List<int> loop, int[,] split, int i, int j, List<int> result)
        {
            if (j - i < 2) return;
            int k = split[i, j];
            result.Add(loop[i]); result.Add(loop[k]); result.Add(loop[j]);
            AddTriangles(loop, split, i, k, result);
            AddTriangles(loop, split, k, j, result);
        }

        // Bit (2 * axis + side) for each cube face the edge lies on.
        internal static int FaceMask(int code)
        {
            int lo = code / 3, axis = code % 3, m = 0;
            for (int b = 0; b < 3; b++)
            {
                if (b != axis) m |= 1 << (2 * b + (lo >> b & 1));
            }
            return m;
        }

        private static Vector3d Mid(int code)
        {
            int lo = code / 3;
            Vector3d p = new Vector3d(lo & 1, lo >> 1 & 1, lo >> 2 & 1);
            p[code % 3] += 0.5;
            return p;
        }
    }
}
