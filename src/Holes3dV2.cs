/*
 * Evaluates sines of the frequency-scaled coordinates, further multiplied by A, B and C, plus D
 * times their product. Bounds returns the assigned BoundingBox.
 */
using System;
using g3;

namespace Jellyfish
{
    public class Holes3dV2 : BoundedImplicitFunction3d
    {

        public double Fx, Fy, Fz, A, B,C,D;

        public AxisAlignedBox3d BoundingBox;


        public double Value(ref Vector3d pt)
        {


            double x = pt.x * Fx;
            double y = pt.y * Fy;
            double z = pt.z * Fz;

            // With D = 0 the field is periodic; otherwise the product term grows with distance
            // from the coordinate planes.
            double F = Math.Sin(A * x) + Math.Sin(B*y) + Math.Sin(C*z) + D*x*y*z;

            return F;
        }

        public AxisAlignedBox3d Bounds()
        {
            return this.BoundingBox;
        }

    }

}
