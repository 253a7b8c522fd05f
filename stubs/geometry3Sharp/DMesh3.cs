// Stand-in for geometry3Sharp (g3) DMesh3, DMesh3Builder and the edit result types: own code written from
// the plug-in's calls; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;

namespace g3
{
    public enum MeshResult
    {
        Ok, Failed_NotAVertex, Failed_NotATriangle, Failed_NotAnEdge, Failed_BrokenTopology, Failed_IsBoundaryEdge,
        Failed_FlippedEdgeExists, Failed_IsBoundaryVertex, Failed_InvalidNeighbourhood, Failed_FoundDuplicateTriangle,
        Failed_CollapseTetrahedron, Failed_CollapseTriangle, Failed_EdgeIsNotBoundary
    }

    public struct EdgeSplitInfo { public bool bIsBoundary; public int vNew; public int eNewBN; public int eNewCN; public int eNewDN; public int eNewT2, eNewT3; }
    public struct EdgeCollapseInfo { public int vKept, vRemoved; public bool bIsBoundary; public int eCollapsed; public int tRemoved0, tRemoved1; public int eRemoved0, eRemoved1; public int eKept0, eKept1; }
    public struct EdgeFlipInfo { public int eID; public int v0, v1; public int ov0, ov1; public int t0, t1; }

    // Index-based triangle mesh with stable ids. A dead vertex has a null edge list, a dead
    // triangle or edge has InvalidID vertices. Edge vertices are stored a < b; eT.b = InvalidID on a boundary.
    public class DMesh3
    {
        public const int InvalidID = -1;
        public const int NonManifoldID = -2;

        private List<Vector3d> vPos = new List<Vector3d>();
        private List<Vector3f> vNrm;
        private List<List<int>> vEdges = new List<List<int>>();
        private List<Index3i> tV = new List<Index3i>(), tE = new List<Index3i>();
        private List<Index2i> eV = new List<Index2i>(), eT = new List<Index2i>();
        private int nV, nT, nE, timestamp, boundsTimestamp = -1;
        private AxisAlignedBox3d cachedBounds;

        private static readonly Index3i DeadTri = new Index3i(InvalidID, InvalidID, InvalidID);
        private static readonly Index2i DeadPair = new Index2i(InvalidID, InvalidID);

        /// <summary>
        /// Only the normals flag has any effect: colors, UVs and triangle groups are never stored
        /// in this stub, unlike g3, which allocates them when asked.
        /// </summary>
        public DMesh3(bool bWantNormals = true, bool bWantColors = false, bool bWantUVs = false, bool bWantTriGroups = false)
        {
            if (bWantNormals)
            {
                vNrm = new List<Vector3f>();
            }
        }

        /// <summary>
        /// The colors and UVs flags are ignored here as well, since this stub keeps no such data.
        /// </summary>
        public DMesh3(DMesh3 copy, bool bCompact = false, bool bWantNormals = true, bool bWantColors = true, bool bWantUVs = true)
        {
            CopyFrom(copy, bWantNormals);
            if (bCompact)
            {
                CompactInPlace();
            }
        }

        /// <summary>
        /// This stub compacts after copying, so dead slots are dropped and vertex, triangle and
        /// edge ids can change, unlike g3's Copy, which keeps the source's ids.
        /// </summary>
        public void Copy(DMesh3 copy, bool bNormals = true, bool bColors = true, bool bUVs = true)
        {
            CopyFrom(copy, bNormals);
            CompactInPlace();
        }

        private void CopyFrom(DMesh3 m, bool bNormals)
        {
            vPos = new List<Vector3d>(m.vPos);
            vNrm = bNormals && m.vNrm != null ? new List<Vector3f>(m.vNrm) : null;
            vEdges = m.vEdges.Select(l => l == null ? null : new List<int>(l)).ToList();
            tV = new List<Index3i>(m.tV);
            tE = new List<Index3i>(m.tE);
            eV = new List<Index2i>(m.eV);
            eT = new List<Index2i>(m.eT);
            nV = m.nV; nT = m.nT; nE = m.nE;
            timestamp++;
        }

        public int VertexCount { get { return nV; } }
        public int TriangleCount { get { return nT; } }
        public int EdgeCount { get { return nE; } }
        public int MaxEdgeID { get { return eV.Count; } }
        public bool HasVertexNormals { get { return vNrm != null; } }

