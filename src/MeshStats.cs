/*
 * Reports the face, topology edge and vertex counts of a Rhino mesh as three outputs.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

using Jellyfish.Properties;

namespace Jellyfish
{
    public class MeshStats : GH_Component
    {
        public MeshStats()
          : base("MeshStats", "MeshStats",
              "Rhino Mesh Stats, Get Mesh Face Count, Edge Count and Vertex Count",
              "Jellyfish", "Utility")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("FaceCount", "F", "Mesh Face Count", GH_ParamAccess.item);
            pManager.AddNumberParameter("EdgeCount", "E", "Mesh Edge Count", GH_ParamAccess.item);
            pManager.AddNumberParameter("Vertex", "V", "Mesh Vertex Count", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh m = null;
            if (!DA.GetData(0, ref m)) return;

            // Quads and triangles each count as one face.
            int faceCount = m.Faces.Count;
            // Topology edges are built on topology vertices, which merge coincident positions, so
            // an unwelded cube of six quads gives 24 vertices and 6 faces but 12 edges.
            int edgeCount = m.TopologyEdges.Count;
            // This count includes duplicate vertices at the same position, so it can exceed what
            // the edge count suggests.
            int vertexCount = m.Vertices.Count;
                
            DA.SetData(0, faceCount);
            DA.SetData(1, edgeCount);
            DA.SetData(2, vertexCount);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.MeshStat;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("78221e95-0a0c-4695-bc56-6ae840621f69"); }
        }
    }
}
