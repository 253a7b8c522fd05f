/*
 * Converts geometry between g3 and RhinoCommon types in both directions: meshes, vectors, points,
 * axis-aligned and oriented boxes, and g3 curves to polylines. The mesh pair depends on compact g3
 * ids so vertex ids can serve as Rhino indices. The box pair maps Rhino's plane-plus-intervals
 * form onto g3's center-plus-half-extent form.
 */
using g3;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino;
using System.Collections.Generic;
using System.Linq;
using Rhino.FileIO;
using Vector3d = g3.Vector3d;

namespace G3ExtensionMethods
{
    public static class G3Extension
    {
        public static Mesh ToRhinoMesh(this DMesh3 dMesh)
        {
            Mesh mesh = new Mesh();
            // Vertices are appended in enumeration order, so a vertex's g3 id equals its Rhino
            // index only when the source mesh has no id gaps.
            foreach (var v in dMesh.Vertices())
            {
                mesh.Vertices.Add(v.x, v.y, v.z);
            }
            foreach (var tri in dMesh.Triangles())
            {
                mesh.Faces.AddFace(tri.a, tri.b, tri.c);
            }

            // Normals are computed after all faces exist, because vertex normals are derived from
            // the faces around each vertex.
            mesh.Normals.ComputeNormals();
            mesh.Compact();
            return mesh;
        }
        public static DMesh3 ToDMesh3(this Mesh mesh)
        {
            float[] verticesData = mesh.Vertices.ToFloatArray();
            // Passing true splits quad faces into two triangles, since the g3 mesh only stores
            // triangles.
            int[] triangleData = mesh.Faces.ToIntArray(true);
            float[] normalData = mesh.Normals.ToFloatArray();
            DMesh3 dmesh = DMesh3Builder.Build(verticesData, triangleData, normalData);
            // Compacting removes gaps in the vertex and triangle ids. ToRhinoMesh relies on this,
            // because it uses those ids directly as Rhino indices.
            dmesh.CompactInPlace(true);
            return dmesh;
        }

        public static Point3d ToPoint3d(this Vector3d pt)
        {
            Point3d rPt = new Point3d(pt.x, pt.y, pt.z);
            return rPt;
        }

        public static Rhino.Geometry.Vector3d ToRhinoVector3d(this Vector3d pt)
        {
            Rhino.Geometry.Vector3d rPt = new Rhino.Geometry.Vector3d(pt.x, pt.y, pt.z);
            return rPt;
        }

        public static Vector3d ToG3Vector3d(this Rhino.Geometry.Vector3d pt)
        {
            Vector3d g3Pt = new Vector3d(pt.X, pt.Y, pt.Z);
            return g3Pt;
        }

        public static Vector3d ToG3Vector3d(this Point3d pt)
        {
            Vector3d g3Pt = new Vector3d(pt.X, pt.Y, pt.Z);
            return g3Pt;
        }

        public static AxisAlignedBox3d ToG3AABox(this BoundingBox geo)
        {
            AxisAlignedBox3d box = new AxisAlignedBox3d(geo.Min.X, geo.Min.Y, geo.Min.Z, geo.Max.X, geo.Max.Y, geo.Max.Z);
            return box;
        }

        public static BoundingBox ToBoundingBox(this AxisAlignedBox3d geo)
        {
            BoundingBox box = new BoundingBox(geo.Min.x, geo.Min.y, geo.Min.z, geo.Max.x, geo.Max.y, geo.Max.z);
            return box;
        }

        public static Rhino.Geometry.Box ToRhinoBox(this AxisAlignedBox3d geo)
        {
            // The result is world-aligned, since it is built from a world-axis bounding box.
            Rhino.Geometry.Box box = new Rhino.Geometry.Box(geo.ToBoundingBox());
            return box;
        }

        public static Box3d ToG3Box3d(this Rhino.Geometry.Box rhinoBox)
        {
            // get info from rhino box
            var vectorX = new Vector3f(rhinoBox.Plane.XAxis.X, rhinoBox.Plane.XAxis.Y, rhinoBox.Plane.XAxis.Z);
            var vectorY = new Vector3f(rhinoBox.Plane.YAxis.X, rhinoBox.Plane.YAxis.Y, rhinoBox.Plane.YAxis.Z);
            var vectorZ = new Vector3f(rhinoBox.Plane.ZAxis.X, rhinoBox.Plane.ZAxis.Y, rhinoBox.Plane.ZAxis.Z);
            // The frame sits at the box center rather than the plane origin, because g3 boxes are
            // symmetric about their center while Rhino intervals may be offset from the plane
            // origin.
            var center = new Vector3f(rhinoBox.Center.X, rhinoBox.Center.Y, rhinoBox.Center.Z);

            // Axis and center values pass through single-precision floats here, so large
            // coordinates lose some precision.
            var frame = new Frame3f(center, vectorX, vectorY, vectorZ);

            // Each half-extent is half the interval length: an X interval of [1, 7] gives an
            // extent of 3 about the box center.
            var g3Box = new Box3d(frame, new Vector3d((rhinoBox.X.Max - rhinoBox.X.Min) * 0.5, ((rhinoBox.Y.Max - rhinoBox.Y.Min) * 0.5), ((rhinoBox.Z.Max - rhinoBox.Z.Min) * 0.5)));
            return g3Box;
        }

        public static Rhino.Geometry.Box ToRhinoBox(this Box3d g3Box)
        {
            var point3d = new Point3d(g3Box.Center[0], g3Box.Center[1], g3Box.Center[2]);
            var x = new Rhino.Geometry.Vector3d(g3Box.AxisX.x, g3Box.AxisX.y, g3Box.AxisX.z);
            var y = new Rhino.Geometry.Vector3d(g3Box.AxisY.x, g3Box.AxisY.y, g3Box.AxisY.z);

            // The plane's Z axis follows from X and Y, and the intervals are symmetric, so a Rhino
            // box round-tripped through Box3d keeps its shape but its plane origin moves to the
            // center.
            var rhinoPlane = new Rhino.Geometry.Plane(point3d, x, y);
            var xInterval = new Interval(-g3Box.Extent.x, g3Box.Extent.x);
            var yInterval = new Interval(-g3Box.Extent.y, g3Box.Extent.y);
            var zInterval = new Interval(-g3Box.Extent.z, g3Box.Extent.z);
            var rhinoBox = new Rhino.Geometry.Box(rhinoPlane, xInterval, yInterval, zInterval);
            return rhinoBox;
        }

        public static Rhino.Geometry.Polyline ToRhinoPolyline(this DCurve3 crv)
        {
            // convert vertices to rhino points
            var pts = new List<Point3d>();
            for (int i = 0; i < crv.VertexCount; i++)
            {
                pts.Add(crv.GetVertex(i).ToPoint3d());
            }
            // convert points into polyline format
            var polyline = new Rhino.Geometry.Polyline();
            polyline.AddRange(pts);
            // A closed curve repeats its first vertex at the end, since a polyline counts as
            // closed only when its endpoints coincide; four closed vertices yield five points.
            if (crv.Closed)
            {
                polyline.Add(crv.GetVertex(0).ToPoint3d());
            }

            return polyline;
        }
    }
}
