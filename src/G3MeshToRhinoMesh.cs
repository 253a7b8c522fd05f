/*
 * Converts a geometry3Sharp DMesh3 into a Rhino mesh. A compacted copy of the input is walked
 * vertex by vertex and triangle by triangle, and its IDs are used directly as Rhino indices.
 * Normals are then computed before the result is output.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

using g3;
using G3ExtensionMethods;

namespace Jellyfish
{
    public class G3MeshToRhinoMesh : GH_Component
    {
        public G3MeshToRhinoMesh()
          : base("G3MeshToRhinoMesh", "G3MeshToRhinoMesh",
              "G3 Mesh To Rhino Mesh",
              "Jellyfish", "G3")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Mesh", "M", "G3 Mesh", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
           
            pManager.AddMeshParameter("Mesh", "M", "Rhino Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DMesh3 mesh = new DMesh3(true);
            // The placeholder mesh is replaced by the incoming value; if there is no input, the
            // method returns without setting any output.
            if (!DA.GetData(0, ref mesh)) return;

            Mesh rm = new Mesh();

            // Compacting makes vertex IDs run 0..n-1 in order, so the triangle indices below line
            // up with the Rhino vertex positions as they are added. A copy is compacted, so the
            // incoming mesh object keeps its IDs.
            mesh = new DMesh3(mesh);
            mesh.CompactInPlace(true);
            
            foreach (var v in mesh.Vertices())
            {
                rm.Vertices.Add(v.x, v.y, v.z);
            }
            foreach(var f in mesh.Triangles())
            {
                // Each g3 triangle becomes a three-index Rhino face, so the result holds only
                // triangles.
                rm.Faces.AddFace(f.a, f.b, f.c);
            }
                        
            rm.Normals.ComputeNormals();
            // Compact removes unreferenced vertices and reindexes the faces to match before
            // output.
            rm.Compact();
            DA.SetData(0, rm);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }
        public override GH_Exposure Exposure
        {
            get
            {
                // Hidden exposure keeps the component off the ribbon.
                return GH_Exposure.hidden;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("a28dec86-78ff-44df-814d-090b0ea05a30"); }
        }
    }
}
