/*
 * Meshes isosurfaces written as text expressions in x, y and z over a box. The tests check the
 * mesh shape, the CellSize output, operator precedence and built-in functions. Malformed text or
 * an unknown variable must produce one error and no outputs.
 */
using System;
using System.Linq;
using g3;
using Grasshopper.Kernel;
using Xunit;

namespace Jellyfish.Tests
{
    public class ExpressionTests
    {
        [Fact]
        public void SphereTextMeshesClosedFiveFromTheOrigin()
        {
            // A box side of 12 with resolution 24 gives the cell size 0.5 asserted below. The zero
            // set of x² + y² + z² - 25 is the radius-5 sphere, which is matched to within 0.02.
            var d = Solve.Run("e = IsoSurfaceExpression Expression=\"x^2+y^2+z^2-25\" Box=box(-6,-6,-6,6,6,6) Resolution=24");
            var m = d.First<DMesh3>("e");
            Assert.True(m.IsClosed());
            Assert.Equal(2, m.Euler());
            Assert.All(m.Vertices(), v => Assert.Equal(5, v.Length, 0.02));
            Assert.Equal(0.5, d.First<double>("e.CellSize"));
        }

        [Fact]
        public void GyroidTextMeshesTheGyroidInsideTheBox()
        {
            var d = Solve.Run("g = IsoSurfaceExpression Expression=\"sin(x)*cos(y)+sin(y)*cos(z)+sin(z)*cos(x)\" Box=box(0,0,0,10,10,10) Resolution=20");
            var m = d.First<DMesh3>("g");
            Assert.True(m.TriangleCount > 1000);
            Assert.All(m.Vertices(), v =>
            {
                // Each vertex must nearly zero the gyroid expression and lie inside the 0 to 10
                // box.
                Assert.Equal(0, Math.Sin(v.x) * Math.Cos(v.y) + Math.Sin(v.y) * Math.Cos(v.z) + Math.Sin(v.z) * Math.Cos(v.x), 0.1);
                Assert.True(new[] { v.x, v.y, v.z }.All(c => c >= 0 && c <= 10));
            });
        }

        [Fact]
        public void PowersGroupRightBindTighterThanMinusAndFunctionsAndConstantsEvaluate()
        {
            // 0.5 - 2 - 1 - 4 + 4 + 1 - 2 + 1 = -2.5, so the surface is the plane x = 2.5.
            var d = Solve.Run("p = IsoSurfaceExpression Expression=\"x + 2^-1 - 2^3^2/256 - 6/3/2 + -2^2 + 4*cos(pi)^2 + ln(e) - sqrt(abs(-4)) + exp(0)\" Box=box(-6,-6,-6,6,6,6) Resolution=12");
            // The terms follow from right grouping and precedence. 2^3^2 is 2^9 = 512, so 512/256
            // = 2. -2^2 is -4 because the power is applied before the minus. 6/3/2 groups left to
            // 1. The remaining terms are cos(pi)² = 1, ln(e) = 1, sqrt(4) = 2 and exp(0) = 1.
            var m = d.First<DMesh3>("p");
            Assert.True(m.VertexCount > 100);
            Assert.All(m.Vertices(), v => Assert.Equal(2.5, v.x, 1e-9));
        }

        [Fact]
        public void MalformedTextOrAnUnboundVariableGiveAnErrorAndNoMesh()
        {
            var d = Solve.Run(@"
p = IsoSurfaceExpression Expression=""x^2+*y"" Box=box(-6,-6,-6,6,6,6) Resolution=8
w = IsoSurfaceExpression Expression=""x+w"" Box=box(-6,-6,-6,6,6,6) Resolution=8");
            // Both the syntax error and the unbound variable w must leave the mesh and CellSize
            // outputs empty and record exactly one error on the component.
            foreach (var id in new[] { "p", "w" })
            {
                Assert.Empty(d.Values(id));
                Assert.Empty(d.Values(id + ".CellSize"));
                Assert.Single(d.Components[id].RuntimeMessages(GH_RuntimeMessageLevel.Error));
            }
        }
    }
}
