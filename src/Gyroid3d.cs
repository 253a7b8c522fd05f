/*
 * Evaluates a periodic sine–cosine field of the coordinates, each scaled by its frequency Fx, Fy
 * or Fz. Bounds returns whatever box was assigned to BoundingBox.
 */
using System;
using g3;

namespace Jellyfish
{
    public class Gyroid3d : BoundedImplicitFunction3d
    {

        public double Fx, Fy, Fz;

        public AxisAlignedBox3d BoundingBox;


        public double Value(ref Vector3d pt)
        {

            double x = pt.x * Fx;
            double y = pt.y * Fy;
            double z = pt.z * Fz;

            // Each product lies in [-1, 1], so F stays within [-3, 3], and it is 0 at the origin.
            double F = Math.Sin(x) * Math.Cos(y) + Math.Sin(y) * Math.Cos(z) + Math.Sin(z) * Math.Cos(x);

            return F;
        }

        public AxisAlignedBox3d Bounds()
        {
            return this.BoundingBox;
        }

    }

}
