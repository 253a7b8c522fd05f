/*
 * Evaluates a periodic cosine field of the frequency-scaled coordinates, mixing their sum and
 * their product with weights A and B. Bounds returns the assigned BoundingBox.
 */
using System;
using g3;

namespace Jellyfish
{
    public class Holes3d : BoundedImplicitFunction3d
    {

        public double Fx, Fy, Fz, A, B;

        public AxisAlignedBox3d BoundingBox;


        public double Value(ref Vector3d pt)
        {


            double x = pt.x * Fx;
            double y = pt.y * Fy;
            double z = pt.z * Fz;

            // At the origin every cosine is 1, so F = 3A + B; with A = 1 and B = 0 this gives 3.
            double F = A*(Math.Cos(x) + Math.Cos(y) + Math.Cos(z)) + B * Math.Cos(x) * Math.Cos(y) * Math.Cos(z);

            return F;
        }

        public AxisAlignedBox3d Bounds()
        {
            return this.BoundingBox;
        }

    }

}
