using System;
using System.Diagnostics;
using System.Linq;
using g3;
using Xunit;

namespace Jellyfish.Tests
{
    public class MeshFieldTests
    {
        private const string Sphere = "s = ImplicitSphere Center=0,0,0 Radius=5\nm = IsoSurface Function=s Resolution=16\n";

        // every vertex within tolerance of the sphere of radius 5
        private static void NearSphere(DMesh3 mesh, double tolerance)
        {
            Assert.True(mesh.IsClosed());
            Assert.Equal(2, mesh.Euler());
            Assert.All(mesh.Vertices(), v => Assert.InRange(v.Length, 5 - tolerance, 5 + tolerance));
        }

        [Fact]
        public void MeshGridRemeshesCloseToTheInputAndFullGridIsTheTrueDistance()
        {
            var d = Solve.Run(Sphere + @"
g = ImplicitMeshGrid Mesh=m.Mesh cellSize=16
r = IsoSurface Function=g Resolution=16
f = ImplicitMeshGrid Mesh=m.Mesh cellSize=16 FullGrid=true");
            NearSphere(d.First<DMesh3>("r"), 0.1);
            var g = d.First<BoundedImplicitFunction3d>("g");
            var f = d.First<BoundedImplicitFunction3d>("f");
            // 3 inside: far from the narrow band, exact in the full grid
            Assert.InRange(g.At(2, 0, 0), -1e6, -6);
            Assert.Equal(-3, f.At(2, 0, 0), 0.1);
            Assert.Equal(Math.Sqrt(48) - 5, f.At(-4, -4, -4), 0.1);
            // beyond the narrow grid, inside the full one
            Assert.True(g.At(8, 0, 0) > 1e6);
            Assert.Equal(3, f.At(8, 0, 0), 0.1);
        }

        [Fact]
        public void QuickImplicitMeshRemeshesASphereAndACubeClosely()
        {
            var d = Solve.Run(Sphere + @"
q = QuickImplicitMesh Mesh=m.Mesh cellSize=16
c = QuickImplicitMesh Mesh=mesh(0,0,0,2,0,0,2,2,0,0,2,0,0,0,2,2,0,2,2,2,2,0,2,2;0,2,1,0,3,2,4,5,6,4,6,7,0,1,5,0,5,4,1,2,6,1,6,5,2,3,7,2,7,6,3,0,4,3,4,7) cellSize=8");
            NearSphere(d.First<DMesh3>("q"), 0.1);
            Assert.Equal(d.First<DMesh3>("m").CachedBounds.MaxDim / 16, d.First<double>("q.CellSize"), 9);
            var cube = d.First<DMesh3>("c");
            Assert.True(cube.IsClosed());
            Assert.Equal(0.25, d.First<double>("c.CellSize"));
            // distance of each vertex to the nearest face plane of the box 0..2
            Assert.All(cube.Vertices(), v => Assert.InRange(new[] { v.x, v.y, v.z, 2 - v.x, 2 - v.y, 2 - v.z }.Min(), -0.01, 0.05));
        }

        [Fact]
        public void DefaultCellCountsFinishInSeconds()
        {
            var d = Solve.Run("s = ImplicitSphere Center=0,0,0 Radius=5\nm = IsoSurface Function=s Resolution=24");
            Assert.InRange(d.First<DMesh3>("m").TriangleCount, 2000, 8000);
            foreach (var line in new[] { "g = ImplicitMeshGrid Mesh=m.Mesh", "q = QuickImplicitMesh Mesh=m.Mesh" })
            {
                var time = Stopwatch.StartNew();
                d.Run(line);
                Assert.InRange(time.Elapsed.TotalSeconds, 0, 30);
            }
            Assert.True(d.First<DMesh3>("q").IsClosed());
        }
    }
}
