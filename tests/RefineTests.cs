using System;
using System.Collections.Generic;
using System.Linq;
using g3;
using Grasshopper.Kernel;
using Jellyfish.Example;
using Xunit;

namespace Jellyfish.Tests
{
    public class RefineTests
    {
        // A closed sphere of radius 5: 3656 triangles, edges about 0.5 (at most 0.85, so its
        // triangles lie between radius 4.98 and 5).
        const string Sphere = "s = ImplicitSphere Center=0,0,0 Radius=5\nm = IsoSurface Function=s Resolution=20\n";
        // Its lower half, cut open by the box at z = -0.5.
        const string Open = "s = ImplicitSphere Center=0,0,0 Radius=5\nm = IsoSurfaceBoundary Function=s Box=box(-6,-6,-6,6,6,0) Resolution=24\n";

        static IEnumerable<double> Radii(Definition d, string id)
        {
            return d.First<DMesh3>(id).Vertices().Select(v => v.Length);
        }

        // On a sphere around the origin no triangle faces inward unless it folded over.
        static void NoneFolded(DMesh3 m)
        {
            Assert.All(m.TriangleIndices(), t => Assert.True(m.GetTriNormal(t).Dot(m.GetTriCentroid(t)) > 0));
        }

        [Fact]
        public void MeshReducerGoesDownToTheCountAndStaysAClosedSphereOfTheSameSize()
        {
            var d = Solve.Run(Sphere + "r = MeshReducer Mesh=m Count=500");
            var r = d.First<DMesh3>("r");
            Assert.InRange(r.TriangleCount, 490, 500);
            Assert.True(r.IsClosed());
            Assert.Equal(2, r.Euler());
            Assert.All(Radii(d, "r"), x => Assert.InRange(x, 4.9, 5.0));
            NoneFolded(r);
            Assert.Equal(3656, d.First<DMesh3>("m").TriangleCount);  // the input is left as it was
        }

        [Fact]
        public void MeshReducerVertexGoesDownToTheVertexCount()
        {
            var d = Solve.Run(Sphere + "r = MeshReducerVertex Mesh=m VertexCount=300");
            var r = d.First<DMesh3>("r");
            Assert.InRange(r.VertexCount, 290, 300);
            Assert.Equal(2, r.Euler());
        }

        [Fact]
        public void MeshReducerEdgeLeavesNoEdgeShorterThanTheLength()
        {
            var d = Solve.Run(Sphere + "r = MeshReducerEdge Mesh=m EdgeLength=1\ne = G3MeshEdgeStats Mesh=r");
            Assert.True(d.First<double>("e.min") >= 1);
            Assert.InRange(d.First<double>("e.ave"), 1, 2);
            Assert.Equal(2, d.First<DMesh3>("r").Euler());
        }

        [Fact]
        public void ReMesherReachesTheLengthAndStaysClosed()
        {
            var d = Solve.Run(Sphere + "r = ReMesher Mesh=m Length=1 Interation=20\ne = G3MeshEdgeStats Mesh=r\nf = ReMesher Mesh=m Length=0.25 Interation=1");
            Assert.InRange(d.First<double>("e.ave"), 0.75, 1.25);
            Assert.InRange(d.First<double>("e.min"), 0.5, 1);
            Assert.InRange(d.First<double>("e.max"), 1, 1.5);
            var r = d.First<DMesh3>("r");
            NoneFolded(r);
            Assert.True(r.VertexIndices().Average(v => Math.Abs(r.GetVtxEdgeCount(v) - 6)) < 0.3);  // flips even out valences
            Assert.True(r.IsClosed());
            Assert.Equal(2, r.Euler());
            Assert.All(Radii(d, "r"), x => Assert.InRange(x, 4.5, 5.0));
            var f = d.First<DMesh3>("f");
            Assert.True(f.TriangleCount > 3 * 3656, f.TriangleCount.ToString());
            Assert.Equal(2, f.Euler());
        }

        // Fixed (the default) keeps every boundary vertex of an open mesh where it was; without it
        // short boundary edges collapse too.
        [Fact]
        public void FixedBoundaryKeepsEveryBoundaryVertexOfAnOpenMesh()
        {
            var d = Solve.Run(Open + @"
r = MeshReducer Mesh=m Count=300
rf = MeshReducer Mesh=m Count=300 FixedBoundary=false
q = ReMesher Mesh=m Length=1 Interation=5
qf = ReMesher Mesh=m Length=1 Interation=5 Fixed=false");
            var m = d.First<DMesh3>("m");
            var boundary = m.VertexIndices().Where(m.IsBoundaryVertex).Select(m.GetVertex).ToList();
            Assert.True(boundary.Count > 50);
            Func<string, int> kept = id => boundary.Count(b => d.First<DMesh3>(id).Vertices().Any(v => v.Distance(b) < 1e-9));
            Assert.Equal(boundary.Count, kept("r"));
            Assert.Equal(boundary.Count, kept("q"));
            Assert.True(kept("rf") < boundary.Count / 2);
            Assert.True(kept("qf") < boundary.Count / 2);
            Assert.Equal(300, d.First<DMesh3>("r").TriangleCount);
        }

        // Project puts moved vertices back on the input sphere mesh (between radius 4.98 and 5),
        // after the reduction or remeshing and, with Inline, after each change; without it the
        // collapsed and smoothed vertices sink below it.
        [Fact]
        public void ProjectKeepsVerticesOnTheInputSurface()
        {
            var d = Solve.Run(Sphere + @"
r = MeshReducer Mesh=m Count=100
rp = MeshReducer Mesh=m Count=100 Project=true
ri = MeshReducer Mesh=m Count=100 Project=true Inline=true
q = ReMesher Mesh=m Length=2 Interation=5
qp = ReMesher Mesh=m Length=2 Interation=5 Project=true
qi = ReMesher Mesh=m Length=2 Interation=5 Project=true Inline=true");
            foreach (var id in new[] { "rp", "ri", "qp", "qi" })
                Assert.All(Radii(d, id), x => Assert.InRange(x, 4.98, 5.0));
            Assert.True(Radii(d, "r").Min() < 4.9);
            Assert.True(Radii(d, "q").Min() < 4.9);
        }

        // Three triangles on one edge: each component reports the broken mesh and gives nothing.
        [Fact]
        public void NonManifoldMeshGivesAnErrorAndNoOutput()
        {
            foreach (var c in new[] { "MeshReducer", "MeshReducerVertex", "MeshReducerEdge EdgeLength=1", "ReMesher" })
            {
                var d = Solve.Run("x = " + c + " Mesh=mesh(0,0,0,1,0,0,0,1,0,0,-1,0,0,0,1;0,1,2,1,0,3,0,1,4)");
                Assert.Empty(d.Values("x"));
                Assert.Contains("more than two triangles", Assert.Single(d.Components["x"].RuntimeMessages(GH_RuntimeMessageLevel.Error)));
            }
        }
    }
}
