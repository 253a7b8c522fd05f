/*
 * Repairs a Rhino mesh with a fixed sequence of RhinoCommon operations and outputs the repaired
 * copy. SolveInstance removes degenerate faces and, if asked, merges identical vertices. It then
 * makes face orientation consistent and recomputes normals.
 */
using Grasshopper.Kernel;
using System;
using Rhino.Geometry;
using G3ExtensionMethods;

namespace Jellyfish
{
    public class MeshQuickFixInvalid : GH_Component
    {
        #region Constructor
        public MeshQuickFixInvalid()
          : base("MeshQuickFixInvalid", "MeshQuickFixInvalid",
              "Mesh Quick Fix Invalid",
              "Jellyfish", "Utility")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddBooleanParameter("MergeVertices", "MV", "Merge Identical Vertices", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh meshGH = null;
            bool mergeVertices = false;
            if (!DA.GetData(0, ref meshGH)) { return; }
            if (!DA.GetData(1, ref mergeVertices)) { return; }

            // The fixes edit the mesh in place, so they run on a copy and the upstream mesh is
            // left unchanged.
            meshGH = (Mesh)meshGH.Duplicate();
            // Culling runs first, so the merge and orientation steps only see the faces that
            // remain.
            meshGH.Faces.CullDegenerateFaces();
            if (mergeVertices)
            {
                // The two true arguments ignore normals and any additional vertex data when
                // comparing. Vertices at the same position therefore merge even if their normals,
                // texture coordinates or colors differ.
                meshGH.Vertices.CombineIdentical(true, true);
            }
            // UnifyNormals can flip faces to agree in orientation. RebuildNormals recomputes the
            // normals from the resulting winding, so it must come after.
            meshGH.UnifyNormals();
            meshGH.RebuildNormals();

            DA.SetData(0, meshGH);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.FixInvalid;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("1fcde65c-0396-4200-b21a-a359a5587490");
            }
        }
        #endregion
    }
}