        public bool IsVertex(int vID) { return vID >= 0 && vID < vPos.Count && vEdges[vID] != null; }
        public bool IsTriangle(int tID) { return tID >= 0 && tID < tV.Count && tV[tID].a != InvalidID; }
        public bool IsEdge(int eID) { return eID >= 0 && eID < eV.Count && eV[eID].a != InvalidID; }

        public IEnumerable<int> VertexIndices()
        {
            for (int i = 0; i < vPos.Count; i++)
            {
                if (vEdges[i] != null) yield return i;
            }
        }

        public IEnumerable<int> TriangleIndices()
        {
            for (int i = 0; i < tV.Count; i++)
            {
                if (tV[i].a != InvalidID) yield return i;
            }
        }

        public IEnumerable<int> EdgeIndices()
        {
            for (int i = 0; i < eV.Count; i++)
            {
                if (eV[i].a != InvalidID) yield return i;
            }
        }

        public IEnumerable<Vector3d> Vertices() { return VertexIndices().Select(i => vPos[i]); }
        public IEnumerable<Index3i> Triangles() { return TriangleIndices().Select(i => tV[i]); }

        public Vector3d GetVertex(int vID) { return vPos[vID]; }

        public void SetVertex(int vID, Vector3d v)
        {
            vPos[vID] = v;
            timestamp++;
        }


        public void SetVertexNormal(int vID, Vector3f n)
        {
            if (vNrm != null) vNrm[vID] = n;
        }

        public Index3i GetTriangle(int tID) { return tV[tID]; }
        public Index2i GetEdgeV(int eID) { return eV[eID]; }
        public Index2i GetEdgeT(int eID) { return eT[eID]; }

        public Index2i GetEdgeOpposingV(int eID)
        {
            Index2i et = eT[eID];
            return new Index2i(OppV(et.a, eV[eID]), et.b == InvalidID ? InvalidID : OppV(et.b, eV[eID]));
        }

        public int FindEdge(int vA, int vB)
        {
            if (!IsVertex(vA)) return InvalidID;
            foreach (int e in vEdges[vA])
            {
                if (Other(e, vA) == vB) return e;
            }
            return InvalidID;
        }

        public int FindTriangle(int a, int b, int c)
        {
            int e = FindEdge(a, b);
            if (e == InvalidID) return InvalidID;
            Index2i et = eT[e];
            for (int j = 0; j < 2; j++)
            {
                if (et[j] != InvalidID && OppV(et[j], eV[e]) == c) return et[j];
            }
            return InvalidID;
        }

        public int AppendVertex(Vector3d v)
        {
            vPos.Add(v);
            vNrm?.Add(new Vector3f(0f, 1f, 0f));
            vEdges.Add(new List<int>());
            nV++;
            timestamp++;
            return vPos.Count - 1;
        }

        public int AppendTriangle(Index3i tv) { return AppendTriangle(tv.a, tv.b, tv.c); }

        public int AppendTriangle(int v0, int v1, int v2)
        {
            if (!IsVertex(v0) || !IsVertex(v1) || !IsVertex(v2) || v0 == v1 || v1 == v2 || v2 == v0) return InvalidID;
            if (FindTriangle(v0, v1, v2) != InvalidID) return InvalidID;
            if (!HasFreeSide(v0, v1) || !HasFreeSide(v1, v2) || !HasFreeSide(v2, v0)) return NonManifoldID;
            return AppendRaw(v0, v1, v2);
        }

        private bool HasFreeSide(int a, int b)
        {
            int e = FindEdge(a, b);
            return e == InvalidID || eT[e].b == InvalidID;
        }

        // Appends without checks; a third triangle on an edge gets a second edge record.
        internal int AppendRaw(int a, int b, int c)
        {
            int t = tV.Count;
            Index3i tv = new Index3i(a, b, c), te = new Index3i();
            tV.Add(tv);
            for (int i = 0; i < 3; i++)
            {
                int u = tv[i], w = tv[(i + 1) % 3], e = InvalidID;
                foreach (int f in vEdges[u])
                {
                    if (Other(f, u) == w && eT[f].b == InvalidID)
                    {
                        e = f;
                        break;
                    }
                }
                if (e == InvalidID)
                {
                    e = AddEdge(u, w, t, InvalidID);
                }
                else
                {
                    eT[e] = new Index2i(eT[e].a, t);
                }
                te[i] = e;
            }
            tE.Add(te);
            nT++;
            timestamp++;
            return t;
        }

