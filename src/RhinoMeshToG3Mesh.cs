/*
 * Converts a Rhino mesh into a geometry3Sharp DMesh3. Its vertices, faces and normals are
 * flattened into arrays, a DMesh3 is built from them, and the mesh is compacted before output.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

using g3;
using G3ExtensionMethods;

namespace Jellyfish
{
    public class RhinoMeshToG3Mesh : GH_Component
    {
        public RhinoMeshToG3Mesh()
          : base("RhinoMeshToG3Mesh", "RhinoMeshToG3Mesh",
              "Description",
              "Jellyfish", "G3")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Rhino Mesh", GH_ParamAccess.item);            
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Mesh", "M", "G3 Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh r = new Mesh();
            if (!DA.GetData(0, ref r)) return;
            // Vertex positions are flattened into x, y, z triples in single precision.
            float[] vs = r.Vertices.ToFloatArray();
            // Passing true splits each quad into two triangles, so the g3 mesh holds triangles
            // only.
            int[] faces = r.Faces.ToIntArray(true);
            float[] normals = r.Normals.ToFloatArray();
            DMesh3 mesh = DMesh3Builder.Build(vs, faces, normals);

            // Compacting makes the IDs dense before the mesh leaves the component.
            mesh.CompactInPlace(true);
            DA.SetData(0, mesh);
        }

        public override GH_Exposure Exposure
        {
            get
            {
                // Hidden exposure keeps the component off the ribbon.
                return GH_Exposure.hidden;
            }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("00dd674b-fe6c-4cab-a707-5a9bba4ce952"); }
        }
    }
}
