/*
 * Reports the shortest, longest and mean edge length of a g3 mesh. All three come from one call to
 * the g3 MeshQueries helper and are written to three number outputs in that order.
 */
using System;

using g3;
using Grasshopper.Kernel;

namespace Jellyfish
{
    public class G3MeshEdgeStats : GH_Component
    {
        public G3MeshEdgeStats()
        : base("G3MeshEdgeStats", "G3MeshEdgeStats",
            "G3 Mesh Edge Stats" + ", " + "Get Min. Edge Length, Max. Edge Length and Average Edge Length",
            "Jellyfish", "Utility")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("min", "min", "Min. Edge Length", GH_ParamAccess.item);
            pManager.AddNumberParameter("max", "max", "Max. Edge Length", GH_ParamAccess.item);
            // Output indices 0, 1 and 2 match the order in which SolveInstance writes min, max and
            // average.
            pManager.AddNumberParameter("ave", "ave", "Average Edge Length", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DMesh3 mesh = null;
            // With no mesh supplied, the solve returns early and all three outputs stay empty.
            if (!DA.GetData(0, ref mesh)) return;

            double minEdge;
            double maxEdge;
            double avEdge;

            // The three lengths come back together through out parameters. For a mesh whose edges
            // measure 1, 2 and 3, the outputs would be 1, 3 and 2.
            MeshQueries.EdgeLengthStats(mesh, out minEdge, out maxEdge, out avEdge);

            DA.SetData(0, minEdge);
            DA.SetData(1, maxEdge);
            DA.SetData(2, avEdge);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshEdgeStat;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("57e5e5e7-d661-4b8f-aa03-a0b9c0ccff16"); }
        }
    }
}
