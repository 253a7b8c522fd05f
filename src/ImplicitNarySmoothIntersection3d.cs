/*
 * Folds any number of bounded fields into a smooth intersection, left to right, combining the
 * running value with each next child. One class uses a fixed blend and the other a polynomial
 * blend of width Strength. Both bound the result by intersecting the children's boxes.
 */
using System;
using System.Collections.Generic;
using g3;

namespace Jellyfish
{
    // Smooth N-Ary Intersection
    public class ImplicitNarySmoothIntersection3d : BoundedImplicitFunction3d
    {
        public List<BoundedImplicitFunction3d> Children;
        private const double mul = 2.0 / 3.0;
        public double Value(ref Vector3d pt)
        {
            // At least one child is required, since the first is read without a count check.
            double a = Children[0].Value(ref pt);
            for (int i = 1, ni = Children.Count; i < ni; ++i) {
                double b = Children[i].Value(ref pt);
                // With a = b = 0 the result is 0; with a = 2, b = 0 it is 2/3 * (2 + 2) = 2.67.
                a = mul * (a + b + Math.Sqrt(a * a + b * b - a * b));
            }
            return a;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = Children[0].Bounds();
            for (int i = 1, ni = Children.Count; i < ni; ++i) {
                box = box.Intersect(Children[i].Bounds());
            }
            return box;
        }
    }

    // N-Ary Smooth Intersection
    public class ImplicitNarySmoothIntersection3dV2 : BoundedImplicitFunction3d
    {
        public List<BoundedImplicitFunction3d> Children;
        public double Strength;
        public double Value(ref Vector3d pt)
        {
            double a = Children[0].Value(ref pt);
            for (int i = 1, ni = Children.Count; i < ni; ++i) {
                double b = Children[i].Value(ref pt);
                // When b and a differ by Strength or more, h is 0 or 1 and the step returns the
                // plain maximum; at a = b the value rises by Strength / 4.
                double h = MathUtil.Clamp(0.5 - 0.5 * (b - a) / Strength, 0.0, 1.0);
                a = b * (1 - h) + a * h + Strength * h * (1 - h);
            }
            return a;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = Children[0].Bounds();
            for (int i = 1, ni = Children.Count; i < ni; ++i) {
                box = box.Intersect(Children[i].Bounds());
            }
            return box;
        }
    }
}
