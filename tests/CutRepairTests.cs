/*
 * Checks plane cuts, mesh-by-mesh cuts and automatic mesh repair. Each test runs a small text
 * definition through Solve.Run and reads the resulting DMesh3 and curve outputs back by component
 * id. The Sphere and Onion snippets are prefixes that the definitions extend with further lines.
 * Sphere gives a closed radius-5 sphere; Onion gives two nested closed shells, which the asserts
 * expect near radii 4 and 6. Topology is judged by the Euler characteristic: 2 for one closed
 * shell, 1 for one open disc and 4 for two closed shells.
 */
using System;
using System.Linq;
using g3;
using Rhino.Geometry;
using Xunit;

namespace Jellyfish.Tests
{
    public class CutRepairTests
    {
        private const string Sphere = @"
s = ImplicitSphere Center=0,0,0 Radius=5
m = IsoSurface Function=s Resolution=15
";
        /// <summary>
        /// Wrapping the radius-5 sphere in an onion of thickness 1 puts surfaces on both sides of
        /// radius 5, so the mesh has two separate closed shells; later asserts rely on the outer
        /// one reaching about 6.
        /// </summary>
        private const string Onion = @"
s = ImplicitSphere Center=0,0,0 Radius=5
o = ImplicitOnion Function=s Thickness=1
m = IsoSurface Function=o Resolution=15
";
        // a box mesh covering x, y from -10 to 10 and z from 0 to 10, facing outward
        private const string Box = "b = RhinoMeshToG3Mesh Mesh=mesh(-10,-10,0,10,-10,0,10,10,0,-10,10,0,-10,-10,10,10,-10,10,10,10,10,-10,10,10;"
            + "0,2,1,0,3,2,4,5,6,4,6,7,0,1,5,0,5,4,1,2,6,1,6,5,2,3,7,2,7,6,3,0,4,3,4,7)\n";

        /// <summary>
        /// Casts an output value to a Rhino Curve and fails the test unless it can be read as a
        /// polyline, so callers can check its vertices directly.
        /// </summary>
        private static Polyline Points(object curve)
        {
            Polyline polyline;
            Assert.True(((Curve)curve).TryGetPolyline(out polyline));
            return polyline;
        }

        /// <summary>
        /// The rim of an open half sphere is its set of boundary vertices. More than 20 of them
        /// rules out a few stray boundary vertices, every one must sit on z = 0 to 9 places, and
        /// the 4.85 to 5.01 radius range allows for the faceting of a resolution-15 isosurface
        /// lying slightly inside the true sphere.
        /// </summary>
        private static void AssertRimOnXY(DMesh3 mesh)
        {
            var rim = mesh.VertexIndices().Where(mesh.IsBoundaryVertex).Select(mesh.GetVertex).ToList();
            Assert.True(rim.Count > 20);
            Assert.All(rim, p => Assert.Equal(0, p.z, 9));
            Assert.All(rim, p => Assert.InRange(p.Length, 4.85, 5.01));
        }

