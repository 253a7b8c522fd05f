/*
 * Re-places the wrapped function from OriginalPlane onto TargetPlane: Value maps each query point
 * back from the target frame into the original one before sampling the child, and Bounds carries
 * the child's box forward the other way.
 */
using g3;
using G3ExtensionMethods;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;

namespace Jellyfish
{
    public class Orient3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d Function;
        public Plane OriginalPlane;
        public Plane TargetPlane;

        public double Value(ref Vector3d pt)
        {

            // Target to original is the inverse of the placement; swapping the planes here would
            // move the shape the opposite way from its bounds.
            Transform xform = Transform.PlaneToPlane(TargetPlane, OriginalPlane);
            Point3d xformed = pt.ToPoint3d();
            xformed.Transform(xform);

            Vector3d vec = xformed.ToG3Vector3d();
            double v = Function.Value(ref vec);
            return v;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = this.Function.Bounds().ToBoundingBox();
            // The transformed box is re-boxed to the world axes, so under rotation it can be
            // larger than the shape itself.
            bounds.Transform(Rhino.Geometry.Transform.PlaneToPlane(OriginalPlane, TargetPlane));
            AxisAlignedBox3d ret = bounds.ToG3AABox();
            return ret;
        }

    }

}
