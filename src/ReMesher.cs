/*
 * Remeshes a geometry3Sharp mesh toward a uniform edge length by running a fixed number of
 * remeshing passes. A copy of the input is configured with normal-flip prevention, the target
 * length and the smoothing speed. Boundary edges can optionally be fixed, and vertices can
 * optionally be projected back onto the input shape. The copy then goes through the passes and is
 * compacted and output, and the input mesh is not edited.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using g3;
using G3ExtensionMethods;
using Jellyfish.Properties;

namespace Jellyfish
{
    public class ReMesher : GH_Component
    {
        public ReMesher()
          : base("ReMesher", "ReMesher",
              "ReMesher",
              "Jellyfish", "Utility")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Length", "L", "Edge Length", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("Interation", "I", "Interation", GH_ParamAccess.item, 20);
            pManager.AddNumberParameter("SmoothSpeed", "SP", "Smooth Speed", GH_ParamAccess.item, 0.2);
            pManager.AddBooleanParameter("Fixed", "F", "Fixed edges", GH_ParamAccess.item, true);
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
            double length = 10;
            // GetData overwrites these locals; an unconnected input supplies its registered
            // default of 10, 20 or 0.2 instead.
            int iterate = 10;
            double speed = 0.5;
            bool fix = true;
            bool proj = false;
            bool inline = false;

            if (!DA.GetData(0, ref m)) return;
            if (!DA.GetData(1, ref length)) return;
            if (!DA.GetData(2, ref iterate)) return;
            if (!DA.GetData(3, ref speed)) return;
            if (!DA.GetData(4, ref fix)) return;
            if (!DA.GetData(5, ref proj)) return;
            if (!DA.GetData(6, ref inline)) return;

            DMesh3 mesh = new DMesh3(true);
            mesh.Copy(m, true, false, false);

            if (mesh.CheckValidity(false, FailMode.Throw))
            {
                Remesher remesher = new Remesher(mesh);

                // Rejecting operations that flip triangle normals keeps the surface from folding
                // over during splits, collapses and flips.
                remesher.PreventNormalFlips = true;
                remesher.SetTargetEdgeLength(length);
                // SmoothSpeedT scales how far each pass's smoothing step moves vertices.
                remesher.SmoothSpeedT = speed;
                if (fix)
                {
                    // This overload attaches its own constraint set to the remesher, so no
                    // separate SetExternalConstraints call is needed here.
                    MeshConstraintUtil.FixAllBoundaryEdges(remesher);
                }
                if (proj)
                {
                    // Auto builds its spatial tree on a copy of the working mesh, so vertices are
                    // projected back onto the input surface while the mesh changes.
                    remesher.SetProjectionTarget(MeshProjectionTarget.Auto(mesh));
                    if (inline)
                    {
                        // Without this switch the remesher's default projection mode applies.
                        remesher.ProjectionMode = Remesher.TargetProjectionMode.Inline;
                    }
                }
                                

                // Each iteration runs one full pass; with an iteration count of 0 or less no pass
                // runs, and the output is just the copied, compacted input.
                for (int i = 0; i < iterate; i++)
                {
                    remesher.BasicRemeshPass();
                }
                // Passes leave gaps in vertex and triangle IDs; compaction renumbers them densely
                // before output.
                mesh.CompactInPlace(true);
                DA.SetData(0, mesh);
            }

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.Remesher;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("e3b59ec6-7311-4fe3-ada9-747bc3eafbf5"); }
        }
    }
}
