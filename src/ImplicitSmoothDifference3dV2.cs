/*
 * Smoothly carves B out of A as a blended maximum of A and the negated B, rounded over Strength;
 * the bounds merge both boxes.
 */
using g3;

namespace Jellyfish
{
    // Smooth Difference
    public class ImplicitSmoothDifference3dV2 : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A;
        public BoundedImplicitFunction3d B;
        public double Strength;
        public double Value(ref Vector3d pt)
        {
            double valA = A.Value(ref pt);
            double valB = B.Value(ref pt);
            // With Strength 1, valA 1 and valB -5, h clamps to 1 and the value is 5, outside the
            // result.
            double h = MathUtil.Clamp(0.5 - 0.5 * (valB + valA) / Strength, 0.0, 1.0);
            double u_val = valA * (1 - h) - valB * h + Strength * h * (1 - h);
            return u_val;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = A.Bounds();
            box.Contain(B.Bounds());
            return box;
        }
    }
}
