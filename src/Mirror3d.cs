/*
 * Reflects the wrapped function through Plane: Value mirrors the query point and samples the child
 * there, and Bounds mirrors the child's box.
 */
using g3;
using G3ExtensionMethods;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;

namespace Jellyfish
{
    public class Mirror3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d Function;
        public Plane Plane;

        public double Value(ref Vector3d pt)
        {
            // A reflection is its own inverse, so the same mirror serves both the point mapping
            // here and the box mapping in Bounds; it is rebuilt on each call.
            Transform xform =  Transform.Mirror(Plane);
            Point3d xformed = pt.ToPoint3d();
            xformed.Transform(xform);
            Vector3d vec = xformed.ToG3Vector3d();
            double v = Function.Value(ref vec);
            return v;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = this.Function.Bounds().ToBoundingBox();
            // Corners are reflected and re-boxed to the axes.
            bounds.Transform(Rhino.Geometry.Transform.Mirror(Plane));
            AxisAlignedBox3d ret = bounds.ToG3AABox();
            return ret;
        }

    }

}
