/*
 * Folds any number of bounded fields into a smooth union, left to right, combining the running
 * value with each next child. The fixed-blend class and the Strength-based polynomial class share
 * this order, and both bound the result by merging every child's box.
 */
using System;
using System.Collections.Generic;
using g3;

namespace Jellyfish
{
    // Smooth N-Ary Union
    public class ImplicitNarySmoothUnion3d : BoundedImplicitFunction3d
    {
        public List<BoundedImplicitFunction3d> Children;
        private const double mul = 2.0 / 3.0;
        public double Value(ref Vector3d pt)
        {
            double a = Children[0].Value(ref pt);
            for (int i = 1, ni = Children.Count; i < ni; ++i) {
                double b = Children[i].Value(ref pt);
                // With a = b = 1 this gives 2/3 * (2 - 1) = 0.67, pulling the surface outward
                // where fields meet.
                a = mul * (a + b - Math.Sqrt(a * a + b * b - a * b));
            }
            return a;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = Children[0].Bounds();
            for (int i = 1, ni = Children.Count; i < ni; ++i) box.Contain(Children[i].Bounds());
            return box;
        }
    }

    // N-Ary Smooth Union
    public class ImplicitNarySmoothUnion3dV2 : BoundedImplicitFunction3d
    {
        public List<BoundedImplicitFunction3d> Children;
        public double Strength;
        public double Value(ref Vector3d pt)
        {
            double a = Children[0].Value(ref pt);
            for (int i = 1, ni = Children.Count; i < ni; ++i) {
                double b = Children[i].Value(ref pt);
                // A gap of Strength or more makes h 0 or 1 and yields the plain minimum; at a = b
                // the value drops by Strength / 4.
                double h = MathUtil.Clamp(0.5 + 0.5 * (b - a) / Strength, 0.0, 1.0);
                a = b * (1 - h) + a * h - Strength * h * (1 - h);
            }
            return a;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = Children[0].Bounds();
            for (int i = 1, ni = Children.Count; i < ni; ++i) box.Contain(Children[i].Bounds());
            return box;
        }
    }
}