        [Fact]
        public void PlaneCutKeepsTheLowerHalfFillsOnRequestAndGivesOneClosedEdgeCurve()
        {
            // The plane arguments are an origin followed by X and Y axes, so the first two cuts
            // use the XY plane with normal +Z. The third plane is at z = 9, entirely above the
            // radius-5 sphere.
            var d = Solve.Run(Sphere + @"
c = MeshPlaneCut Mesh=m Plane=plane(0,0,0,1,0,0,0,1,0)
o = MeshPlaneCut Mesh=m Plane=plane(0,0,0,1,0,0,0,1,0) FillHole=false ShowEdge=false
x = MeshPlaneCut Mesh=m Plane=plane(0,0,9,1,0,0,0,1,0)");
            var c = d.First<DMesh3>("c");
            // The lower half is kept: the bottom stays near -5 and the top is exactly the cut
            // plane.
            Assert.InRange(c.GetBounds().Min.z, -5.0, -4.9);
            Assert.Equal(0, c.GetBounds().Max.z, 9);
            Assert.True(c.IsClosed());
            // With the hole filled, the cut half is one closed shell.
            Assert.Equal(2, c.Euler());
            // the cap faces out of the kept half, along the plane normal
            Assert.All(c.TriangleIndices().Where(t => c.GetTriCentroid(t).z > -1e-9), t => Assert.True(c.GetTriNormal(t).z > 0.999));
            // The single edge curve is a closed loop lying on the cut plane at roughly the sphere
            // radius.
            var edge = Points(Assert.Single(d.Values("c.Curve")));
            Assert.True(edge.IsClosed);
            Assert.All(edge, p => Assert.Equal(0, p.Z, 9));
            Assert.All(edge, p => Assert.InRange(p.DistanceTo(Point3d.Origin), 4.85, 5.01));

            // With filling and edge output turned off, the result is an open disc (Euler 1) and no
            // curve is produced.
            var o = d.First<DMesh3>("o");
            Assert.False(o.IsClosed());
            Assert.Equal(1, o.Euler());
            AssertRimOnXY(o);
            Assert.Empty(d.Values("o.Curve"));

            // When the plane misses the mesh, the output has the same vertex and triangle counts
            // as the input and no edge curve.
            var m = d.First<DMesh3>("m");
            var x = d.First<DMesh3>("x");
            Assert.Equal(new[] { m.VertexCount, m.TriangleCount }, new[] { x.VertexCount, x.TriangleCount });
            Assert.True(x.IsClosed());
            Assert.Empty(d.Values("x.Curve"));
        }

        [Fact]
        public void PlaneCutKeepsTheSideAwayFromTheNormalAndCapsEveryLoop()
        {
            // x and y swapped: the normal is -Z, so the part above z = 0.3 stays; both shells are cut
            var d = Solve.Run(Onion + "c = MeshPlaneCut Mesh=m Plane=plane(0,0,0.3,0,1,0,1,0,0)");
            // The bottom is exactly the cut height 0.3 and the top is the outer shell near 6.
            var c = d.First<DMesh3>("c");
            Assert.Equal(0.3, c.GetBounds().Min.z, 9);
            Assert.InRange(c.GetBounds().Max.z, 5.9, 6.0);
            Assert.True(c.IsClosed());
            // Both the inner and outer shells are cut and each loop gets its own cap, giving two
            // closed shells and Euler 4.
            Assert.Equal(4, c.Euler());
            // Each loop's largest distance from the z axis is sorted to tell inner from outer. At
            // z = 0.3 the expected values are sqrt(16 - 0.09) ≈ 3.99 and sqrt(36 - 0.09) ≈ 5.99.
            var radii = d.Values("c.Curve").Select(e => Points(e).Max(p => Math.Sqrt(p.X * p.X + p.Y * p.Y))).OrderBy(r => r).ToList();
            Assert.Equal(2, radii.Count);
            Assert.InRange(radii[0], 3.8, 4.0);
            Assert.InRange(radii[1], 5.8, 6.0);
        }

        [Fact]
        public void MeshCutByABoxRemovesTheHalfInsideOrOutsideIt()
        {
            // The box spans x and y from -10 to 10 and z from 0 to 10, so it encloses the upper
            // half of the sphere. lo uses the default removal of the inside and keeps the lower
            // half; up uses RemoveInside=false and keeps the upper half.
            var d = Solve.Run(Sphere + Box + @"
lo = MeshMeshCut TargetMesh=m CutMesh=b
up = MeshMeshCut TargetMesh=m CutMesh=b RemoveInside=false");
            var lo = d.First<DMesh3>("lo");
            var up = d.First<DMesh3>("up");
            Assert.InRange(lo.GetBounds().Min.z, -5.0, -4.9);
            Assert.Equal(0, lo.GetBounds().Max.z, 9);
            Assert.Equal(0, up.GetBounds().Min.z, 9);
            Assert.InRange(up.GetBounds().Max.z, 4.9, 5.0);
            // Mesh-by-mesh cuts leave the hole open, so each half is a disc with its rim on z = 0.
            Assert.Equal(1, lo.Euler());
            Assert.Equal(1, up.Euler());
            AssertRimOnXY(lo);
            AssertRimOnXY(up);
        }

        [Fact]
        public void RepairDropsASliverTriangleAndKeepsACleanMesh()
        {
            // In r, the second triangle uses vertex 3 at y = -1e-10, which makes it a
            // near-zero-area sliver. Repair drops that triangle and vertex 3. In t, a closed
            // tetrahedron, nothing is removed.
            var d = Solve.Run(@"
r = G3MeshAutoRepair Mesh=mesh(0,0,0,1,0,0,0,1,0,0,-1e-10,0;0,1,2,1,0,3)
t = G3MeshAutoRepair Mesh=mesh(0,0,0,1,0,0,0,1,0,0,0,1;0,2,1,0,1,3,1,2,3,0,3,2)");
            var r = d.First<DMesh3>("r");
            Assert.Equal(new[] { 3, 1 }, new[] { r.VertexCount, r.TriangleCount });
            // The surviving triangle keeps its indices 0, 1, 2, so removal does not renumber the
            // remaining vertices.
            Assert.Equal(new[] { new Index3i(0, 1, 2) }, r.Triangles());
            var t = d.First<DMesh3>("t");
            Assert.Equal(new[] { 4, 4 }, new[] { t.VertexCount, t.TriangleCount });
            Assert.True(t.IsClosed());
        }

        [Fact]
        public void RepairRemovesDuplicateAndFlatTrianglesAndUnusedVerticesAndHonoursTheTolerance()
        {
            // r holds triangle 0,1,2, its reversed duplicate 0,2,1, a flat triangle 3,4,5 along
            // the x axis and an unreferenced vertex 6. k repeats the sliver case with
            // EdgeToTol=1e-12, below the 1e-10 offset.
            var d = Solve.Run(@"
r = G3MeshAutoRepair Mesh=mesh(0,0,0,1,0,0,0,1,0,2,0,0,3,0,0,4,0,0,9,9,9;0,1,2,0,2,1,3,4,5)
k = G3MeshAutoRepair Mesh=mesh(0,0,0,1,0,0,0,1,0,0,-1e-10,0;0,1,2,1,0,3) EdgeToTol=1e-12");
            var r = d.First<DMesh3>("r");
            Assert.Equal(new[] { 3, 1 }, new[] { r.VertexCount, r.TriangleCount });
            // A max x of 1 shows that vertices 3 to 6, at x ≥ 2, are gone along with the duplicate
            // and flat triangles.
            Assert.Equal(1, r.GetBounds().Max.x, 9);
            var k = d.First<DMesh3>("k");
            // Under the smaller tolerance the sliver survives, so both triangles and all 4
            // vertices remain.
            Assert.Equal(new[] { 4, 2 }, new[] { k.VertexCount, k.TriangleCount });
        }

        [Fact]
        public void RepairRemovesTheInnerShellOfAnOnionUnlessTheModeIsNone()
        {
            // The four RemoveMode values make the component run once per item, so r holds four
            // meshes in the order 0, 1, 2, 7.
            var d = Solve.Run(Onion + @"
r = G3MeshAutoRepair Mesh=m RemoveMode=0 RemoveMode=1 RemoveMode=2 RemoveMode=7");
            var m = d.First<DMesh3>("m");
            var r = d.Values("r").Cast<DMesh3>().ToList();
            Assert.Equal(4, m.Euler());
            // Mode 0 keeps both shells untouched: the same triangle count and Euler 4.
            Assert.Equal(m.TriangleCount, r[0].TriangleCount);
            Assert.Equal(4, r[0].Euler());
            // The other modes leave one closed shell, and every vertex lies beyond 5.5, so only
            // the outer shell near radius 6 is kept.
            Assert.All(r.Skip(1), o =>
            {
                Assert.Equal(2, o.Euler());
                Assert.True(o.IsClosed());
                Assert.InRange(o.GetBounds().Max.x, 5.9, 6.0);
                Assert.True(o.Vertices().All(p => p.Length > 5.5));
            });
        }
    }
}
