/*
 * Exercises the plugin host and component plumbing. The tests load and list the plugin and check
 * its parameter types, hidden objects and icons. They also check the bounding-box helper
 * components, a missing input, and how item inputs of unequal length are matched.
 */
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Jellyfish.Example;
using Rhino.Geometry;
using Xunit;

namespace Jellyfish.Tests
{
    public class HostTests
    {
        [Fact]
        public void LoadingListsThePluginItsIconAndEveryComponentAndParameter()
        {
            // The written listing must include the plugin description, an author line and the
            // 24x24 category icon.
            var plugin = Plugin.Load();
            var listing = new StringWriter();
            plugin.List(listing);
            Assert.Contains("Jellyfish: Grasshopper plugin for implicit modeling", listing.ToString());
            Assert.Contains("Author: Jordan Sample", listing.ToString());
            Assert.Contains("Category icon Jellyfish: 24x24", listing.ToString());
            // Exactly two parameter types are registered, the two mesh conversion components are
            // the only hidden objects, every visible object has a 24-pixel icon and there are 60
            // objects in all.
            Assert.Equal(new[] { "DMesh3Param", "ImplicitFunction3dParam" }, plugin.Objects.OfType<IGH_Param>().Select(p => p.Name));
            Assert.Equal(new[] { "G3MeshToRhinoMesh", "RhinoMeshToG3Mesh" }, plugin.Objects.Where(o => o.Exposure == GH_Exposure.hidden).Select(o => o.Name));
            Assert.All(plugin.Objects.Where(o => o.Exposure != GH_Exposure.hidden), o => Assert.Equal(24, o.Icon_24x24.Width));
            Assert.Equal(60, plugin.Objects.Count);
        }

        [Fact]
        public void FunctionBoundsAdjustedBoundsAndBoxDimensions()
        {
            var d = Solve.Run(@"
s = ImplicitSphere Center=1,2,3 Radius=5
b = GetFunctionBound Function=s
a = GetAdjustedFunctionBound Function=s Resolution=20
e = GetAdjustedFunctionBound Function=s Resolution=20 ExpandBox=2
x = GetBoxDimensions Box=box(0,0,0,4,2,1)
f = ImplicitBox Box=box(0,0,0,10,5.3,5.3)
c = GetAdjustedFunctionBound Function=f Resolution=20");
            // A radius-5 sphere at 1,2,3 gives the box from -4,-3,-2 to 6,7,8.
            var box = d.First<Box>("b").BoundingBox;
            Assert.Equal(new Point3d(-4, -3, -2), box.Min);
            Assert.Equal(new Point3d(6, 7, 8), box.Max);
            // A side of 10 split into 20 cells gives a cell size of 0.5.
            Assert.Equal(0.5, d.First<double>("a.CellSize"));
            Assert.Equal(new object[] { 20, 20, 20 }, new[] { "a.XCount", "a.YCount", "a.ZCount" }.Select(o => d.Values(o)[0]));
            // ExpandBox=2 adds 2 cells on each side of each axis, giving 24 cells and growing the
            // box by 2 × 0.5 = 1.
            Assert.Equal(new object[] { 24, 24, 24 }, new[] { "e.XCount", "e.YCount", "e.ZCount" }.Select(o => d.Values(o)[0]));
            var grown = d.First<Box>("e").BoundingBox;
            Assert.Equal(new Point3d(-5, -4, -3), grown.Min);
            Assert.Equal(new Point3d(7, 8, 9), grown.Max);
            // sides of 5.3 need 11 cells of 0.5 to be covered
            Assert.Equal(new object[] { 20, 11, 11 }, new[] { "c.XCount", "c.YCount", "c.ZCount" }.Select(o => d.Values(o)[0]));
            // The cell size comes from the longest side (10 / 20 = 0.5), so the 5.3 sides round up
            // to 11 × 0.5 = 5.5.
            Assert.InRange(d.First<Box>("c").BoundingBox.Max.Y, 5.3, 5.51);
            // The dimensions are the box's side lengths and Center is its midpoint.
            Assert.Equal(new object[] { 4.0, 2.0, 1.0, new Point3d(2, 1, 0.5) }, d.Values("x.XDimension").Concat(d.Values("x.YDimension")).Concat(d.Values("x.ZDimension")).Concat(d.Values("x.Center")));
        }

        [Fact]
        public void MissingInputGivesNoOutputAndAWarningNamingIt()
        {
            var d = Solve.Run("s = ImplicitSphere Center=0,0,0");
            // Without a Radius, the component outputs nothing and reports a warning that names the
            // input.
            Assert.Empty(d.Values("s"));
            Assert.Equal(new[] { "Input parameter Radius failed to collect data" }, d.Components["s"].RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void ItemInputsIterateAndShorterOnesRepeatTheirLastItem()
        {
            var d = Solve.Run(@"
s = ImplicitSphere Center=0,0,0 Radius=1 Radius=2 Radius=3
b = GetFunctionBound Function=s");
            // Three radii against one centre produce three spheres, with the single centre reused
            // for each, so the bounds reach x = 1, 2 and 3.
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, d.Values("b").Select(b => ((Box)b).BoundingBox.Max.X));
        }
    }
}
