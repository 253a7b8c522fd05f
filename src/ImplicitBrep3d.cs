/*
 * Turns a Rhino Brep into implicit fields by measuring the distance from a sample point to the
 * closest point on the Brep. The shell variant uses unsigned distance, so it is negative within
 * Radius of the surface on either side. The solid variant signs the distance by inside or outside
 * and subtracts Offset. Both pad the Brep's bounding box by that same amount.
 */
using g3;
using Rhino.Display;
using Rhino.Geometry;
using Vector3d = g3.Vector3d;

namespace Jellyfish
{
    public class ImplicitBrep3d : BoundedImplicitFunction3d
    {
        public Rhino.Geometry.Brep Geo;
        public double Radius;

        public double Value(ref Vector3d pt)
        {
            Point3d rPt = new Point3d(pt.x, pt.y, pt.z);
            Point3d rClPt = Geo.ClosestPoint(rPt);
            double dist = rClPt.DistanceTo(rPt);
            // With Radius 0.5, a point 0.2 from the surface gives -0.3 and lies inside the shell.
            return dist - Radius;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = Geo.GetBoundingBox(true);
            Point3d max = bounds.Corner(true, true, true);
            Point3d min = bounds.Corner(false, false, false);
            Vector3d rad = 0.1 * Vector3d.One;
            if (Radius != 0) { rad = Radius * Vector3d.One; }
            var g3Max = new Vector3d(max.X, max.Y, max.Z);
            var g3Min = new Vector3d(min.X, min.Y, min.Z);
            // The two corners, each grown by rad, are merged so the result spans min - rad to max
            // + rad; a 0..10 box with Radius 2 becomes -2..12. When Radius is zero, the 0.1 pad
            // keeps a flat Brep's box from having zero thickness.
            AxisAlignedBox3d box = new AxisAlignedBox3d(g3Max - rad, g3Max + rad);
            box.Contain(g3Min - rad);
            box.Contain(g3Min + rad);

            return box;
        }
    }

    // closed Brep implicit with fixed offset
    public class ImplicitBrepSolid3d : BoundedImplicitFunction3d
    {
        public Rhino.Geometry.Brep Geo;
        public double Offset;
        public int Mode;

        public double Value(ref Vector3d pt)
        {
            Point3d rPt = new Point3d(pt.x, pt.y, pt.z);
            Point3d rClPt = new Point3d();
            double dist = 0;
            // Mode 0 signs the distance with a point-in-solid test; any other Mode signs it by
            // which side of the face normal at the closest point the sample lies on.
            if (Mode == 0)
            {
                rClPt = Geo.ClosestPoint(rPt);

                if (Geo.IsPointInside(rPt, 1.490116119385e-08, false))
                {
                    dist = -rClPt.DistanceTo(rPt);
                }
                else
                {
                    dist = rClPt.DistanceTo(rPt);
                }
            }
            else
            {
                Rhino.Geometry.Vector3d normalAtClosestPt = new Rhino.Geometry.Vector3d();
                Rhino.Geometry.ComponentIndex rClPtIndex = new Rhino.Geometry.ComponentIndex();
                double s = 0;
                double t = 0;
                Geo.ClosestPoint(rPt, out rClPt, out rClPtIndex, out s, out t, 0.0, out normalAtClosestPt);
                Rhino.Geometry.Vector3d vecToClosestPt = rPt - rClPt;
                vecToClosestPt.Unitize();
                // A single normal only decides the side when the closest point lies on a face; at
                // an edge or vertex this falls back to the inside test.
                if (rClPtIndex.ComponentIndexType == Rhino.Geometry.ComponentIndexType.BrepFace)
                {
                    double dot = Rhino.Geometry.Vector3d.Multiply(vecToClosestPt, normalAtClosestPt);
                    if (dot >= 0)
                    {
                        dist = rClPt.DistanceTo(rPt);
                    }
                    else
                    {
                        dist = -rClPt.DistanceTo(rPt);
                    }
                }
                else
                {
                    if (Geo.IsPointInside(rPt, 1.490116119385e-08, false))
                    {
                        dist = -rClPt.DistanceTo(rPt);
                    }
                    else
                    {
                        dist = rClPt.DistanceTo(rPt);
                    }
                }
            }

            // A positive Offset grows the solid outward by that distance, and a negative one
            // shrinks it.
            return dist - Offset;
        }

        public AxisAlignedBox3d Bounds()
        {
            BoundingBox bounds = Geo.GetBoundingBox(true);
            Point3d max = bounds.Corner(true, true, true);
            Point3d min = bounds.Corner(false, false, false);
            Vector3d offset = 0.1 * Vector3d.One;
            if (Offset != 0) { offset = Offset * Vector3d.One; }
            var g3Max = new Vector3d(max.X, max.Y, max.Z);
            var g3Min = new Vector3d(min.X, min.Y, min.Z);
            AxisAlignedBox3d box = new AxisAlignedBox3d(g3Max - offset, g3Max + offset);
            box.Contain(g3Min - offset);
            box.Contain(g3Min + offset);

            return box;
        }
    }
}