        public MeshResult RemoveTriangle(int tID, bool bRemoveIsolatedVertices = true, bool bPreserveManifold = false)
        {
            if (!IsTriangle(tID)) return MeshResult.Failed_NotATriangle;
            Index3i tv = tV[tID], te = tE[tID];
            if (bPreserveManifold)
            {
                // removing would leave a second boundary gap (a bowtie) at a boundary vertex
                for (int i = 0; i < 3; i++)
                {
                    if (IsBoundaryVertex(tv[i]) && !IsBoundaryEdge(te[i]) && !IsBoundaryEdge(te[(i + 2) % 3]))
                        return MeshResult.Failed_InvalidNeighbourhood;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                int e = te[i];
                ReplaceEdgeTri(e, tID, InvalidID);
                if (eT[e].a == InvalidID && IsEdge(e)) KillEdge(e);
            }
            tV[tID] = DeadTri;
            nT--;
            if (bRemoveIsolatedVertices)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (IsVertex(tv[i]) && vEdges[tv[i]].Count == 0) KillVertex(tv[i]);
                }
            }
            timestamp++;
            return MeshResult.Ok;
        }

        public IEnumerable<int> VtxVerticesItr(int vID) { return vEdges[vID].Select(e => Other(e, vID)).ToList(); }
        public IEnumerable<int> VtxEdgesItr(int vID) { return new List<int>(vEdges[vID]); }
        public int GetVtxEdgeCount(int vID) { return vEdges[vID].Count; }

        public IEnumerable<int> VtxTrianglesItr(int vID)
        {
            // each triangle at v has exactly one edge leaving v in its own order
            List<int> tris = new List<int>();
            foreach (int e in vEdges[vID])
            {
                int w = Other(e, vID);
                Index2i et = eT[e];
                for (int j = 0; j < 2; j++)
                {
                    if (et[j] != InvalidID && Follows(tV[et[j]], vID, w)) tris.Add(et[j]);
                }
            }
            return tris;
        }

        public bool IsBoundaryEdge(int eID) { return eT[eID].b == InvalidID; }

        public bool IsBoundaryVertex(int vID)
        {
            foreach (int e in vEdges[vID])
            {
                if (eT[e].b == InvalidID) return true;
            }
            return false;
        }

        public Vector3d GetTriNormal(int tID)
        {
            Index3i t = tV[tID];
            return (vPos[t.b] - vPos[t.a]).Cross(vPos[t.c] - vPos[t.a]).Normalized;
        }

        public double GetTriArea(int tID)
        {
            Index3i t = tV[tID];
            return 0.5 * (vPos[t.b] - vPos[t.a]).Cross(vPos[t.c] - vPos[t.a]).Length;
        }

        public Vector3d GetTriCentroid(int tID)
        {
            Index3i t = tV[tID];
            return (vPos[t.a] + vPos[t.b] + vPos[t.c]) / 3.0;
        }

        public void GetTriVertices(int tID, ref Vector3d v0, ref Vector3d v1, ref Vector3d v2)
        {
            Index3i t = tV[tID];
            v0 = vPos[t.a]; v1 = vPos[t.b]; v2 = vPos[t.c];
        }

        public MeshResult SplitEdge(int eab, out EdgeSplitInfo split, double split_t = 0.5)
        {
            split = new EdgeSplitInfo();
            if (!IsEdge(eab)) return MeshResult.Failed_NotAnEdge;
            Index2i ev = eV[eab], et = eT[eab];
            int a = ev.a, b = ev.b;
            int n = AppendVertex(Vector3d.Lerp(vPos[a], vPos[b], split_t));
            if (vNrm != null)
            {
                Vector3d nrm = Vector3d.Lerp(vNrm[a], vNrm[b], split_t).Normalized;
                vNrm[n] = new Vector3f(nrm.x, nrm.y, nrm.z);
            }
            // eab becomes a-n, the new edge n-b takes the new triangles
            eV[eab] = new Index2i(a, n);
            vEdges[b].Remove(eab);
            vEdges[n].Add(eab);
            int enb = AddEdge(n, b, InvalidID, InvalidID);
            split.bIsBoundary = et.b == InvalidID;
            split.vNew = n;
            split.eNewBN = enb;
            split.eNewT2 = SplitTri(et.a, a, b, n, eab, enb, out split.eNewCN);
            split.eNewDN = split.eNewT3 = InvalidID;
            if (et.b != InvalidID)
            {
                split.eNewT3 = SplitTri(et.b, a, b, n, eab, enb, out split.eNewDN);
            }
            timestamp++;
            return MeshResult.Ok;
        }

