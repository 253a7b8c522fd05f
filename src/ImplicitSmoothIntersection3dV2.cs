/*
 * Blends A and B into a smooth intersection, a maximum rounded over a band of width Strength,
 * bounded by the merged boxes of both.
 */
using g3;

namespace Jellyfish
{
    // Smooth Intersection
    public class ImplicitSmoothIntersection3dV2 : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A;
        public BoundedImplicitFunction3d B;
        public double Strength;
        public double Value(ref Vector3d pt)
        {
            double valA = A.Value(ref pt);
            double valB = B.Value(ref pt);
            double h = MathUtil.Clamp(0.5 - 0.5 * (valB - valA) / Strength, 0.0, 1.0);
            // When valB exceeds valA by Strength or more, h is 0 and valB is returned unchanged.
            double u_val = valB * (1 - h) + valA * h + Strength * h * (1 - h);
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
