/*
 * Evaluates the sum of cosines of the coordinates, each scaled by Fx, Fy or Fz; Bounds returns the
 * assigned BoundingBox.
 */
using System;
using g3;

namespace Jellyfish
{
    public class Schwartz3d : BoundedImplicitFunction3d
    {

        public double Fx, Fy, Fz;

        public AxisAlignedBox3d BoundingBox;


        public double Value(ref Vector3d pt)
        {

            double x = pt.x * Fx;
            double y = pt.y * Fy;
            double z = pt.z * Fz;

            // F lies within [-3, 3] and reaches 3 at the origin.
            double F = Math.Cos(x) + Math.Cos(y) + Math.Cos(z);

            return F;
        }

        public AxisAlignedBox3d Bounds()
        {
            return this.BoundingBox;
        }

    }

}
