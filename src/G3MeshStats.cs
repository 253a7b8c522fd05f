/*
 * Grasshopper component that reads one DMesh3 from a DMesh3Param input and outputs its triangle,
 * edge and vertex counts.
 */
using System;

namespace Jellyfish
{
    public class G3MeshStats : Grasshopper.Kernel.GH_Component
    {
        public G3MeshStats()
          : base("G3MeshStats", "G3MeshStats",
              "G3 Mesh Stats, Get Mesh Face Count, Edge Count and Vertex Count",
              "Jellyfish", "Utility")
        {
        }
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", Grasshopper.Kernel.GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("FaceCount", "F", "Mesh Face Count", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddNumberParameter("EdgeCount", "E", "Mesh Edge Count", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddNumberParameter("Vertex", "V", "Mesh Vertex Count", Grasshopper.Kernel.GH_ParamAccess.item);
        }

        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            g3.DMesh3 _mesh = null;
            // If no mesh arrives, the solve ends with none of the three outputs set; the mesh
            // comes through the goo's cast, which hands over the wrapped mesh itself, and it is
            // only read here.
            if (!DA.GetData(0, ref _mesh)) return;

            // The triangle count is what the FaceCount output reports; for a tetrahedron this
            // gives 4 faces, 6 edges and 4 vertices.
            int _TriangleCount = _mesh.TriangleCount;
            int _EdgeCount = _mesh.EdgeCount;
            int _VertexCount = _mesh.VertexCount;

            DA.SetData(0, _TriangleCount);
            DA.SetData(1, _EdgeCount);
            DA.SetData(2, _VertexCount);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshState3;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("8037503b-fb0a-4322-9f63-8e5c529aa33f"); }
        }
    }
}
