/*
 * Tests implicit functions built from Rhino curves, surfaces, meshes and breps by sampling At and
 * reading Bounds. The shell variants give unsigned distance to the geometry minus a radius. The
 * sided variants give signed distance, negative inside or behind the normal, minus an offset. The
 * tests also check the messages for a zero radius or an open mesh in mode 0. Brep functions are
 * built directly rather than through Solve.Run.
 */
using System;
using System.Linq;
using g3;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;
using Xunit;

namespace Jellyfish.Tests
{
    public class GeometryFunctionTests
    {
        /// <summary>
        /// A closed tetrahedron with legs of length 4 along the axes, wound so that inside tests
        /// work.
        /// </summary>
        private const string Tetra = "mesh(0,0,0,4,0,0,0,4,0,0,0,4;0,2,1,0,1,3,0,3,2,1,2,3)";

        [Fact]
        public void CurveIsATubeOfItsRadiusAndMeshesClosed()
        {
            var d = Solve.Run(@"
c = ImplicitCurve Curve=polyline(0,0,0,10,0,0) Radius=1
m = IsoSurface Function=c Resolution=24");
            var f = d.First<BoundedImplicitFunction3d>("c");
            // The value is distance to the segment from 0 to 10 on the x axis, minus 1. (5,0,3) is
            // 3 away, giving 2. A point on the axis gives -1. (-3,0,0) is 3 past the start, giving
            // 2. (13,0,4) is sqrt(9 + 16) = 5 from the end, giving 4.
            Assert.Equal(new[] { 2.0, -1, 2, 4 }, new[] { f.At(5, 0, 3), f.At(5, 0, 0), f.At(-3, 0, 0), f.At(13, 0, 4) }.Select(v => Math.Round(v, 9)));
            // Bounds are the segment's box grown by the radius on every side.
            Assert.Equal(new Vector3d(-1, -1, -1), f.Bounds().Min);
            Assert.Equal(new Vector3d(11, 1, 1), f.Bounds().Max);
            var mesh = d.First<DMesh3>("m");
            Assert.True(mesh.IsClosed());
            Assert.Equal(2, mesh.Euler());
            Assert.InRange(mesh.CachedBounds.Max.y, 0.9, 1.0);
        }

        [Fact]
        public void VariableCurvesAreThickerWhereTheRadiusIsLarger()
        {
            var d = Solve.Run(@"
a = ImplicitCurveVar2Pts Curve=polyline(0,0,0,10,0,0) Radius0=1 Radius1=3
b = ImplicitCurveVar3Pts Curve=polyline(0,0,0,10,0,0) Radius0=1 Radius1=3 Radius2=1 Location=0.25");
            // a's radius runs linearly from 1 to 3. At distance 3 from the axis this gives 3 - 1 =
            // 2 at x = 0, 3 - 2 = 1 at x = 5 and 0 at x = 10.
            var a = d.First<BoundedImplicitFunction3d>("a");
            var b = d.First<BoundedImplicitFunction3d>("b");
            // 3 from the axis: the radius there decides the value
            Assert.Equal(new[] { 2.0, 1, 0 }, new[] { a.At(0, 3, 0), a.At(5, 3, 0), a.At(10, 3, 0) }.Select(v => Math.Round(v, 9)));
            // b's radius goes 1, then 3 at Location 0.25 (x = 2.5), then back to 1 at x = 10. At x
            // = 6.25, halfway along the second span, the radius is 2 and the value is 1.
            Assert.Equal(new[] { 2.0, 0, 1, 2 }, new[] { b.At(0, 0, 3), b.At(2.5, 0, 3), b.At(6.25, 0, 3), b.At(10, 0, 3) }.Select(v => Math.Round(v, 9)));
            // Bounds grow by the largest radius, 3, on every side.
            Assert.Equal(new Vector3d(13, 3, 3), a.Bounds().Max);
            Assert.Equal(new Vector3d(-3, -3, -3), b.Bounds().Min);
        }

        [Fact]
        public void SurfaceIsAnUnsignedSlabAndAZeroRadiusIsAnError()
        {
            var d = Solve.Run(@"
s = ImplicitSurface Surface=srf(0,0,10,10,0) Radius=1
z = ImplicitSurface Surface=srf(0,0,10,10,0) Radius=0");
            var s = d.First<BoundedImplicitFunction3d>("s");
            // A flat patch on z = 0 from 0 to 10 in x and y. Points 3 above and 3 below both give
            // 2 because the distance is unsigned. A point on the patch gives -1. (12,5,0), 2 past
            // the edge, gives 1.
            Assert.Equal(new[] { 2.0, 2, -1, 1 }, new[] { s.At(5, 5, 3), s.At(5, 5, -3), s.At(5, 5, 0), s.At(12, 5, 0) });
            Assert.Equal(new Vector3d(11, 11, 1), s.Bounds().Max);
            Assert.Empty(d.Values("z"));
            // A zero radius is an error here, and no function is output.
            Assert.Equal(new[] { "Radius must be a Non Zero Value" }, d.Components["z"].RuntimeMessages(GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void SidedSurfaceIsSignedByTheNormal()
        {
            var s = Solve.Run("s = ImplicitSurfaceSided Surface=srf(0,0,10,10,0) Radius=1").First<BoundedImplicitFunction3d>("s");
            // The distance is signed by the +Z normal, then the radius is subtracted: 3 gives 2,
            // -3 gives -4, 1 gives 0 and the surface itself gives -1.
            Assert.Equal(new[] { 2.0, -4, 0, -1 }, new[] { s.At(5, 5, 3), s.At(5, 5, -3), s.At(5, 5, 1), s.At(5, 5, 0) });
        }

        [Fact]
        public void MeshIsAShellAndAZeroRadiusIsAWarning()
        {
            var d = Solve.Run(@"
k = ImplicitMesh Mesh=mesh(0,0,0,10,0,0,0,10,0;0,1,2) Radius=1
z = ImplicitMesh Mesh=mesh(0,0,0,10,0,0,0,10,0;0,1,2) Radius=0");
            var k = d.First<BoundedImplicitFunction3d>("k");
            // Like the surface, the mesh gives a shell that is unsigned across the triangle.
            // (-3,-4,0) is 5 from the corner at the origin, giving 4.
            Assert.Equal(new[] { 2.0, 2, -1, 4 }, new[] { k.At(2, 2, 3), k.At(2, 2, -3), k.At(2, 2, 0), k.At(-3, -4, 0) });
            Assert.Equal(new Vector3d(-1, -1, -1), k.Bounds().Min);
            Assert.Empty(d.Values("z"));
            // Unlike ImplicitSurface, a zero radius here is reported as a warning, and still no
            // function is output.
            Assert.Equal(new[] { "Radius must be a Non Zero Value" }, d.Components["z"].RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void SidedMeshMode0TestsInsideAndNeedsAClosedMesh()
        {
            var d = Solve.Run($@"
t = ImplicitMeshSided Mesh={Tetra} Mode=0 Offset=0.5
m = IsoSurface Function=t Resolution=16
o = ImplicitMeshSided Mesh=mesh(0,0,0,4,0,0,0,4,0;0,1,2) Mode=0");
            // The value is signed distance, negative inside, minus the 0.5 offset. The inside
            // point is 0.5 from its nearest faces, giving -0.5 - 0.5 = -1. (-1,1,1) is 1 outside
            // the face x = 0, giving 0.5.
            var t = d.First<BoundedImplicitFunction3d>("t");
            Assert.Equal(-1, t.At(0.5, 0.5, 0.5), 6);
            Assert.Equal(0.5, t.At(-1, 1, 1), 6);
            Assert.True(d.First<DMesh3>("m").IsClosed());
            // A single open triangle in mode 0 yields no function and a closed-mesh warning.
            Assert.Empty(d.Values("o"));
            Assert.Equal(new[] { "Mesh should be closed" }, d.Components["o"].RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void SidedMeshMode1FollowsTheNormalAtTheClosestPoint()
        {
            var d = Solve.Run($@"
u = ImplicitMeshSided Mesh=mesh(0,0,0,4,0,0,4,4,0,0,4,0;0,1,2,0,2,3)
f = ImplicitMeshSided Mesh=mesh(0,0,0,4,0,0,4,4,0,0,4,0;0,2,1,0,3,2)
t = ImplicitMeshSided Mesh={Tetra}");
            // u and f are the same square with opposite winding. Where the normal points up, the
            // value at height ±1 is ±1; flipping the winding flips the sign.
            var u = d.First<BoundedImplicitFunction3d>("u");
            Assert.Equal(new[] { 1.0, -1 }, new[] { u.At(2, 2, 1), u.At(2, 2, -1) });
            Assert.Equal(-1.0, d.First<BoundedImplicitFunction3d>("f").At(2, 2, 1));
            Assert.Empty(d.Components["u"].RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            // outside, nearest to the edge between the faces y=0 and x+y+z=4
            Assert.Equal(0.938, d.First<BoundedImplicitFunction3d>("t").At(2.6, 0.4, 2.6), 3);
        }

        [Fact]
        public void BrepIsAShellAndBrepSolidIsSignedInEveryMode()
        {
            // A 2 by 2 by 2 box brep. The shell is unsigned distance to the faces minus 0.5: the
            // centre is 1 from every face, giving 0.5. Points 0.5 inside or outside a face give 0,
            // and (1,1,4) is 2 above the top, giving 1.5.
            var brep = Brep.CreateFromBox(new Box(new BoundingBox(0, 0, 0, 2, 2, 2)));
            var shell = new ImplicitBrep3d { Geo = brep, Radius = 0.5 };
            Assert.Equal(new[] { 0.5, 0, 0, 1.5 }, new[] { shell.At(1, 1, 1), shell.At(1, 1, 0.5), shell.At(1, 1, -0.5), shell.At(1, 1, 4) });
            Assert.Equal(new Vector3d(2.5, 2.5, 2.5), shell.Bounds().Max);
            foreach (int mode in new[] { 0, 1 })
            {
                // The solid is signed distance minus the 0.5 offset, and both modes must agree. A
                // face gives 2 - 0.5 = 1.5, an edge gives √2 - 0.5 ≈ 0.914 and a corner gives √3 -
                // 0.5 ≈ 1.232.
                var solid = new ImplicitBrepSolid3d { Geo = brep, Offset = 0.5, Mode = mode };
                // inside (centre, near a face), outside a face, an edge and a corner
                Assert.Equal(new[] { -1.5, -0.8, 1.5, 0.914, 1.232 }, new[] { solid.At(1, 1, 1), solid.At(1, 1, 0.3), solid.At(1, 1, 4), solid.At(3, 3, 1), solid.At(3, 3, 3) }.Select(v => Math.Round(v, 3)));
            }
        }
    }
}
