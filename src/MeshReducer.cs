/*
 * Decimates a geometry3Sharp mesh to a target triangle count. The input is copied, checked for
 * validity and handed to a Reducer, which is configured before the reduction runs. Two options can
 * be set first: fixed boundary edges through external constraints, and projection onto a spatial
 * tree built from a snapshot of the unreduced mesh. The reduced mesh is compacted and output, and
 * the incoming mesh is not edited.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using g3;
using G3ExtensionMethods;
using Jellyfish.Properties;

namespace Jellyfish
{
    public class MeshReducer : GH_Component
    {
        public MeshReducer()
          : base("MeshReducer", "Reducer",
              "Mesh Reducer to Target Face Count",
              "Jellyfish", "Utility")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Count", "C", "Face Count", GH_ParamAccess.item, 500);
            pManager.AddBooleanParameter("FixedBoundary", "Fixed", "Fixed Boundary Edges", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Project", "P", "Project to Mesh", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Inline", "I", "Project Inline", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DMesh3 m = null;
            int count = 500;
            bool fix = true;
            bool proj = false;
            bool inline = false;

            if (!DA.GetData(0, ref m)) return;
            if (!DA.GetData(1, ref count)) return;
            if (!DA.GetData(2, ref fix)) return;
            if (!DA.GetData(3, ref proj)) return;
            if (!DA.GetData(4, ref inline)) return;

            DMesh3 mesh = new DMesh3(true);
            // Copying into a fresh mesh keeps normals but drops colours and UVs, and the reducer
            // then edits this copy rather than the upstream object.
            mesh.Copy(m, true, false, false);

            // With FailMode.Throw a failed validity check raises an exception, so an invalid input
            // stops the solve instead of reaching the reducer.
            if (mesh.CheckValidity(false, FailMode.Throw))
            {
                Reducer reducer = new Reducer(mesh);

                if (fix)
                {
                    // Constraints must be attached before boundary edges are fixed, because
                    // FixAllBoundaryEdges writes into reducer.Constraints.
                    reducer.SetExternalConstraints(new MeshConstraints());
                    MeshConstraintUtil.FixAllBoundaryEdges(reducer.Constraints, mesh);
                }
                if (proj)
                {
                    // The projection target is a separate copy taken before any collapse, so
                    // vertices are pulled back to the original surface rather than to the
                    // shrinking mesh.
                    var baseMesh = new DMesh3(mesh, false, true, true, true);
                    DMeshAABBTree3 baseTree = new DMeshAABBTree3(baseMesh);
                    // Build must run before the tree can answer projection queries.
                    baseTree.Build();
                    MeshProjectionTarget target = new MeshProjectionTarget(baseTree.Mesh, baseTree);
                    reducer.SetProjectionTarget(target);
                    if (inline)
                    {
                        // Without this switch the reducer keeps its default projection mode.
                        reducer.ProjectionMode = Reducer.TargetProjectionMode.Inline;
                    }
                }
                                
                reducer.ReduceToTriangleCount(count);
                // Collapses leave gaps in vertex and triangle IDs; compacting renumbers them
                // densely so downstream components see IDs 0..n-1.
                mesh.CompactInPlace(true);
                DA.SetData(0, mesh);
            }
            
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.Reducer;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("f0da50d3-8959-47fe-acf9-e1aacf72c8f5"); }
        }
    }
}
