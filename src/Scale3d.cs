/*
 * Scales the wrapped function uniformly about Center: Value shrinks the query point toward Center
 * by the reciprocal factor before sampling the child, and Bounds scales the child's box by
 * ScaleFactor.
 */
using g3;
using G3ExtensionMethods;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;

namespace Jellyfish
{
    public class Scale3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d Function;
        public double ScaleFactor;
        public Point3d Center;

        public double Value(ref Vector3d pt)
        {

            // ScaleFactor must be nonzero. With ScaleFactor 2 the factor is 0.5, so a point 2
            // units from Center reads the child 1 unit away and the shape appears twice as large.
            double factor = 1.0 / ScaleFactor;

            Transform xform = Transform.Scale(Center, factor);
            Point3d xformed = pt.ToPoint3d();
            xformed.Transform(xform);

            Vector3d vec = xformed.ToG3Vector3d();
            double v = Function.Value(ref vec);
            return v;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = this.Function.Bounds().ToBoundingBox();
            // Forward factor here matches the reciprocal used in Value, keeping the box around the
            // scaled shape.
            bounds.Transform(Rhino.Geometry.Transform.Scale(Center, ScaleFactor));
            AxisAlignedBox3d ret = bounds.ToG3AABox();
            return ret;
        }

    }

}
