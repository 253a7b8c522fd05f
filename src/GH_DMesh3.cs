/*
 * Wraps a g3 DMesh3 as Grasshopper goo so it can travel through DMesh3Param, converting to and
 * from Rhino meshes on demand. Construction, and CastFrom from a DMesh3, take a copy, while CastTo
 * to DMesh3 returns the stored mesh itself. Preview, bounding box and baking each convert the mesh
 * to a new Rhino mesh on every call, so their cost grows with mesh size.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel.Types;
using G3ExtensionMethods;
using g3;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Rhino.DocObjects;

namespace Jellyfish
{
    public class GH_DMesh3 : GH_Goo<DMesh3>, IGH_PreviewData, IGH_BakeAwareData

    {
        public GH_DMesh3()
        {
            // Starts with an empty mesh that has per-vertex normals enabled and no colors, UVs or
            // triangle groups.
            this.Value = new DMesh3(true, false, false, false);
        }

        public GH_DMesh3(GH_DMesh3 goo)
        {
            // Copies the other mesh uncompacted, keeping normals, colors and UVs, so the two goo
            // objects do not share one DMesh3.
            this.Value = new DMesh3(goo.Value, false, true, true, true);
        }

        public GH_DMesh3(DMesh3 native)
        {
            this.Value = new DMesh3(native, false, true, true, true);
        }

        public override IGH_Goo Duplicate()
        {
            // Because it goes through the copying constructor, the duplicate owns a separate mesh.
            return new GH_DMesh3(this);
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override string TypeName
        {
            get { return "DMesh3"; }
        }

        public override string TypeDescription
        {
            get { return "DMesh3"; }
        }

        public override string ToString()
        {
            return "DMesh3 Mesh " + Value.ToRhinoMesh().ToString();
        }

        public override object ScriptVariable()
        {
            return Value;
        }

        public override bool CastFrom(object source)
        {
            if (source is DMesh3)
            {
                this.Value = new DMesh3(source as DMesh3, false, true, true, true);
                return true;
            }

            if (source is Rhino.Geometry.Mesh)
            {
                var sourcemesh = source as Rhino.Geometry.Mesh;
                this.Value = sourcemesh.ToDMesh3();
                return true;
            }
            if (source is GH_Mesh)
            {
                var mesh = source as GH_Mesh;
                this.Value = mesh.Value.ToDMesh3();
                return true;
            }

            else
                return false;

        }

        public override bool CastTo<Q>(ref Q target)
        {
            // IsAssignableFrom lets Q be DMesh3 or any type it derives from, including object, so
            // such targets receive the stored mesh without conversion.
            if (typeof(Q).IsAssignableFrom(typeof(DMesh3)))
            {
                object tar = this.Value;
                target = (Q)tar;
                return true;
            }
            // Rhino Mesh and GH_Mesh targets each get a freshly converted mesh.
            if (typeof(Q).IsAssignableFrom(typeof(Mesh)))
            {
                object tar = this.Value.ToRhinoMesh();
                target = (Q)tar;
                return true;
            }

            if (typeof(Q).IsAssignableFrom(typeof(GH_Mesh)))
            {
                object tar = new GH_Mesh(this.Value.ToRhinoMesh());
                target = (Q)tar;
                return true;
            }
            else
                return false;
        }

        public BoundingBox ClippingBox
        {
            // Passing true asks Rhino for an accurate box rather than a fast estimate.
            get { return this.Value.ToRhinoMesh().GetBoundingBox(true); }
        }

        public void DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
            args.Pipeline.DrawMeshShaded(this.Value.ToRhinoMesh(), args.Material);
        }

        public void DrawViewportWires(GH_PreviewWireArgs args)
        {
            // Wires are drawn only when Grasshopper's global mesh-edge preview setting is on.
            if (Grasshopper.CentralSettings.PreviewMeshEdges)
            {
                args.Pipeline.DrawMeshWires(this.Value.ToRhinoMesh(), args.Color);
            }
        }

        /// <summary>
        /// The mesh bakes into the passed document with the passed attributes.
        /// </summary>
        public bool BakeGeometry(Rhino.RhinoDoc doc, ObjectAttributes att, out Guid obj_guid)
        {
            Guid uid = new Guid();
            var mesh = new GH_Mesh(Value.ToRhinoMesh());
            // Baking is delegated to a temporary GH_Mesh; obj_guid is set from uid whether or not
            // baking succeeded.
            bool baked = mesh.BakeGeometry(doc, att, ref uid);
            obj_guid = uid;
            return baked;

        }
    }
}
