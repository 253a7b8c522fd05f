using System;
using System.Collections.Generic;
using g3;

namespace Jellyfish
{
    // Smooth N-Ary Difference
    // A should be a singular bounded implicit function
    // BSet can be a collection of N-Ary smooth unions
    public class ImplicitNarySmoothDifference3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A;
        public List<BoundedImplicitFunction3d> BSet;
        private const double mul = 2.0 / 3.0;
        /// <summary>
        /// With an empty BSet the value is A unchanged. Otherwise the BSet values are first merged
        /// by the smooth union fold, and that single value is then subtracted from A.
        /// </summary>
        public double Value(ref Vector3d pt)
        {
            double valA = A.Value(ref pt);
            int setCount = BSet.Count;
            if (setCount == 0) return valA;

            double valB = BSet[0].Value(ref pt);
            for (int i = 1; i < setCount; i++)
            {
                double valTemp = BSet[i].Value(ref pt);
                valB = mul * (valB + valTemp - Math.Sqrt(valB * valB + valTemp * valTemp - valB * valTemp));
            }

            return mul * (valA - valB + Math.Sqrt(valA * valA + valB * valB + valA * valB));
        }

        /// <summary>
        /// Only A's box is used, because removing material never extends the shape beyond A.
        /// </summary>
        public AxisAlignedBox3d Bounds()
        {
            return A.Bounds();
        }
    }

    // N-Ary Smooth Difference
    // A should be a singular bounded implicit function
    // BSet can be a collection of N-Ary smooth unions
    public class ImplicitNarySmoothDifference3dV2 : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A;
        public List<BoundedImplicitFunction3d> BSet;
        public double Strength;
        /// <summary>
        /// BSet is merged with the Strength smooth minimum, then subtracted from A with the smooth
        /// difference. An empty BSet returns A untouched.
        /// </summary>
        public double Value(ref Vector3d pt)
        {
            double valA = A.Value(ref pt);
            int setCount = BSet.Count;
            if (setCount == 0) return valA;

            double valB = BSet[0].Value(ref pt);
            for (int i = 1; i < setCount; i++)
            {
                double valTemp = BSet[i].Value(ref pt);
                double hTemp = MathUtil.Clamp(0.5 + 0.5 * (valTemp - valB) / Strength, 0.0, 1.0);
                valB = valTemp * (1 - hTemp) + valB * hTemp - Strength * hTemp * (1 - hTemp);
            }

            double h = MathUtil.Clamp(0.5 - 0.5 * (valB + valA) / Strength, 0.0, 1.0);
            double u_val = valA * (1 - h) - valB * h + Strength * h * (1 - h);
            return u_val;
        }

        /// <summary>
        /// The bounds come from A alone, because subtraction can only shrink A.
        /// </summary>
        public AxisAlignedBox3d Bounds()
        {
            return A.Bounds();
        }
    }
}
