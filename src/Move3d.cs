/*
 * Shifts the wrapped function by Translate: Value samples the child at the query point moved back,
 * and Bounds moves the child's box forward by the same vector.
 */
using g3;
using G3ExtensionMethods;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;

namespace Jellyfish
{
    public class Move3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d Function;
        public Rhino.Geometry.Vector3d Translate;

        public double Value(ref Vector3d pt)
        {
            // With Translate (1, 0, 0), sampling at (1, 0, 0) reads the child at the origin, so
            // the child's shape appears shifted by +1 in x.
            Vector3d translated = new Vector3d(pt.x - Translate.X, pt.y - Translate.Y, pt.z - Translate.Z);
            double v = Function.Value(ref translated);
            return v;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d bounds = Function.Bounds();
            
            // Same vector as subtracted in Value, so the box follows the moved shape.
            bounds.Translate(Translate.ToG3Vector3d());
            
            return bounds;
        }

    }

}
