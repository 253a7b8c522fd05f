/*
 * Turns a Rhino mesh into a sampled signed-distance field and outputs it as an implicit function.
 * SolveInstance converts the mesh to a g3 DMesh3 and builds a MeshSignedDistanceGrid. The grid's
 * cell width is the mesh's largest bounding dimension divided by the CellSize input. After
 * computing the grid, it wraps the result in a trilinear interpolator that later components
 * evaluate.
 */
using Grasshopper.Kernel;
using System;
using Rhino.Geometry;
using G3ExtensionMethods;
using g3;

namespace Jellyfish
{
    public class ImplicitMeshGrid : GH_Component
    {
        #region Constructor
        public ImplicitMeshGrid()
          : base("ImplicitMeshGrid", "ImplicitMeshGrid",
              "Get Implict Function from Mesh, Sample Values from a Grid",
              "Jellyfish", "Function")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "Mesh", "Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("cellSize", "CS", "Cell size", GH_ParamAccess.item, 64);
            pManager.AddBooleanParameter("FullGrid", "F", "Compute full grid value", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitMeshGrid", "M", "ImplicitMeshGrid", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh meshGH = null;
            int cellSize = 64;
            bool full = false;
            if (!DA.GetData(0, ref meshGH)) { return; }
            if (!DA.GetData(1, ref cellSize)) { return; }
            if (!DA.GetData(2, ref full)) { return; }

            DMesh3 mesh = meshGH.ToDMesh3();

            // cellSize is the number of cells along the longest axis, not a width. For example, a
            // mesh 128 units across with cellSize 64 gives cells 2 units wide. The division is
            // done in floating point, so a cellSize of 0 gives an infinite width.
            double cellDiag = mesh.CachedBounds.MaxDim / cellSize;
            MeshSignedDistanceGrid levelSet = new MeshSignedDistanceGrid(mesh, cellDiag);
            // With FullGrid set, the grid is padded by a quarter of the bounding-box diagonal on
            // top of the mesh bounds. Every cell is then filled instead of using the default
            // compute mode.
            if (full)
            {
                levelSet.ExpandBounds = mesh.CachedBounds.Diagonal * 0.25;
                levelSet.ComputeMode = MeshSignedDistanceGrid.ComputeModes.FullGrid;
            }
            levelSet.Compute();
            // Grid and GridOrigin are read only after Compute, which fills them. The interpolator
            // therefore covers exactly the computed grid, including any expansion.
            DenseGridTrilinearImplicit meshImplicit = new DenseGridTrilinearImplicit(levelSet.Grid, levelSet.GridOrigin, levelSet.CellSize);

            DA.SetData(0, meshImplicit);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitMeshGrid;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("81eca49b-5384-4ad2-859f-75403d464e9e");
            }
        }
        #endregion
    }
}
