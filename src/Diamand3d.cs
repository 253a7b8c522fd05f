/*
 * Evaluates a periodic field built from sums of sine and cosine products of the three coordinates,
 * each first multiplied by its own frequency Fx, Fy or Fz. Bounds returns the public BoundingBox
 * field unchanged, so callers must set it.
 */
using System;
using g3;

namespace Jellyfish
{
    public class Diamand3d : BoundedImplicitFunction3d
    {

        public double Fx, Fy, Fz;

        public AxisAlignedBox3d BoundingBox;


        public double Value(ref Vector3d pt)
        {

           
            double x = pt.x * Fx;
            double y = pt.y * Fy;
            double z = pt.z * Fz;

            // Every one of the four terms has one sine factor, so F is 0 at the origin for any
            // frequencies.
            double F = Math.Sin(x) * Math.Sin(y) * Math.Sin(z) + Math.Sin(x) * Math.Cos(y) * Math.Cos(z) +
                       Math.Cos(x) * Math.Sin(y) * Math.Cos(z) + Math.Cos(x) * Math.Cos(y) * Math.Sin(z);

            return F;
        }

        public AxisAlignedBox3d Bounds()
        {
            return this.BoundingBox;
        }

    }

}
