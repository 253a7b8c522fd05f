/*
 * Checks the values and bounds of primitive, periodic, boolean, blend, smooth, offset and
 * transform functions, plus a few library classes built directly. V samples a function at xyz
 * triples and B flattens its bounds, both rounded to 3 places, so expected arrays can be written
 * literally. Most tests combine the two spheres in Spheres and sample them at the points in P. The
 * last test meshes some combinations and checks that each is one closed shell with the expected
 * extent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using g3;
using Grasshopper.Kernel.Data;
using Jellyfish.Example;
using Rhino.Geometry;
using Xunit;

namespace Jellyfish.Tests
{
    public class ImplicitTests
    {
        // a: radius 3 at the origin, b: radius 2 at 4,0,0. On the x axis a = b = -0.5 at 2.5; a = -b = 1.5 at 4.5.
        private const string Spheres = "a = ImplicitSphere Radius=3\nb = ImplicitSphere Center=4,0,0 Radius=2\n";
        /// <summary>
        /// The three x-axis points are the origin (a = -3, b = 2), 2.5 and 4.5, where the Spheres
        /// comment gives the values.
        /// </summary>
        private static readonly double[] P = { 0, 0, 0, 2.5, 0, 0, 4.5, 0, 0 };

        private static BoundedImplicitFunction3d F(Definition d, string id) => d.First<BoundedImplicitFunction3d>(id);

        /// <summary>Values at the points (x, y, z triples), rounded to 3 places.</summary>
        private static double[] V(BoundedImplicitFunction3d f, params double[] p) =>
            Enumerable.Range(0, p.Length / 3).Select(i => Math.Round(f.At(p[3 * i], p[3 * i + 1], p[3 * i + 2]), 3)).ToArray();

        /// <summary>Bounds as min x, y, z, max x, y, z, rounded to 3 places.</summary>
        private static double[] B(BoundedImplicitFunction3d f)
        {
            var b = f.Bounds();
            return new[] { b.Min.x, b.Min.y, b.Min.z, b.Max.x, b.Max.y, b.Max.z }.Select(v => Math.Round(v, 3)).ToArray();
        }

        [Fact]
        public void SphereAndAxisAlignedBoxesAreSignedDistancesInsideTheirBounds()
        {
            var d = Solve.Run(@"
s = ImplicitSphere Center=1,2,3 Radius=2
p = ImplicitAABox Geo=polyline(0,0,0,4,1,0,2,3,5)
m = ImplicitAABox Geo=mesh(0,0,0,2,0,0,0,3,0,0,0,4;0,1,2,0,1,3)");
            // The sphere's centre gives -2, a point 2 away gives 0 and a point 3 away gives 1.
            Assert.Equal(new[] { -2.0, 0, 1 }, V(F(d, "s"), 1, 2, 3, 3, 2, 3, 1, 2, 6));
            Assert.Equal(new[] { -1.0, 0, 1, 3, 4, 5 }, B(F(d, "s")));
            // The polyline's box is 0..4, 0..3, 0..5. Its centre is 1.5 from the nearest face (y),
            // giving -1.5. (4,1,1) lies on a face, giving 0. (6,1.5,2.5) is 2 outside, giving 2.
            // (5,4,2.5) is 1 past two faces, giving √2.
            Assert.Equal(new[] { -1.5, 0, 2, 1.414 }, V(F(d, "p"), 2, 1.5, 2.5, 4, 1, 1, 6, 1.5, 2.5, 5, 4, 2.5));
            Assert.Equal(new[] { 0.0, 0, 0, 4, 3, 5 }, B(F(d, "p")));
            // For the mesh's 2 by 3 by 4 box, the centre is 1 from the x faces.
            Assert.Equal(new[] { -1.0 }, V(F(d, "m"), 1, 1.5, 2));
            Assert.Equal(new[] { 0.0, 0, 0, 2, 3, 4 }, B(F(d, "m")));
        }

        [Fact]
        public void ImplicitBoxKeepsTheRotationOfItsBox()
        {
            // The component is driven directly: the input box lies on a plane turned 45° about z,
            // 10 long and 2 wide.
            var box = new Jellyfish.Primitive.ImplicitBox();
            var plane = new Plane(Point3d.Origin, new Rhino.Geometry.Vector3d(1, 1, 0), new Rhino.Geometry.Vector3d(-1, 1, 0));
            box.Params.Input[0].AddVolatileData(new GH_Path(0), 0, new Box(plane, new Interval(-5, 5), new Interval(-1, 1), new Interval(-1, 1)));
            box.ComputeData();
            var f = (BoundedImplicitFunction3d)box.Params.Output[0].VolatileData.AllData(false).Single().ScriptVariable();
            // (3,3,0) lies on the box's long axis at 4.243, so the value is 4.243 - 5 = -0.757.
            // (4,0,0) is 2.828 across that axis, giving 2.828 - 1 = 1.828.
            Assert.Equal(new[] { -0.757, 1.828 }, V(f, 3, 3, 0, 4, 0, 0));
            // The bounds are the axis-aligned box of the rotated box: the corner at (5, ±1) lands
            // at (5 + 1)/√2 ≈ 4.243.
            Assert.Equal(new[] { -4.243, -4.243, -1, 4.243, 4.243, 1 }, B(f));
        }

        [Fact]
        public void PeriodicSurfacesScaleTheirAxesAndAreBoundedByTheirBox()
        {
            var d = Solve.Run(@"
g = Gyroid BoundingBox=box(0,0,0,6,6,6) Fx=2
i = Diamond BoundingBox=box(-1,-2,-3,1,2,3) Fy=0.5
w = Schwartz BoundingBox=box(-1,-2,-3,4,5,6) Fz=0.5");
            // Scaling the axes means the gyroid at x = π/4 with Fx = 2 equals its unscaled value
            // at x = π/2, which is 1. Likewise Diamond with Fy = 0.5 at y = π equals its value at
            // y = π/2, and Schwartz with Fz = 0.5 at z = π equals its value at z = π/2.
            Assert.Equal(new[] { 1.0 }, V(F(d, "g"), Math.PI / 4, 0, 0));
            Assert.Equal(new[] { 1.0 }, V(F(d, "i"), 0, Math.PI, 0));
            Assert.Equal(new[] { 2.0 }, V(F(d, "w"), 0, 0, Math.PI));
            Assert.Equal(new[] { 0.0, 0, 0, 6, 6, 6 }, B(F(d, "g")));
            Assert.Equal(new[] { -1.0, -2, -3, 1, 2, 3 }, B(F(d, "i")));
            Assert.Equal(new[] { -1.0, -2, -3, 4, 5, 6 }, B(F(d, "w")));
        }

        [Fact]
        public void UnionIntersectionAndDifferenceAreMinMaxAndMaxWithMinusB_NaryTheSame()
        {
            var d = Solve.Run(Spheres + @"
u = ImplicitUnion A=a B=b
nu = ImplicitNaryUnion Functions=a Functions=b
i = ImplicitIntersection A=a B=b
ni = ImplicitNaryIntersection Functions=a Functions=b
d = ImplicitDifference A=a B=b
nd = ImplicitNaryDifference A=a B=b");
            // Union is min(a, b), intersection is max(a, b) and difference is max(a, -b). At the
            // origin these give -3, 2 and max(-3, -2) = -2. The bounds are the combined box, the
            // overlap and A's box.
            foreach (var (id, v, box) in new[] {
                ("u", new[] { -3.0, -0.5, -1.5 }, new[] { -3.0, -3, -3, 6, 3, 3 }),
                ("i", new[] { 2.0, -0.5, 1.5 }, new[] { 2.0, -2, -2, 3, 2, 2 }),
                ("d", new[] { -2.0, 0.5, 1.5 }, new[] { -3.0, -3, -3, 3, 3, 3 }) })
            {
                Assert.Equal(v, V(F(d, id), P));
                Assert.Equal(v, V(F(d, "n" + id), P));
                Assert.Equal(box, B(F(d, id)));
                Assert.Equal(box, B(F(d, "n" + id)));
            }
        }

        [Fact]
        public void BlendIsTheNaryBlendOfTwo_FarAwayTheMinimum()
        {
            var d = Solve.Run(Spheres + @"
bl = ImplicitBlend A=a B=b WeightA=1 WeightB=2 BlendPower=3 ExpandBounds=0.1
nb = ImplicitNaryBlend Functions=a Functions=b WeightA=1 WeightB=2 BlendPower=3 ExpandBounds=0.1");
            // The extra points are just off the axis and far away on it.
            var p = P.Concat(new[] { 4, 1, 0, 1e6, 0, 0 }).ToArray();
            Assert.Equal(V(F(d, "nb"), p), V(F(d, "bl"), p));
            // Far away the blend equals the minimum: b = 1e6 - 4 - 2 = 999994 is below a = 999997.
            Assert.Equal(999994, F(d, "bl").At(1e6, 0, 0), 6);
            // The bounds are the union box, -3..6 in x, grown by 0.9 on every side.
            Assert.Equal(new[] { -3.9, -3.9, -3.9, 6.9, 3.9, 3.9 }, B(F(d, "bl")));
            Assert.Equal(B(F(d, "nb")), B(F(d, "bl")));
        }

        [Fact]
        public void SmoothOperationsRoundOnlyWhereTheValuesAreClose_NaryTheSame()
        {
            var d = Solve.Run(Spheres + @"
u = ImplicitSmoothUnion A=a B=b Strength=1
nu = ImplicitNarySmoothUnion Functions=a Functions=b Strength=1
i = ImplicitSmoothIntersection A=a B=b Strength=1
ni = ImplicitNarySmoothIntersection Functions=a Functions=b Strength=1
d = ImplicitSmoothDifference A=a B=b Strength=1
nd = ImplicitNarySmoothDifference A=a B=b Strength=1");
            // Strength 1 rounds by 0.25 where the two inputs are equal and changes nothing where
            // they differ by 1 or more. At 2.5, a = b = -0.5 gives -0.75 and -0.25. For the
            // difference, a and -b are equal only at 4.5 (1.5 each), giving 1.75. At the origin
            // the inputs differ by 5, so the results match the sharp versions.
            foreach (var (id, v, box) in new[] {
                ("u", new[] { -3.0, -0.75, -1.5 }, new[] { -3.0, -3, -3, 6, 3, 3 }),
                ("i", new[] { 2.0, -0.25, 1.5 }, new[] { 2.0, -2, -2, 3, 2, 2 }),
                ("d", new[] { -2.0, 0.5, 1.75 }, new[] { -3.0, -3, -3, 3, 3, 3 }) })
            {
                Assert.Equal(v, V(F(d, id), P));
                Assert.Equal(v, V(F(d, "n" + id), P));
                Assert.Equal(box, B(F(d, "n" + id)));
            }
            Assert.Equal(B(F(d, "nu")), B(F(d, "u")));
        }

        [Fact]
        public void OffsetShellAndOnionShiftTheValueAndGrowTheBoundsOnlyOutward()
        {
            var d = Solve.Run(@"
a = ImplicitSphere Radius=3
o = ImplicitOffset Function=a OffsetDistance=1
on = ImplicitOffset Function=a OffsetDistance=-1
s = ImplicitShell Function=a D1=-1 D2=0.5
sn = ImplicitShell Function=a D1=-1 D2=-0.5
n = ImplicitOnion Function=a Thickness=0.5");
            // At these points a = -3, -1, -0.5 and 0.5.
            var p = new double[] { 0, 0, 0, 2, 0, 0, 2.5, 0, 0, 3.5, 0, 0 };
            // An offset of 1 subtracts 1 from a.
            Assert.Equal(new[] { -4.0, -2, -1.5, -0.5 }, V(F(d, "o"), p));
            // The results match max(D1 - a, a - D2), which is non-positive only where a lies
            // between -1 and 0.5. For example, at the origin max(2, -3.5) = 2.
            Assert.Equal(new[] { 2.0, 0, -0.5, 0 }, V(F(d, "s"), p));
            // The onion is |a| - 0.5.
            Assert.Equal(new[] { 2.5, 0.5, 0, 0 }, V(F(d, "n"), p));
            // The maximum x of the bounds grows by a positive offset, D2 or thickness (4, 3.5,
            // 3.5), but a negative one leaves it at 3.
            Assert.Equal(new[] { 4.0, 3, 3.5, 3, 3.5 }, new[] { "o", "on", "s", "sn", "n" }.Select(id => B(F(d, id))[3]));
        }

        [Fact]
        public void MoveRotateMirrorAndOrientCarryValuesAndBounds()
        {
            var d = Solve.Run(@"
b = ImplicitBox Box=box(-5,-1,-1,5,1,1)
r = Rotate Function=b Angle=1.5707963267948966
s = ImplicitSphere Center=5,0,0 Radius=1
m = Move Function=s Vector=1,2,3
x = Mirror Function=s
o = Orient Function=s TargetPlane=plane(0,0,10,1,0,0,0,1,0)");
            // After rotating by π/2 the box's long side lies along y. (0,4.5,0) is 0.5 inside its
            // end, giving -0.5, and (4,0,0) is 3 beyond the half-width of 1.
            Assert.Equal(new[] { -0.5, 3 }, V(F(d, "r"), 0, 4.5, 0, 4, 0, 0));
            Assert.Equal(new[] { -1.0, -5, -1, 1, 5, 1 }, B(F(d, "r")));
            // Moving by 1,2,3 puts the centre at 6,2,3.
            Assert.Equal(new[] { -1.0 }, V(F(d, "m"), 6, 2, 3));
            Assert.Equal(new[] { 5.0, 1, 2, 7, 3, 4 }, B(F(d, "m")));
            // The mirror sends the centre to -5,0,0, so 5,0,0 is 10 away, giving 9.
            Assert.Equal(new[] { -1.0, 9 }, V(F(d, "x"), -5, 0, 0, 5, 0, 0));
            Assert.Equal(new[] { -6.0, -1, -1, -4, 1, 1 }, B(F(d, "x")));
            // Orienting onto the plane at z = 10 puts the centre at 5,0,10.
            Assert.Equal(new[] { -1.0 }, V(F(d, "o"), 5, 0, 10));
            Assert.Equal(new[] { 4.0, -1, 9, 6, 1, 11 }, B(F(d, "o")));
        }

        [Fact]
        public void ScaleAboutACenterAndNonUniformlyAlongThePlaneAxes()
        {
            var d = Solve.Run(@"
s = ImplicitSphere Center=1,1,1 Radius=1
u = Scale Function=s Center=2,2,2 ScaleFactor=2
n = ScaleNonUniform Function=s ScaleX=2 ScaleY=3 Center=plane(0,0,0,0,1,0,-1,0,0)");
            // Values are read at the point mapped back, without scaling the distance. The origin
            // maps to (0 - 2)/2 + 2 = 1 per axis, the original centre, giving -1. 2,2,2 stays
            // fixed and is √3 - 1 ≈ 0.732 from 1,1,1.
            Assert.Equal(new[] { -1.0, 0.732 }, V(F(d, "u"), 0, 0, 0, 2, 2, 2));
            Assert.Equal(new[] { -2.0, -2, -2, 2, 2, 2 }, B(F(d, "u")));
            // The plane's X axis is world +Y and its Y axis is world -X, so world y is scaled by 2
            // and world x by 3. (3,2,1) maps back to 1,1,1, giving -1, and (6,2,1) maps back to
            // 2,1,1, which lies on the surface.
            Assert.Equal(new[] { -1.0, 0 }, V(F(d, "n"), 3, 2, 1, 6, 2, 1));
            // The sphere's box 0..2 becomes 0..6 in x, 0..4 in y and stays 0..2 in z.
            Assert.Equal(new[] { 0.0, 0, 0, 6, 4, 2 }, B(F(d, "n")));
        }

        [Fact]
        public void LibraryHolesAndFirstSmoothNaryClasses()
        {
            var d = Solve.Run(Spheres);
            var ab = new List<BoundedImplicitFunction3d> { F(d, "a"), F(d, "b") };
            var box = new AxisAlignedBox3d(0, 0, 0, 6, 6, 6);
            // The library classes are constructed with their fields set directly. The two hole
            // functions share the same box, which becomes their bounds.
            var holes = new Holes3d { Fx = 0.5, Fy = 1, Fz = 1, A = 1, B = 0.5, BoundingBox = box };
            var holes2 = new Holes3dV2 { Fx = 0.5, Fy = 1, Fz = 1, A = Math.PI, B = Math.PI / 2, C = Math.PI / 2, D = 2, BoundingBox = box };
            Assert.Equal(new[] { 3.5, 2 }, V(holes, 0, 0, 0, Math.PI, 0, 0));
            Assert.Equal(new[] { 4.0 }, V(holes2, 1, 1, 1));
            Assert.Equal(B(holes), B(holes2));
            Assert.Equal(new[] { 0.0, 0, 0, 6, 6, 6 }, B(holes));
            // No strength is set on these classes, and the value at 2.5 differs from the
            // Strength=1 results of the earlier smooth test.
            var u = new ImplicitNarySmoothUnion3d { Children = ab };
            var i = new ImplicitNarySmoothIntersection3d { Children = ab };
            var s = new ImplicitNarySmoothDifference3d { A = ab[0], BSet = ab.Skip(1).ToList() };
            Assert.Equal(new[] { -1.0, -3.573 }, V(u, 2.5, 0, 0, 0, 0, 0));
            Assert.Equal(new[] { -0.333, 2.239 }, V(i, 2.5, 0, 0, 0, 0, 0));
            Assert.Equal(new[] { -3.0, -3, -3, 6, 3, 3 }, B(u));
            Assert.Equal(new[] { 2.0, -2, -2, 3, 2, 2 }, B(i));
            Assert.Equal(new[] { -3.0, -3, -3, 3, 3, 3 }, B(s));
            // A minus B: inside A and outside B is inside; inside both is outside.
            Assert.True(s.At(0, 0, 0) < 0, "inside A, outside B");
            Assert.True(s.At(2.8, 0, 0) > 0, "inside A and B");
        }

        [Fact]
        public void MeshedUnionDifferenceAndSmoothUnionAreClosedWithTheirExtent()
        {
            var d = Solve.Run(Spheres + @"
u = ImplicitUnion A=a B=b
d = ImplicitDifference A=a B=b
s = ImplicitSmoothUnion A=a B=b Strength=1
mu = IsoSurface Function=u Resolution=24
md = IsoSurface Function=d Resolution=24
ms = IsoSurface Function=s Resolution=24");
            // The difference ends where the spheres' surfaces meet: x² and (x - 4)² differ by 9 -
            // 4 = 5, so 8x - 16 = 5 and x = 2.625, which rounds to 2.6.
            foreach (var (id, maxX) in new[] { ("mu", 6.0), ("md", 2.6), ("ms", 6.0) })
            {
                var m = d.First<DMesh3>(id);
                Assert.True(m.IsClosed());
                Assert.Equal(2, m.Euler());
                var b = m.CachedBounds;
                Assert.Equal(new[] { -3, maxX, -3, 3 }, new[] { b.Min.x, b.Max.x, b.Min.y, b.Max.z }.Select(v => Math.Round(v, 1)));
            }
        }
    }
}
