/*
 * Decimates a geometry3Sharp mesh until it reaches a target vertex count, with a default of 1000.
 * A validated copy of the input goes to a Reducer, optionally with fixed boundary edges and a
 * projection target made from the unreduced copy. The copy is then reduced, compacted and output,
 * leaving the incoming mesh untouched.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using g3;
using G3ExtensionMethods;
using Jellyfish.Properties;

namespace Jellyfish
{
    public class MeshReducerVertex : GH_Component
    {
        public MeshReducerVertex()
          : base("MeshReducerVertex", "ReducerVertex",
              "Mesh Reducer to Target Vertex Count",
              "Jellyfish", "Utility")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("VertexCount", "C", "Vertex Count", GH_ParamAccess.item, 1000);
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
            int count = 1000;
            bool fix = true;
            bool proj = false;
            bool inline = false;

            if (!DA.GetData(0, ref m)) return;
            if (!DA.GetData(1, ref count)) return;
            if (!DA.GetData(2, ref fix)) return;
            if (!DA.GetData(3, ref proj)) return;
            if (!DA.GetData(4, ref inline)) return;

            DMesh3 mesh = new DMesh3(true);
            // Normals are copied but colours and UVs are not; all later edits apply to this copy.
            mesh.Copy(m, true, false, false);

            // FailMode.Throw makes an invalid mesh raise an exception instead of being reduced.
            if (mesh.CheckValidity(false, FailMode.Throw))
            {
                Reducer reducer = new Reducer(mesh);

                if (fix)
                {
                    // The constraint set must be attached first, because FixAllBoundaryEdges
                    // writes into reducer.Constraints.
                    reducer.SetExternalConstraints(new MeshConstraints());
                    MeshConstraintUtil.FixAllBoundaryEdges(reducer.Constraints, mesh);
                }
                if (proj)
                {
                    // This copy is taken before reduction, so it preserves the original surface as
                    // the projection target.
                    var baseMesh = new DMesh3(mesh, false, true, true, true);
                    DMeshAABBTree3 baseTree = new DMeshAABBTree3(baseMesh);
                    baseTree.Build();
                    MeshProjectionTarget target = new MeshProjectionTarget(baseTree.Mesh, baseTree);
                    reducer.SetProjectionTarget(target);
                    if (inline)
                    {
                        // Otherwise the reducer's default projection mode stays in effect.
                        reducer.ProjectionMode = Reducer.TargetProjectionMode.Inline;
                    }
                }

                reducer.ReduceToVertexCount(count);
                // Compacting closes the ID gaps left by collapses before the mesh is output.
                mesh.CompactInPlace(true);
                DA.SetData(0, mesh);
            }

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.ReducerV;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("e8b1ef26-6731-4765-980e-f70780bcd961"); }
        }
    }
}
