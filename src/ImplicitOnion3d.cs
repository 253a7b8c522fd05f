/*
 * Turns the wrapped function into a shell: points whose child value lies within Thickness of zero
 * come out negative, and the child's box is grown by Thickness.
 */
using System;
using g3;

namespace Jellyfish
{
    public class ImplicitOnion3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d Function;
        public double Thickness;

        public double Value(ref Vector3d pt)
        {
            double val = Function.Value(ref pt);

            // Child value -0.3 with Thickness 0.5 gives -0.2; child value 0.8 gives 0.3.
            double v = Math.Abs(val) - Thickness ;
            return v;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d bounds = Function.Bounds();
            bounds.Expand(Thickness);
            return bounds;
        }

    }

}
