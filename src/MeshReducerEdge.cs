/*
 * Reduces a geometry3Sharp mesh by collapsing edges toward a target edge length rather than a
 * count. A copy of the input is validated and can optionally get fixed boundary edges and a
 * projection target built from its unreduced state. The copy is then reduced, compacted and
 * output, and the input mesh is not edited.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using g3;
using G3ExtensionMethods;
using Jellyfish.Properties;

namespace Jellyfish
{
    public class MeshReducerEdge : GH_Component
    {
        public MeshReducerEdge()
          : base("MeshReducerEdge", "ReducerEdge",
              "Mesh Reducer to Target Edge Length",
              "Jellyfish", "Utility")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
            // EdgeLength is registered without a default, unlike the other inputs, so the
            // component produces nothing until a length is supplied.
            pManager.AddNumberParameter("EdgeLength", "E", "Edge Length", GH_ParamAccess.item);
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
            double length = 0.1;
            bool fix = true;
            bool proj = false;
            bool inline = false;

            if (!DA.GetData(0, ref m)) return;
            if (!DA.GetData(1, ref length)) return;
            if (!DA.GetData(2, ref fix)) return;
            if (!DA.GetData(3, ref proj)) return;
            if (!DA.GetData(4, ref inline)) return;

            DMesh3 mesh = new DMesh3(true);
            // The copy keeps normals only, and the reducer edits it in place of the upstream mesh.
            mesh.Copy(m, true, false, false);

            // FailMode.Throw turns a failed check into an exception, so an invalid mesh never
            // reaches the reducer.
            if (mesh.CheckValidity(false, FailMode.Throw))
            {
                Reducer reducer = new Reducer(mesh);

                if (fix)
                {
                    // Constraints are created first because FixAllBoundaryEdges fills
                    // reducer.Constraints.
                    reducer.SetExternalConstraints(new MeshConstraints());
                    MeshConstraintUtil.FixAllBoundaryEdges(reducer.Constraints, mesh);
                }
                if (proj)
                {
                    // Snapshot taken before any collapse, so projection pulls vertices toward the
                    // original shape rather than the mesh being reduced.
                    var baseMesh = new DMesh3(mesh, false, true, true, true);
                    DMeshAABBTree3 baseTree = new DMeshAABBTree3(baseMesh);
                    // The tree must be built before it is used for projection.
                    baseTree.Build();
                    MeshProjectionTarget target = new MeshProjectionTarget(baseTree.Mesh, baseTree);
                    reducer.SetProjectionTarget(target);
                    if (inline)
                    {
                        reducer.ProjectionMode = Reducer.TargetProjectionMode.Inline;
                    }
                }

                // A larger length gives a coarser result, since collapsing is driven by edge
                // length rather than by a count.
                reducer.ReduceToEdgeLength(length);
                // Collapses leave gaps in IDs; compacting renumbers them densely before output.
                mesh.CompactInPlace(true);
                DA.SetData(0, mesh);
            }

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.ReducerE;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("736e5d1c-c3d9-49ed-a385-4635ffd3084e"); }
        }
    }
}
