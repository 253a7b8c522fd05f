/*
 * Scales the wrapped function along the three axes of the Center plane by separate factors: Value
 * applies the reciprocal factors to the query point before sampling the child, and Bounds applies
 * the forward factors to the child's box.
 */
using g3;
using G3ExtensionMethods;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;

namespace Jellyfish
{
    public class ScaleNonUniform3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d Function;
        public double ScaleX, ScaleY, ScaleZ;
        public Plane Center;

        public double Value(ref Vector3d pt)
        {

            // Each of ScaleX, ScaleY and ScaleZ must be nonzero. With ScaleX 2 and the others 1, a
            // point 2 units along the plane's X axis reads the child 1 unit away, stretching the
            // shape only along that axis.
            Transform xform = Transform.Scale(Center, 1.0 / ScaleX, 1.0 / ScaleY, 1.0 / ScaleZ);
            Point3d xformed = pt.ToPoint3d();
            xformed.Transform(xform);

            Vector3d vec = xformed.ToG3Vector3d();
            double v = Function.Value(ref vec);
            return v;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = this.Function.Bounds().ToBoundingBox();
            // The scaled box is re-boxed to the world axes, which enlarges it if the plane is not
            // aligned with them.
            bounds.Transform(Rhino.Geometry.Transform.Scale(Center, ScaleX, ScaleY, ScaleZ));
            AxisAlignedBox3d ret = bounds.ToG3AABox();
            return ret;
        }

    }

}
