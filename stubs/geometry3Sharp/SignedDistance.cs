// Stand-in for geometry3Sharp (g3) signed distance grids (DenseGrid3f, MeshSignedDistanceGrid,
// DenseGridTrilinearImplicit): own code written from the plug-in's calls; not the real library.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace g3
{
    public class DenseGrid3f
    {
        public float[] Buffer;
        public int ni, nj, nk;

        public DenseGrid3f(int ni, int nj, int nk, float initialValue)
        {
            this.ni = ni; this.nj = nj; this.nk = nk;
            Buffer = new float[ni * nj * nk];
            for (int i = 0; i < Buffer.Length; i++)
                Buffer[i] = initialValue;
        }

        public float this[int i, int j, int k]
        {
            get { return Buffer[i + ni * (j + nj * k)]; }
            set { Buffer[i + ni * (j + nj * k)] = value; }
        }
    }

    public class MeshSignedDistanceGrid
    {
        public enum ComputeModes { FullGrid, NarrowBandOnly, NarrowBand_SpatialFloodFill }

        public ComputeModes ComputeMode = ComputeModes.NarrowBandOnly;
        public Vector3d ExpandBounds = Vector3d.Zero;
        public int ExactBandWidth = 1;
        public DenseGrid3f Grid;
        public Vector3f GridOrigin;
        public float CellSize;

        DMesh3 mesh;
        DMeshAABBTree3 spatial;
        double[] tv;     // live triangles (TriGeometry layout)

        public MeshSignedDistanceGrid(DMesh3 mesh, double cellSize, DMeshAABBTree3 spatial = null)
        {
            this.mesh = mesh;
            this.spatial = spatial;
            CellSize = (float)cellSize;
        }

        public void Compute()
        {
            // grid: mesh bounds grown by ExpandBounds and a few cells, samples at origin + h * (i, j, k)
            double h = CellSize;
            AxisAlignedBox3d b = mesh.GetBounds();
            Vector3d pad = ExpandBounds + (ExactBandWidth + 2.5) * h * Vector3d.One;
            Vector3d lo = b.Min - pad, hi = b.Max + pad;
            GridOrigin = new Vector3f(lo.x, lo.y, lo.z);
            Vector3d o = GridOrigin;
            int ni = (int)Math.Ceiling((hi.x - o.x) / h) + 1;
            int nj = (int)Math.Ceiling((hi.y - o.y) / h) + 1;
            int nk = (int)Math.Ceiling((hi.z - o.z) / h) + 1;
            Grid = new DenseGrid3f(ni, nj, nk, float.MaxValue);

            tv = TriGeometry.Snapshot(mesh, new List<int>(mesh.TriangleIndices()));

            // In this stub, FullGrid takes an exact tree query at every cell. g3 computes only the
            // narrow band exactly and fills the rest of the grid by sweeping.
            // NarrowBand_SpatialFloodFill falls through to the same per-triangle band code as
            // NarrowBandOnly, so the spatial tree given to the constructor is used only by
            // FullGrid. g3 uses that tree to flood-fill the band in this mode.
            if (ComputeMode == ComputeModes.FullGrid)
                ComputeFull(o, h);
            else
                ComputeBand(o, h);
            byte[] inside = ComputeInside(o, h);
            float far = (float)((ni + nj + nk) * h);
            float[] g = Grid.Buffer;
            for (int i = 0; i < g.Length; i++)
            {
                float dist = g[i] == float.MaxValue ? far : g[i];
                g[i] = inside[i] != 0 ? -dist : dist;
            }
        }

        // Exact distances within the band around each triangle (squared, then rooted); others stay MaxValue.
        void ComputeBand(Vector3d o, double h)
        {
            int nt = tv.Length / 9, band = ExactBandWidth + 1;
            int[] box = new int[6 * nt];   // cell ranges i0,j0,k0,i1,j1,k1 per triangle
            int[] n = { Grid.ni, Grid.nj, Grid.nk };
            for (int t = 0; t < nt; t++)
            {
                for (int ax = 0; ax < 3; ax++)
                {
                    double mn = MathUtil.Min(tv[9 * t + ax], tv[9 * t + 3 + ax], tv[9 * t + 6 + ax]);
                    double mx = MathUtil.Max(tv[9 * t + ax], tv[9 * t + 3 + ax], tv[9 * t + 6 + ax]);
                    box[6 * t + ax] = MathUtil.Clamp((int)Math.Floor((mn - o[ax]) / h) - band, 0, n[ax] - 1);
                    box[6 * t + 3 + ax] = MathUtil.Clamp((int)Math.Ceiling((mx - o[ax]) / h) + band, 0, n[ax] - 1);
                }
            }
            float[] g = Grid.Buffer;
            int ni = Grid.ni, nj = Grid.nj;
            Parallel.For(0, Grid.nk, k =>
            {
                for (int t = 0; t < nt; t++)
                {
                    if (k < box[6 * t + 2] || k > box[6 * t + 5])
                        continue;
                    double z = o.z + k * h, u, v;
                    for (int j = box[6 * t + 1]; j <= box[6 * t + 4]; j++)
                    {
                        for (int i = box[6 * t]; i <= box[6 * t + 3]; i++)
                        {
                            float dd = (float)TriGeometry.DistSq(tv, 9 * t, o.x + i * h, o.y + j * h, z, out u, out v);
                            int idx = i + ni * (j + nj * k);
                            if (dd < g[idx])
                                g[idx] = dd;
                        }
                    }
                }
                for (int idx = ni * nj * k, e = idx + ni * nj; idx < e; idx++)
                {
                    if (g[idx] != float.MaxValue)
                        g[idx] = (float)Math.Sqrt(g[idx]);
                }
            });
        }

        // Exact distance at every cell from the AABB tree; along a row the previous cell's nearest triangle bounds the search.
        void ComputeFull(Vector3d o, double h)
        {
            DMeshAABBTree3 tree = spatial;
            if (tree == null)
            {
                tree = new DMeshAABBTree3(mesh);
                tree.Build();
            }
            float[] g = Grid.Buffer;
            int ni = Grid.ni, nj = Grid.nj;
            Parallel.For(0, Grid.nk, k =>
            {
                for (int j = 0; j < nj; j++)
                {
                    int prev = -1;
                    for (int i = 0; i < ni; i++)
                    {
                        Vector3d p = new Vector3d(o.x + i * h, o.y + j * h, o.z + k * h);
                        double d2 = prev < 0 ? double.MaxValue : tree.DistSq(prev, p);
                        int t = tree.Nearest(p, ref d2);
                        if (t >= 0)
                            prev = t;
                        g[i + ni * (j + nj * k)] = (float)Math.Sqrt(d2);
                    }
                }
            });
        }

        // Inside flags by ray parity along +x: each row (j,k) counts the triangles it crosses.
        byte[] ComputeInside(Vector3d o, double h)
        {
            int ni = Grid.ni, nj = Grid.nj, nk = Grid.nk;
            byte[] flip = new byte[ni * nj * nk];
            for (int t = 0; t < tv.Length; t += 9)
            {
                Vector3d p0 = TriGeometry.Vertex(tv, t), p1 = TriGeometry.Vertex(tv, t + 3), p2 = TriGeometry.Vertex(tv, t + 6);
                // one extra row on each side; the exact test decides
                int j0 = Math.Max(0, (int)Math.Floor((MathUtil.Min(p0.y, p1.y, p2.y) - o.y) / h) - 1);
                int j1 = Math.Min(nj - 1, (int)Math.Ceiling((MathUtil.Max(p0.y, p1.y, p2.y) - o.y) / h) + 1);
                int k0 = Math.Max(0, (int)Math.Floor((MathUtil.Min(p0.z, p1.z, p2.z) - o.z) / h) - 1);
                int k1 = Math.Min(nk - 1, (int)Math.Ceiling((MathUtil.Max(p0.z, p1.z, p2.z) - o.z) / h) + 1);
                for (int k = k0; k <= k1; k++)
                {
                    for (int j = j0; j <= j1; j++)
                    {
                        double y = o.y + j * h, z = o.z + k * h;
                        double y0 = p0.y - y, z0 = p0.z - z, y1 = p1.y - y, z1 = p1.z - z, y2 = p2.y - y, z2 = p2.z - z;
                        double w0, w1, w2;
                        int s = Orient(y1, z1, y2, z2, out w0);
                        if (s == 0 || Orient(y2, z2, y0, z0, out w1) != s || Orient(y0, z0, y1, z1, out w2) != s)
                            continue;
                        double sum = w0 + w1 + w2;
                        if (sum == 0)
                            continue;
                        double x = (w0 * p0.x + w1 * p1.x + w2 * p2.x) / sum;
                        int i = Math.Max(0, (int)Math.Ceiling((x - o.x) / h));
                        if (i < ni)
                            flip[i + ni * (j + nj * k)] ^= 1;
                    }
                }
            }
            for (int r = 0; r < nj * nk; r++)
            {
                byte inside = 0;
                for (int idx = r * ni, e = idx + ni; idx < e; idx++)
                {
                    inside ^= flip[idx];
                    flip[idx] = inside;
                }
            }
            return flip;
        }

        // Sign of the 2D cross product a x b, ties broken as if the query point moved by (-e, -e^2):
        // antisymmetric, so a row through a shared edge or vertex crosses exactly one triangle.
        static int Orient(double ay, double az, double by, double bz, out double area)
        {
            area = ay * bz - az * by;
            if (area != 0)
                return area > 0 ? 1 : -1;
            if (az != bz)
                return az < bz ? 1 : -1;
            if (ay != by)
                return ay > by ? 1 : -1;
            return 0;
        }
    }

    public class DenseGridTrilinearImplicit : BoundedImplicitFunction3d
    {
        public DenseGrid3f Grid;
        public double CellSize;
        public Vector3d GridOrigin;
        public double Outside = Math.Sqrt(Math.Sqrt(double.MaxValue));

        public DenseGridTrilinearImplicit(DenseGrid3f grid, Vector3d gridOrigin, double cellSize)
        {
            Grid = grid;
            GridOrigin = gridOrigin;
            CellSize = cellSize;
        }

        public AxisAlignedBox3d Bounds()
        {
            return new AxisAlignedBox3d(GridOrigin, GridOrigin + CellSize * new Vector3d(Grid.ni - 1, Grid.nj - 1, Grid.nk - 1));
        }

        public double Value(ref Vector3d pt)
        {
            double gx = (pt.x - GridOrigin.x) / CellSize, gy = (pt.y - GridOrigin.y) / CellSize, gz = (pt.z - GridOrigin.z) / CellSize;
            int ni = Grid.ni, nj = Grid.nj;
            if (gx < 0 || gy < 0 || gz < 0 || gx > ni - 1 || gy > nj - 1 || gz > Grid.nk - 1)
                return Outside;
            int i = Math.Min((int)gx, ni - 2), j = Math.Min((int)gy, nj - 2), k = Math.Min((int)gz, Grid.nk - 2);
            double tx = gx - i, ty = gy - j, tz = gz - k;
            float[] b = Grid.Buffer;
            int c = i + ni * (j + nj * k), sj = ni, sk = ni * nj;
            double v00 = b[c] + tx * (b[c + 1] - b[c]);
            double v10 = b[c + sj] + tx * (b[c + sj + 1] - b[c + sj]);
            double v01 = b[c + sk] + tx * (b[c + sk + 1] - b[c + sk]);
            double v11 = b[c + sj + sk] + tx * (b[c + sj + sk + 1] - b[c + sj + sk]);
            double v0 = v00 + ty * (v10 - v00), v1 = v01 + ty * (v11 - v01);
            return v0 + tz * (v1 - v0);
        }
    }
}
