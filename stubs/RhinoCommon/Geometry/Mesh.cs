// Stand-in for RhinoCommon (Rhino.Geometry.Mesh and its collections): own code written from the plug-in's calls; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public abstract class GeometryBase
    {
        public virtual BoundingBox GetBoundingBox(bool accurate) => BoundingBox.Empty;
        public virtual bool Transform(Transform xform) => false;
        /// <summary>A field-by-field copy; kinds that hold lists override it.</summary>
        public virtual GeometryBase Duplicate() => (GeometryBase)MemberwiseClone();
    }

    public struct MeshFace
    {
        public MeshFace(int a, int b, int c) : this(a, b, c, c) { }
        public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
        public int A { get; set; }
        public int B { get; set; }
        public int C { get; set; }
        public int D { get; set; }
        public bool IsTriangle => C == D;
        public bool IsQuad => C != D;
        internal int Count => C == D ? 3 : 4;
        internal int this[int k] => k == 0 ? A : k == 1 ? B : k == 2 ? C : D;
        internal MeshFace Reversed => IsQuad ? new MeshFace(A, D, C, B) : new MeshFace(A, C, B);
    }

    public class Mesh : GeometryBase
    {
        internal List<Point3f> V = new List<Point3f>();
        internal List<MeshFace> F = new List<MeshFace>();
        internal List<Point3f> N = new List<Point3f>(); // vertex normals, kept as float triples
        // Closest-point cache, one array so parallel readers see it whole: per triangle a, b, c, box min,
        // box max, face index, then the vertex normals at a, b, c (Stride doubles).
        private const int Stride = 25;
        private double[] tris;
        private int hint; // last triangle found: queries tend to be close together

        public Mesh()
        {
            Vertices = new MeshVertexList(this);
            Faces = new MeshFaceList(this);
            Normals = new MeshVertexNormalList(this);
            TopologyEdges = new MeshTopologyEdgeList(this);
        }

        public MeshVertexList Vertices { get; }
        public MeshFaceList Faces { get; }
        public MeshVertexNormalList Normals { get; }
        public MeshTopologyEdgeList TopologyEdges { get; }

        internal void Changed() { tris = null; }
        internal Point3d P(int i) => new Point3d(V[i].X, V[i].Y, V[i].Z);
        internal static Point3f F3(double x, double y, double z) => new Point3f((float)x, (float)y, (float)z);

        // Twice the area times the unit normal (exact for triangles and planar quads).
        internal Vector3d FaceCross(MeshFace f) => Vector3d.CrossProduct(P(f.C) - P(f.A), P(f.D) - P(f.B));

        public override GeometryBase Duplicate() => Copy();

        internal Mesh Copy()
        {
            var r = new Mesh();
            r.V.AddRange(V);
            r.F.AddRange(F);
            r.N.AddRange(N);
            return r;
        }

        // Keeps the vertices (and normals) listed, renumbering faces through map (old index -> new index).
        internal void Renumber(int[] map, List<Point3f> v, List<Point3f> n)
        {
            V = v;
            N = n;
            for (int i = 0; i < F.Count; i++)
            {
                var f = F[i];
                F[i] = new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D]);
            }
            Changed();
        }

        /// <summary>Drops vertices no face uses and renumbers the faces.</summary>
        public bool Compact()
        {
            var used = new bool[V.Count];
            foreach (var f in F)
            {
                used[f.A] = used[f.B] = used[f.C] = used[f.D] = true;
            }
            var map = new int[V.Count];
            var v = new List<Point3f>();
            var n = new List<Point3f>();
            for (int i = 0; i < V.Count; i++)
            {
                if (!used[i]) { continue; }
                map[i] = v.Count;
                v.Add(V[i]);
                if (N.Count == V.Count) { n.Add(N[i]); }
            }
            Renumber(map, v, n);
            return true;
        }

        // Topological vertex id per vertex: vertices at the same position share one.
        internal int[] TopoVertices()
        {
            var ids = new Dictionary<(float, float, float), int>();
            var t = new int[V.Count];
            for (int i = 0; i < t.Length; i++)
            {
                var key = (V[i].X + 0f, V[i].Y + 0f, V[i].Z + 0f); // + 0f folds -0 into 0
                if (!ids.TryGetValue(key, out int j)) { ids[key] = j = ids.Count; }
                t[i] = j;
            }
            return t;
        }

        internal static long EdgeKey(int a, int b) => a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;

        // Topological edges with the faces on each.
        internal Dictionary<long, List<int>> TopoEdges(int[] t)
        {
            var e = new Dictionary<long, List<int>>();
            for (int i = 0; i < F.Count; i++)
            {
                var f = F[i];
                for (int k = 0; k < f.Count; k++)
                {
                    int a = t[f[k]], b = t[f[(k + 1) % f.Count]];
                    if (a == b) { continue; }
                    if (!e.TryGetValue(EdgeKey(a, b), out var l)) { e[EdgeKey(a, b)] = l = new List<int>(); }
                    if (!l.Contains(i)) { l.Add(i); }
                }
            }
            return e;
        }

        private static bool HasSide(MeshFace f, int[] t, int a, int b)
        {
            for (int k = 0; k < f.Count; k++)
            {
                if (t[f[k]] == a && t[f[(k + 1) % f.Count]] == b) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Flips faces so orientation agrees across shared (topological) edges. Each connected part keeps
        /// the orientation most of its faces already have. Returns the number of faces flipped.
        /// </summary>
        public int UnifyNormals()
        {
            var t = TopoVertices();
            var e = TopoEdges(t);
            var flip = new bool[F.Count];
            var seen = new bool[F.Count];
            int total = 0;
            for (int s = 0; s < F.Count; s++)
            {
                if (seen[s]) { continue; }
                seen[s] = true;
                var part = new List<int> { s };
                for (int i = 0; i < part.Count; i++)
                {
                    var f = F[part[i]];
                    for (int k = 0; k < f.Count; k++)
                    {
                        int a = t[f[k]], b = t[f[(k + 1) % f.Count]];
                        if (a == b) { continue; }
                        foreach (int g in e[EdgeKey(a, b)])
                        {
                            if (seen[g]) { continue; }
                            seen[g] = true;
                            // A neighbour running the edge the same way as this face must be flipped relative to it.
                            flip[g] = flip[part[i]] ^ HasSide(F[g], t, a, b);
                            part.Add(g);
                        }
                    }
                }
                int c = part.Count(i => flip[i]);
                if (2 * c > part.Count)
                {
                    foreach (int i in part) { flip[i] = !flip[i]; }
                    c = part.Count - c;
                }
                total += c;
            }
            for (int i = 0; i < F.Count; i++)
            {
                if (flip[i]) { F[i] = F[i].Reversed; }
            }
            if (total > 0) { Changed(); }
            return total;
        }

        public void RebuildNormals()
        {
            N.Clear();
            Normals.ComputeNormals();
        }

        /// <summary>Every topological edge has two faces, and the mesh has faces.</summary>
        public bool IsClosed => F.Count > 0 && TopoEdges(TopoVertices()).Values.All(l => l.Count == 2);

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Enumerable.Range(0, V.Count).Select(P));

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < V.Count; i++)
            {
                var p = xform.Apply(P(i));
                V[i] = F3(p.X, p.Y, p.Z);
            }
            for (int i = 0; i < N.Count; i++)
            {
                var n = xform.ApplyNormal(new Vector3d(N[i].X, N[i].Y, N[i].Z));
                N[i] = F3(n.X, n.Y, n.Z);
            }
            // A mirror would turn the faces inside out: reverse them to keep their orientation.
            if (xform.Flips)
            {
                for (int i = 0; i < F.Count; i++) { F[i] = F[i].Reversed; }
            }
            Changed();
            return true;
        }

        /// <summary>
        /// On a mesh with no faces, `Nearest` finds no triangle and leaves `best` at `new
        /// Point3d()`, so this returns the origin. RhinoCommon's `Mesh.ClosestPoint` returns
        /// `Point3d.Unset` when it fails.
        /// </summary>
        public Point3d ClosestPoint(Point3d testPoint)
        {
            Nearest(testPoint, 0, out Point3d p, out _);
            return p;
        }

        /// <summary>Returns the face index (-1 if none within maximumDistance; 0 = no limit) and the mesh
        /// normal there, interpolated from the vertex normals.</summary>
        public int ClosestPoint(Point3d testPoint, out Point3d pointOnMesh, out Vector3d normalAtPoint, double maximumDistance)
        {
            int f = Nearest(testPoint, maximumDistance, out pointOnMesh, out int o);
            normalAtPoint = Vector3d.Zero;
            if (f < 0) { return f; }
            var T = tris;
            Vector3d v0 = new Point3d(T[o + 3], T[o + 4], T[o + 5]) - new Point3d(T[o], T[o + 1], T[o + 2]);
            Vector3d v1 = new Point3d(T[o + 6], T[o + 7], T[o + 8]) - new Point3d(T[o], T[o + 1], T[o + 2]);
            Vector3d v2 = pointOnMesh - new Point3d(T[o], T[o + 1], T[o + 2]);
            double d00 = v0 * v0, d01 = v0 * v1, d11 = v1 * v1, d20 = v2 * v0, d21 = v2 * v1, den = d00 * d11 - d01 * d01;
            double wb = den > 0 ? (d11 * d20 - d01 * d21) / den : 0, wc = den > 0 ? (d00 * d21 - d01 * d20) / den : 0;
            double[] w = { 1 - wb - wc, wb, wc };
            for (int k = 0; k < 3; k++) { normalAtPoint += w[k] * new Vector3d(T[o + 16 + 3 * k], T[o + 17 + 3 * k], T[o + 18 + 3 * k]); }
            normalAtPoint.Unitize();
            return f;
        }

        /// <summary>Generalized winding number (sum of signed solid angles); within tolerance of the surface counts as inside unless strictlyIn.</summary>
        public bool IsPointInside(Point3d point, double tolerance, bool strictlyIn)
        {
            if (Nearest(point, 0, out Point3d c, out _) < 0) { return false; }
            if (c.DistanceTo(point) <= tolerance) { return !strictlyIn; }
            double w = 0, px = point.X, py = point.Y, pz = point.Z;
            var T = tris ?? Build();
            for (int o = 0; o < T.Length; o += Stride)
            {
                double ax = T[o] - px, ay = T[o + 1] - py, az = T[o + 2] - pz;
                double bx = T[o + 3] - px, by = T[o + 4] - py, bz = T[o + 5] - pz;
                double cx = T[o + 6] - px, cy = T[o + 7] - py, cz = T[o + 8] - pz;
                double la = Math.Sqrt(ax * ax + ay * ay + az * az), lb = Math.Sqrt(bx * bx + by * by + bz * bz), lc = Math.Sqrt(cx * cx + cy * cy + cz * cz);
                double det = ax * (by * cz - bz * cy) + ay * (bz * cx - bx * cz) + az * (bx * cy - by * cx);
                w += Math.Atan2(det, la * lb * lc + (ax * bx + ay * by + az * bz) * lc + (bx * cx + by * cy + bz * cz) * la + (cx * ax + cy * ay + cz * az) * lb);
            }
            // w is half the solid angle: the winding number is w / (2 pi).
            return Math.Abs(w) > Math.PI;
        }

        private double[] Build()
        {
            var t = new List<double>();
            var n = new Vector3d[V.Count];
            foreach (var f in F)
            {
                for (int k = 0; k < f.Count; k++) { n[f[k]] += N.Count == V.Count ? new Vector3d(N[f[k]].X, N[f[k]].Y, N[f[k]].Z) : FaceCross(f); }
            }
            for (int i = 0; i < F.Count; i++)
            {
                var f = F[i];
                for (int h = 0; h < f.Count - 2; h++)
                {
                    Point3d[] p = { P(f.A), P(f[h + 1]), P(f[h + 2]) };
                    foreach (var q in p) { t.AddRange(new[] { q.X, q.Y, q.Z }); }
                    var bb = new BoundingBox(p);
                    t.AddRange(new[] { bb.Min.X, bb.Min.Y, bb.Min.Z, bb.Max.X, bb.Max.Y, bb.Max.Z, i });
                    foreach (int k in new[] { f.A, f[h + 1], f[h + 2] })
                    {
                        n[k].Unitize();
                        t.AddRange(new[] { n[k].X, n[k].Y, n[k].Z });
                    }
                }
            }
            return tris = t.ToArray();
        }

        // Brute force over the triangles (the last hit first), skipping those whose box is farther than the best so far.
        private int Nearest(Point3d q, double maxDistance, out Point3d best, out int bi)
        {
            var T = tris ?? Build();
            double bd = maxDistance > 0 ? maxDistance * maxDistance : double.MaxValue, x = q.X, y = q.Y, z = q.Z;
            int h = hint * Stride;
            bi = -1;
            best = new Point3d();
            for (int o = h < T.Length ? -Stride : 0; o < T.Length; o += Stride)
            {
                int i = o < 0 ? h : o;
                double dx = x < T[i + 9] ? T[i + 9] - x : x > T[i + 12] ? x - T[i + 12] : 0;
                double dd = dx * dx;
                if (dd >= bd) { continue; }
                double dy = y < T[i + 10] ? T[i + 10] - y : y > T[i + 13] ? y - T[i + 13] : 0;
                dd += dy * dy;
                if (dd >= bd) { continue; }
                double dz = z < T[i + 11] ? T[i + 11] - z : z > T[i + 14] ? z - T[i + 14] : 0;
                if (dd + dz * dz >= bd) { continue; }
                var c = OnTriangle(q, new Point3d(T[i], T[i + 1], T[i + 2]), new Point3d(T[i + 3], T[i + 4], T[i + 5]), new Point3d(T[i + 6], T[i + 7], T[i + 8]));
                var v = c - q;
                if (v * v < bd) { bd = v * v; bi = i; best = c; }
            }
            if (bi < 0) { return -1; }
            hint = bi / Stride;
            return (int)T[bi + 15];
        }

        // Closest point on triangle abc by Voronoi regions (vertex, edge or interior).
        private static Point3d OnTriangle(Point3d p, Point3d a, Point3d b, Point3d c)
        {
            Vector3d ab = b - a, ac = c - a, ap = p - a;
            double d1 = ab * ap, d2 = ac * ap;
            if (d1 <= 0 && d2 <= 0) { return a; }
            Vector3d bp = p - b;
            double d3 = ab * bp, d4 = ac * bp;
            if (d3 >= 0 && d4 <= d3) { return b; }
            double vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0) { return a + ab * (d1 / (d1 - d3)); }
            Vector3d cp = p - c;
            double d5 = ab * cp, d6 = ac * cp;
            if (d6 >= 0 && d5 <= d6) { return c; }
            double vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0) { return a + ac * (d2 / (d2 - d6)); }
            double va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) { return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6))); }
            double s = 1 / (va + vb + vc);
            return a + ab * (vb * s) + ac * (vc * s);
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList
    {
        private readonly Mesh m;
        internal MeshVertexList(Mesh mesh) { m = mesh; }

        public int Count => m.V.Count;
        public Point3f this[int index] => m.V[index];

        public int Add(double x, double y, double z)
        {
            m.V.Add(Mesh.F3(x, y, z));
            m.Changed();
            return m.V.Count - 1;
        }

        public int Add(Point3d vertex) => Add(vertex.X, vertex.Y, vertex.Z);

        public float[] ToFloatArray() => m.V.SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();

        /// <summary>Merges vertices at the same position (and normal unless ignoreNormals), renumbering the faces.</summary>
        public bool CombineIdentical(bool ignoreNormals, bool ignoreAdditional)
        {
            bool hasN = m.N.Count == m.V.Count;
            var ids = new Dictionary<(float, float, float, float, float, float), int>();
            var map = new int[m.V.Count];
            var v = new List<Point3f>();
            var n = new List<Point3f>();
            for (int i = 0; i < map.Length; i++)
            {
                Point3f p = m.V[i], q = hasN && !ignoreNormals ? m.N[i] : new Point3f();
                var key = (p.X + 0f, p.Y + 0f, p.Z + 0f, q.X + 0f, q.Y + 0f, q.Z + 0f);
                if (!ids.TryGetValue(key, out int j))
                {
                    ids[key] = j = v.Count;
                    v.Add(p);
                    if (hasN) { n.Add(m.N[i]); }
                }
                map[i] = j;
            }
            if (v.Count == map.Length) { return false; }
            m.Renumber(map, v, n);
            return true;
        }
    }

    public class MeshFaceList
    {
        private readonly Mesh m;
        internal MeshFaceList(Mesh mesh) { m = mesh; }

        public int Count => m.F.Count;
        public MeshFace this[int index] => m.F[index];

        public int AddFace(int vertex1, int vertex2, int vertex3) => AddFace(vertex1, vertex2, vertex3, vertex3);

        public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4)
        {
            m.F.Add(new MeshFace(vertex1, vertex2, vertex3, vertex4));
            m.Changed();
            return m.F.Count - 1;
        }

        /// <summary>asTriangles splits quads into (a,b,c),(a,c,d); otherwise four ints per face.</summary>
        public int[] ToIntArray(bool asTriangles)
        {
            var r = new List<int>();
            foreach (var f in m.F)
            {
                if (!asTriangles) { r.AddRange(new[] { f.A, f.B, f.C, f.D }); }
                else if (f.IsQuad) { r.AddRange(new[] { f.A, f.B, f.C, f.A, f.C, f.D }); }
                else { r.AddRange(new[] { f.A, f.B, f.C }); }
            }
            return r.ToArray();
        }

        /// <summary>Removes faces that repeat a vertex index or have (near) zero area.</summary>
        public int CullDegenerateFaces()
        {
            int n = m.F.RemoveAll(f =>
            {
                if (f.A == f.B || f.A == f.C || f.B == f.C || f.IsQuad && (f.D == f.A || f.D == f.B)) { return true; }
                // Zero area: the diagonals (or, for a triangle, two sides) are parallel or vanish.
                double scale = (m.P(f.C) - m.P(f.A)).Length * (m.P(f.D) - m.P(f.B)).Length;
                return m.FaceCross(f).Length <= 1e-7 * scale;
            });
            if (n > 0) { m.Changed(); }
            return n;
        }
    }

    public class MeshVertexNormalList
    {
        private readonly Mesh m;
        internal MeshVertexNormalList(Mesh mesh) { m = mesh; }

        public int Count => m.N.Count;

        /// <summary>Area-weighted vertex normals from the faces.</summary>
        public bool ComputeNormals()
        {
            var acc = new Vector3d[m.V.Count];
            foreach (var f in m.F)
            {
                var c = m.FaceCross(f);
                for (int k = 0; k < f.Count; k++) { acc[f[k]] += c; }
            }
            m.N.Clear();
            for (int i = 0; i < acc.Length; i++)
            {
                acc[i].Unitize();
                m.N.Add(Mesh.F3(acc[i].X, acc[i].Y, acc[i].Z));
            }
            return true;
        }

        public float[] ToFloatArray() => m.N.SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();
    }

    public class MeshTopologyEdgeList
    {
        private readonly Mesh m;
        internal MeshTopologyEdgeList(Mesh mesh) { m = mesh; }

        /// <summary>Edges between topological vertices (vertices at the same position count as one).</summary>
        public int Count => m.TopoEdges(m.TopoVertices()).Count;
    }
}
