/*
 * Rotates the wrapped function by Angle about the axis through Plane.Origin along Plane.ZAxis:
 * Value turns the query point the opposite way before sampling the child, and Bounds turns the
 * child's box forward.
 */
using g3;
using G3ExtensionMethods;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;

namespace Jellyfish
{
    public class Rotate3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d Function;
        public double Angle;
        public Plane Plane;

        public double Value(ref Vector3d pt)
        {
            
            // Rotating by -Angle undoes the placement, so a child feature seen at a point appears
            // rotated by +Angle; Rhino takes the angle in radians.
            Transform xform = Transform.Rotation(-Angle, Plane.ZAxis, Plane.Origin);
            Point3d xformed = pt.ToPoint3d();
            xformed.Transform(xform);
            Vector3d vec = xformed.ToG3Vector3d();
            double v = Function.Value(ref vec);
            return v;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = this.Function.Bounds().ToBoundingBox();
            // Corners are rotated then re-boxed to the world axes, so the result can be looser
            // than the rotated shape.
            bounds.Transform(Rhino.Geometry.Transform.Rotation(Angle, Plane.ZAxis, Plane.Origin));
            AxisAlignedBox3d ret = bounds.ToG3AABox();
            return ret;
        }

    }

}
