using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using g3;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;

namespace Jellyfish.Tests
{
    // Preview and bake switch host-wide state (CentralSettings, the active document): run alone.
    [CollectionDefinition("MeshingTests", DisableParallelization = true)]
    [Collection("MeshingTests")]
    public class MeshingTests
    {
        private const string Sphere = "s = ImplicitSphere Center=0,0,0 Radius=5\n";
        private const string Tetra = "mesh(0,0,0,1,0,0,0,1,0,0,0,1;0,2,1,0,1,3,0,3,2,1,2,3)";

        // Faces, edges and vertices of a stats component, whatever number type they arrive as.
        internal static IEnumerable<double> Counts(Example.Definition d, string id)
        {
            return new[] { ".F", ".E", ".V" }.Select(o => Convert.ToDouble(d.Values(id + o).Single()));
        }

        [Fact]
        public void IsoSurfaceMeshesASphereClosedOnItsRadiusAndIsoValueGrowsIt()
        {
            var d = Solve.Run(Sphere + @"
m = IsoSurface Function=s Resolution=20
g = IsoSurface Function=s Resolution=20 IsoValue=1");
            Assert.Equal(0.5, d.First<double>("m.CellSize"));
            foreach (var (id, r) in new[] { ("m", 5.0), ("g", 6.0) })
            {
                var mesh = d.First<DMesh3>(id);
                Assert.True(mesh.IsClosed());
                Assert.Equal(3 * mesh.TriangleCount, 2 * mesh.EdgeCount);
                Assert.Equal(2, mesh.Euler());
                Assert.All(mesh.Vertices(), v => Assert.InRange(v.Length, r - 0.25, r + 0.25));
                // triangles face outward: the signed volume is the sphere's, a little less
                double volume = mesh.TriangleIndices().Select(mesh.GetTriangle).Sum(t => mesh.GetVertex(t.a).Dot(mesh.GetVertex(t.b).Cross(mesh.GetVertex(t.c)))) / 6;
                double ball = 4 * Math.PI * r * r * r / 3;
                Assert.InRange(volume, 0.95 * ball, ball);
            }
        }

        [Fact]
        public void SequentialMarchingCubesGivesTheSameMesh()
        {
            var d = Solve.Run(Sphere + @"
p = IsoSurface Function=s Resolution=10
q = IsoSurface Function=s Resolution=10 Parallel=false");
            DMesh3 p = d.First<DMesh3>("p"), q = d.First<DMesh3>("q");
            Assert.Equal(p.TriangleCount, q.TriangleCount);
            Assert.Equal(p.Vertices(), q.Vertices());
        }

        [Fact]
        public void IsoSurfaceBoundaryMeshesOnlyInsideItsBox()
        {
            var d = Solve.Run(Sphere + @"
c = IsoSurfaceBoundary Function=s Box=box(-6,-6,-6,6,6,2) Resolution=12
a = IsoSurfaceBoundary Function=s Box=box(-6,-6,-6,6,6,6) Resolution=12");
            var cut = d.First<DMesh3>("c");
            Assert.False(cut.IsClosed());
            Assert.InRange(cut.GetBounds().Max.z, 0, 2);
            Assert.InRange(cut.GetBounds().Min.z, -5.1, -4.5);
            Assert.True(d.First<DMesh3>("a").IsClosed());
            Assert.Equal(2, d.First<DMesh3>("a").Euler());
        }

        [Fact]
        public void MeshStatsCountTheMeshAndEdgeStatsMeasureItsEdges()
        {
            var d = Solve.Run(Sphere + @"
m = IsoSurface Function=s Resolution=8
st = G3MeshStats Mesh=m
es = G3MeshEdgeStats Mesh=" + Tetra);
            var mesh = d.First<DMesh3>("m");
            Assert.Equal(new double[] { mesh.TriangleCount, mesh.EdgeCount, mesh.VertexCount }, Counts(d, "st"));
            Assert.Equal(1, d.First<double>("es.min"), 6);
            Assert.Equal(Math.Sqrt(2), d.First<double>("es.max"), 6);
            Assert.Equal((1 + Math.Sqrt(2)) / 2, d.First<double>("es.ave"), 6);
        }

        [Fact]
        public void ConvertersAndCastsKeepTheCounts()
        {
            var d = Solve.Run(Sphere + @"
m = IsoSurface Function=s Resolution=8
r = G3MeshToRhinoMesh Mesh=m
g = RhinoMeshToG3Mesh Mesh=r
a = G3MeshStats Mesh=g
b = MeshStats Mesh=m
t = G3MeshStats Mesh=" + Tetra);
            var mesh = d.First<DMesh3>("m");
            var counts = new double[] { mesh.TriangleCount, mesh.EdgeCount, mesh.VertexCount };
            Assert.Equal(mesh.VertexCount, d.First<Mesh>("r").Vertices.Count);
            Assert.Equal(mesh.TriangleCount, d.First<Mesh>("r").Faces.Count);
            Assert.Equal(counts, Counts(d, "a"));
            Assert.Equal(counts, Counts(d, "b"));
            Assert.Equal(new double[] { 4, 6, 4 }, Counts(d, "t"));
        }

        [Fact]
        public void AMeshInputRejectsOtherItems()
        {
            var d = Solve.Run("st = G3MeshStats Mesh=1,2,3");
            Assert.Empty(d.Values("st"));
            Assert.Equal(new[] { "Input parameter Mesh failed to collect data" }, d.Components["st"].RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        private static IGH_Param TwoSpheres()
        {
            var d = Solve.Run("s = ImplicitSphere Center=0,0,0 Radius=1 Radius=2\nm = IsoSurface Function=s Resolution=6");
            return d.Components["m"].Params.Output[0];
        }

        [Fact]
        public void PreviewDrawsEachMeshShadedAndAsWiresWhileMeshEdgesAreOn()
        {
            var param = (IGH_PreviewObject)TwoSpheres();
            var drawn = new List<int>();
            bool edges = CentralSettings.PreviewMeshEdges;
            try
            {
                foreach (bool on in new[] { true, false })
                {
                    CentralSettings.PreviewMeshEdges = on;
                    var pipeline = new DisplayPipeline();
                    var args = new GH_PreviewArgs(pipeline, new DisplayMaterial(), Color.Black);
                    param.DrawViewportMeshes(args);
                    param.DrawViewportWires(args);
                    drawn.AddRange(new[] { pipeline.ShadedMeshes.Count, pipeline.WireMeshes.Count });
                }
            }
            finally
            {
                CentralSettings.PreviewMeshEdges = edges;
            }
            Assert.Equal(new[] { 2, 2, 2, 0 }, drawn);
            var box = param.ClippingBox;
            Assert.InRange(box.Min.X, -2.01, -1.9);
            Assert.InRange(box.Max.Z, 1.9, 2.01);
        }

        [Fact]
        public void BakeAddsOneObjectPerItemToTheGivenDocumentWithTheGivenAttributes()
        {
            var param = (IGH_BakeAwareObject)TwoSpheres();
            var doc = new RhinoDoc();
            int active = RhinoDoc.ActiveDoc.Objects.Count;
            doc.Layers.CurrentLayerIndex = 3;
            var ids = new List<Guid>();
            param.BakeGeometry(doc, new ObjectAttributes { LayerIndex = 1 }, ids);
            Assert.Equal(2, doc.Objects.Count);
            Assert.Equal(active, RhinoDoc.ActiveDoc.Objects.Count);
            Assert.Equal(2, ids.Distinct().Count());
            Assert.All(ids, id => Assert.Equal(1, doc.Objects.FindId(id).Attributes.LayerIndex));
            Assert.Equal(new[] { 1.0, 2.0 }, ids.Select(id => Math.Round(doc.Objects.FindId(id).Geometry.GetBoundingBox(true).Max.X)));
        }
    }
}