        // Triangle t holds edge a-b (already re-pointed as ean = a-n): t keeps the a side, a new
        // triangle takes the b side. Both keep t's orientation.
        private int SplitTri(int t, int a, int b, int n, int ean, int enb, out int ecn)
        {
            Index3i tv = tV[t], te = tE[t];
            int ia = IndexOf(tv, a), ib = IndexOf(tv, b), ic = 3 - ia - ib;
            int pAB = ib == (ia + 1) % 3 ? ia : ib, pBC = ic == (ib + 1) % 3 ? ib : ic, pCA = 3 - pAB - pBC;
            int t2 = tV.Count;
            ecn = AddEdge(tv[ic], n, t, t2);
            ReplaceEdgeTri(te[pBC], t, t2);
            Index3i tv2 = tv, te2 = te;
            tv2[ia] = n; te2[pAB] = enb; te2[pCA] = ecn;
            tv[ib] = n; te[pAB] = ean; te[pBC] = ecn;
            tV[t] = tv; tE[t] = te;
            tV.Add(tv2); tE.Add(te2);
            nT++;
            ReplaceEdgeTri(enb, InvalidID, t2);
            return t2;
        }

        public MeshResult FlipEdge(int eab, out EdgeFlipInfo flip)
        {
            flip = new EdgeFlipInfo();
            if (!IsEdge(eab)) return MeshResult.Failed_NotAnEdge;
            if (IsBoundaryEdge(eab)) return MeshResult.Failed_IsBoundaryEdge;
            Index2i ev = eV[eab];
            int a = ev.a, b = ev.b, t0 = eT[eab].a, t1 = eT[eab].b;
            if (!Follows(tV[t0], a, b))
            {
                a = ev.b; b = ev.a;
            }
            // now t0 = (a, b, c) and t1 = (b, a, d)
            int c = OppV(t0, ev), d = OppV(t1, ev);
            if (c == d || FindEdge(c, d) != InvalidID) return MeshResult.Failed_FlippedEdgeExists;
            int ebc = TriEdge(t0, b, c), eca = TriEdge(t0, c, a), ead = TriEdge(t1, a, d), edb = TriEdge(t1, d, b);
            tV[t0] = new Index3i(c, d, b); tE[t0] = new Index3i(eab, edb, ebc);
            tV[t1] = new Index3i(d, c, a); tE[t1] = new Index3i(eab, eca, ead);
            ReplaceEdgeTri(eca, t0, t1);
            ReplaceEdgeTri(edb, t1, t0);
            vEdges[a].Remove(eab); vEdges[b].Remove(eab);
            eV[eab] = Ord(c, d);
            vEdges[c].Add(eab); vEdges[d].Add(eab);
            flip.eID = eab; flip.v0 = a; flip.v1 = b; flip.ov0 = c; flip.ov1 = d; flip.t0 = t0; flip.t1 = t1;
            timestamp++;
            return MeshResult.Ok;
        }

