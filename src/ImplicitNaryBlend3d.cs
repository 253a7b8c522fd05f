/*
 * Merges any number of child fields into one by folding them left to right with a smooth combining
 * formula that adds a blend offset near where the running value and the next child are both close
 * to zero. WeightA, WeightB and Blend shape that offset and are clamped on assignment; Bounds
 * unions every child box and pads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using g3;

namespace Jellyfish
{
    public class ImplicitNaryBlend3d : BoundedImplicitFunction3d
    {
        
        /// <summary>
        /// Must hold at least one child: Value and Bounds both read Children[0] before looping.
        /// </summary>
        public List<BoundedImplicitFunction3d> Children;
        private double weightA = 0.01;
        public double WeightA
        {
            // The lower clamp keeps the divisions by the weights in Value away from zero.
            set { weightA = MathUtil.Clamp(value, 0.00001, 100000.0);  }
            get { return this.weightA; }
        }

        private double weightB = 0.01;
        public double WeightB
        {
            set { weightB = MathUtil.Clamp(value, 0.00001, 100000.0); }
            get { return this.weightB; }
        }

        private double blend = 2.00;
        public double Blend
        {
            set { blend = MathUtil.Clamp(value, 0.0, 100000.0); }
            get { return this.blend; }
        }

        public double ExpandBounds = 0.25;

        public double Value(ref Vector3d pt)
        {
            double myV = Children[0].Value(ref pt);

            int N = Children.Count;


            for (int i = 1; i < N; i++)
            {
                double otherV = Children[i].Value(ref pt);
                // Once the squared magnitudes pass 1e12 the blend is skipped and the plain minimum
                // is taken instead.
                if (myV * myV + otherV * otherV > 1e12) { myV = Math.Min(myV, otherV); continue; }
                double myF = myV / weightA;
                double otherF = otherV / weightB;
                // With the default weights 0.01 and Blend 2, values 0 and 0 give blendR = 2, while
                // values 1 and 1 give about 2 / 20001, so the offset fades quickly away from both
                // zero sets.
                double blendR = blend / (1 + myF * myF + otherF * otherF);

                double halfArg = Math.Sqrt(myV * myV + otherV * otherV - myV * otherV);
                // Example: myV = 0 and otherV = 0 give halfArg 0 and a result of -2; myV = 1 and
                // otherV = 1 give halfArg 1 and about 0.6666 minus a tiny offset.
                myV = 0.666666 * (myV + otherV - halfArg) - blendR;
            }
            return myV;
        }

        /// <summary>
        /// Computes the AA bounding box that spans this funciton, this bounding box might not be the most optimal or tight!!
        /// </summary>
        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d bounds = Children[0].Bounds();
            int N = Children.Count;
            for (int i = 1; i < N; i++)
            {
                bounds.Contain(Children[i].Bounds());
            }
            // Pads every side by ExpandBounds times the longest side, e.g. 0.25 × 4 = 1.
            bounds.Expand(ExpandBounds*bounds.MaxDim);
            return bounds;
        }

    }

}