        public MeshResult CollapseEdge(int vKeep, int vRemove, out EdgeCollapseInfo collapse)
        {
            collapse = new EdgeCollapseInfo();
            if (!IsVertex(vKeep) || !IsVertex(vRemove)) return MeshResult.Failed_NotAVertex;
            int k = vKeep, r = vRemove, e = FindEdge(k, r);
            if (e == InvalidID) return MeshResult.Failed_NotAnEdge;
            int t0 = eT[e].a, t1 = eT[e].b;
            bool bdry = t1 == InvalidID;
            int c = OppV(t0, eV[e]), d = bdry ? InvalidID : OppV(t1, eV[e]);
            if (c == d) return MeshResult.Failed_CollapseTriangle;
            if (!bdry && IsBoundaryVertex(k) && IsBoundaryVertex(r)) return MeshResult.Failed_InvalidNeighbourhood;
            // link condition: the one-rings may share only c and d
            foreach (int er in vEdges[r])
            {
                int w = Other(er, r);
                if (w != k && w != c && w != d && FindEdge(k, w) != InvalidID) return MeshResult.Failed_InvalidNeighbourhood;
            }
            int ekc = TriEdge(t0, k, c), erc = TriEdge(t0, r, c), ekd = InvalidID, erd = InvalidID;
            if (bdry)
            {
                if (IsBoundaryEdge(ekc) && IsBoundaryEdge(erc)) return MeshResult.Failed_CollapseTriangle;
            }
            else
            {
                ekd = TriEdge(t1, k, d);
                erd = TriEdge(t1, r, d);
                int ecd = FindEdge(c, d);
                if (ecd != InvalidID)
                {
                    Index2i o = GetEdgeOpposingV(ecd);
                    if ((o.a == k && o.b == r) || (o.a == r && o.b == k)) return MeshResult.Failed_CollapseTetrahedron;
                }
            }
            List<int> rTris = (List<int>)VtxTrianglesItr(r);
            MergeEdges(erc, ekc, t0);
            KillTri(t0);
            if (!bdry)
            {
                MergeEdges(erd, ekd, t1);
                KillTri(t1);
            }
            KillEdge(e);
            foreach (int er in vEdges[r])
            {
                eV[er] = Ord(k, Other(er, r));
                vEdges[k].Add(er);
            }
            foreach (int t in rTris)
            {
                if (t == t0 || t == t1) continue;
                Index3i tv = tV[t];
                tv[IndexOf(tv, r)] = k;
                tV[t] = tv;
            }
            KillVertex(r);
            timestamp++;
            collapse.vKept = k; collapse.vRemoved = r; collapse.bIsBoundary = bdry; collapse.eCollapsed = e;
            collapse.tRemoved0 = t0; collapse.tRemoved1 = bdry ? InvalidID : t1;
            collapse.eRemoved0 = erc; collapse.eRemoved1 = erd; collapse.eKept0 = ekc; collapse.eKept1 = ekd;
            return MeshResult.Ok;
        }

        // Removes edge eGone of dying triangle t; its other triangle moves onto eKeep.
        private void MergeEdges(int eGone, int eKeep, int t)
        {
            Index2i et = eT[eGone];
            int other = et.a == t ? et.b : et.a;
            ReplaceEdgeTri(eKeep, t, other);
            if (other != InvalidID)
            {
                Index3i te = tE[other];
                te[IndexOf(te, eGone)] = eKeep;
                tE[other] = te;
            }
            KillEdge(eGone);
        }

        public AxisAlignedBox3d CachedBounds
        {
            get
            {
                if (boundsTimestamp != timestamp)
                {
                    cachedBounds = GetBounds();
                    boundsTimestamp = timestamp;
                }
                return cachedBounds;
            }
        }

        /// <summary>
        /// On a mesh with no vertices this stub returns AxisAlignedBox3d.Empty, unlike g3, which
        /// gives a zero-size box at the origin.
        /// </summary>
        public AxisAlignedBox3d GetBounds()
        {
            AxisAlignedBox3d box = AxisAlignedBox3d.Empty;
            foreach (Vector3d v in Vertices())
            {
                box.Contain(v);
            }
            return box;
        }

        /// <summary>
        /// The argument is ignored and nothing is returned, unlike g3, which returns a CompactInfo
        /// that can hold the old-to-new index maps.
        /// </summary>
        public void CompactInPlace(bool bComputeCompactInfo = false)
        {
            int[] vMap = new int[vPos.Count], tMap = new int[tV.Count], eMap = new int[eV.Count];
            var pos = new List<Vector3d>(nV);
            var nrm = vNrm == null ? null : new List<Vector3f>(nV);
            for (int i = 0; i < vPos.Count; i++)
            {
                vMap[i] = vEdges[i] == null ? InvalidID : pos.Count;
                if (vEdges[i] == null) continue;
                pos.Add(vPos[i]);
                nrm?.Add(vNrm[i]);
            }
            Func<int, int> mv = i => i == InvalidID ? InvalidID : vMap[i];
            Func<int, int> mt = i => i == InvalidID ? InvalidID : tMap[i];
            Func<int, int> me = i => i == InvalidID ? InvalidID : eMap[i];
            var tv = new List<Index3i>(nT);
            for (int i = 0; i < tV.Count; i++)
            {
                tMap[i] = tV[i].a == InvalidID ? InvalidID : tv.Count;
                if (tV[i].a != InvalidID) tv.Add(new Index3i(mv(tV[i].a), mv(tV[i].b), mv(tV[i].c)));
            }
            var ev = new List<Index2i>(nE);
            var et = new List<Index2i>(nE);
            for (int i = 0; i < eV.Count; i++)
            {
                eMap[i] = eV[i].a == InvalidID ? InvalidID : ev.Count;
                if (eV[i].a == InvalidID) continue;
                ev.Add(new Index2i(mv(eV[i].a), mv(eV[i].b)));
                et.Add(new Index2i(mt(eT[i].a), mt(eT[i].b)));
            }
            var te = new List<Index3i>(nT);
            var ve = new List<List<int>>(nV);
            for (int i = 0; i < tV.Count; i++)
            {
                if (tV[i].a != InvalidID) te.Add(new Index3i(me(tE[i].a), me(tE[i].b), me(tE[i].c)));
            }
            for (int i = 0; i < vPos.Count; i++)
            {
                if (vEdges[i] != null) ve.Add(vEdges[i].Select(me).ToList());
            }
            vPos = pos; vNrm = nrm; vEdges = ve; tV = tv; tE = te; eV = ev; eT = et;
            timestamp++;
        }

        public bool CheckValidity(bool bAllowNonManifoldVertices = false, FailMode eFailMode = FailMode.Throw)
        {
            foreach (int t in TriangleIndices())
            {
                Index3i tv = tV[t], te = tE[t];
                if (!IsVertex(tv.a) || !IsVertex(tv.b) || !IsVertex(tv.c)) return Fail("triangle " + t + " has a missing vertex", eFailMode);
                if (tv.a == tv.b || tv.b == tv.c || tv.c == tv.a) return Fail("triangle " + t + " repeats a vertex (" + tv + ")", eFailMode);
                for (int i = 0; i < 3; i++)
                {
                    int e = te[i];
                    Index2i ord = Ord(tv[i], tv[(i + 1) % 3]);
                    if (!IsEdge(e) || eV[e].a != ord.a || eV[e].b != ord.b || (eT[e].a != t && eT[e].b != t))
                        return Fail("triangle " + t + " and its edge " + e + " are not linked consistently", eFailMode);
                }
            }
            foreach (int e in EdgeIndices())
            {
                Index2i ev = eV[e], et = eT[e];
                if (!IsVertex(ev.a) || !IsVertex(ev.b) || !vEdges[ev.a].Contains(e) || !vEdges[ev.b].Contains(e))
                    return Fail("edge " + e + " and its vertices are not linked consistently", eFailMode);
                if (vEdges[ev.a].Count(f => Other(f, ev.a) == ev.b) > 1)
                    return Fail("edge " + ev.a + "-" + ev.b + " has more than two triangles", eFailMode);
                for (int j = 0; j < 2; j++)
                {
                    if ((j == 0 || et[j] != InvalidID) && (!IsTriangle(et[j]) || IndexOf(tE[et[j]], e) < 0))
                        return Fail("edge " + e + " and its triangles are not linked consistently", eFailMode);
                }
            }
            int nv = 0, ne = 0;
            foreach (int v in VertexIndices())
            {
                nv++;
                foreach (int e in vEdges[v])
                {
                    if (!IsEdge(e) || (eV[e].a != v && eV[e].b != v)) return Fail("vertex " + v + " lists a wrong edge " + e, eFailMode);
                }
                if (!bAllowNonManifoldVertices && !IsOneFan(v)) return Fail("vertex " + v + " is non-manifold (its triangles form more than one fan)", eFailMode);
            }
            foreach (int e in EdgeIndices()) ne++;
            if (nv != nV || ne != nE || TriangleIndices().Count() != nT) return Fail("element counts are wrong", eFailMode);
            return true;
        }

        private bool IsOneFan(int v)
        {
            List<int> tris = (List<int>)VtxTrianglesItr(v);
            if (tris.Count == 0) return true;
            var reached = new HashSet<int> { tris[0] };
            var stack = new Stack<int>(reached);
            while (stack.Count > 0)
            {
                int t = stack.Pop();
                Index3i tv = tV[t], te = tE[t];
                for (int i = 0; i < 3; i++)
                {
                    if (tv[i] != v && tv[(i + 1) % 3] != v) continue;
                    Index2i et = eT[te[i]];
                    for (int j = 0; j < 2; j++)
                    {
                        if (et[j] != InvalidID && reached.Add(et[j])) stack.Push(et[j]);
                    }
                }
            }
            return reached.Count == tris.Count;
        }

        /// <summary>
        /// Every mode other than ReturnOnly throws on the first failure, DebugAssert included,
        /// unlike g3, which asserts instead of throwing in that mode.
        /// </summary>
        private static bool Fail(string msg, FailMode mode)
        {
            if (mode == FailMode.ReturnOnly) return false;
            throw new Exception("DMesh3.CheckValidity: " + msg);
        }

        private int AddEdge(int a, int b, int t0, int t1)
        {
            eV.Add(Ord(a, b));
            eT.Add(new Index2i(t0, t1));
            int e = eV.Count - 1;
            vEdges[a].Add(e);
            if (b != a) vEdges[b].Add(e);
            nE++;
            return e;
        }

        // Replaces tOld by tNew in the edge's triangles (InvalidID adds or removes); keeps a filled first.
        private void ReplaceEdgeTri(int e, int tOld, int tNew)
        {
            Index2i et = eT[e];
            if (et.a == tOld) et.a = tNew;
            else if (et.b == tOld) et.b = tNew;
            if (et.a == InvalidID)
            {
                et.a = et.b;
                et.b = InvalidID;
            }
            eT[e] = et;
        }

        private void KillEdge(int e)
        {
            Index2i ev = eV[e];
            vEdges[ev.a].Remove(e);
            if (ev.b != ev.a) vEdges[ev.b].Remove(e);
            eV[e] = DeadPair;
            eT[e] = DeadPair;
            nE--;
        }

        private void KillTri(int t)
        {
            tV[t] = DeadTri;
            nT--;
        }

        private void KillVertex(int v)
        {
            vEdges[v] = null;
            nV--;
        }

        private int Other(int e, int v) { return eV[e].a == v ? eV[e].b : eV[e].a; }

        private int OppV(int t, Index2i ev)
        {
            Index3i tv = tV[t];
            for (int i = 0; i < 3; i++)
            {
                if (tv[i] != ev.a && tv[i] != ev.b) return tv[i];
            }
            return InvalidID;
        }

        private int TriEdge(int t, int u, int w)
        {
            Index3i tv = tV[t];
            for (int i = 0; i < 3; i++)
            {
                int p = tv[i], q = tv[(i + 1) % 3];
                if ((p == u && q == w) || (p == w && q == u)) return tE[t][i];
            }
            return InvalidID;
        }

        private static bool Follows(Index3i tv, int v, int w)
        {
            return (tv.a == v && tv.b == w) || (tv.b == v && tv.c == w) || (tv.c == v && tv.a == w);
        }

        private static int IndexOf(Index3i t, int v) { return t.a == v ? 0 : (t.b == v ? 1 : (t.c == v ? 2 : -1)); }
        private static Index2i Ord(int a, int b) { return a < b ? new Index2i(a, b) : new Index2i(b, a); }
    }

    public static class DMesh3Builder
    {
        public static DMesh3 Build(IEnumerable<float> Vertices, IEnumerable<int> Triangles, IEnumerable<float> Normals = null)
        {
            float[] v = Vertices.ToArray(), n = Normals == null ? new float[0] : Normals.ToArray();
            int[] t = Triangles.ToArray();
            DMesh3 mesh = new DMesh3(n.Length > 0);
            for (int i = 0; i + 2 < v.Length; i += 3)
            {
                int id = mesh.AppendVertex(new Vector3d(v[i], v[i + 1], v[i + 2]));
                if (i + 2 < n.Length) mesh.SetVertexNormal(id, new Vector3f(n[i], n[i + 1], n[i + 2]));
            }
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                // broken triangles are kept so that CheckValidity reports them
                if (mesh.AppendTriangle(t[i], t[i + 1], t[i + 2]) < 0) mesh.AppendRaw(t[i], t[i + 1], t[i + 2]);
            }
            return mesh;
        }
    }
}
