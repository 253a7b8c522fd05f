/*
 * Rebuilds a mesh as an implicit surface. The input is sampled into a signed distance grid,
 * wrapped as a trilinearly interpolated field and re-meshed with marching cubes over slightly
 * enlarged bounds. One cube size drives both the grid and the marching cubes pass, and it is also
 * output.
 */
using Grasshopper.Kernel;
using System;

using g3;
using gs;

namespace Jellyfish
{
    public class QuickImplicitMesh : GH_Component
    {
        public QuickImplicitMesh()
          : base("QuickImplicitMesh", "QuickImplicitMesh",
              "Quick Implicit Mesh from existing mesh using marching cubes",
              "Jellyfish", "Generate")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("cellSize", "CS", "Cell size", GH_ParamAccess.item, 128);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("CellSize", "CS", "Cell Size", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DMesh3 mesh = null;
            int cellSize = 128;

            if (!DA.GetData(0, ref mesh)) return;
            if (!DA.GetData(1, ref cellSize)) return;

            // Grid spacing is the longest bounding-box side divided by the cell count. For
            // example, a mesh 10 units long with 128 gives 0.078125, so larger counts give finer,
            // heavier results.
            double cubeSize = mesh.CachedBounds.MaxDim / cellSize;

            var implicitObj = new MeshSignedDistanceGrid(mesh, cubeSize);
            implicitObj.Compute();

            // Interpolating the grid lets marching cubes query distances that fall between grid
            // samples.
            var denseImplicitObj = new DenseGridTrilinearImplicit(implicitObj.Grid, implicitObj.GridOrigin, implicitObj.CellSize);

            var mcubes = new MarchingCubes();       
            mcubes.Implicit = denseImplicitObj;
            mcubes.Bounds = mesh.CachedBounds;
            mcubes.CubeSize = cubeSize;
            // Padding by three cubes on each side keeps the surface near the mesh extents inside
            // the sampled region.
            mcubes.Bounds.Expand(3.0 * mcubes.CubeSize);
            mcubes.Generate();

            DA.SetData(0, new GH_DMesh3(mcubes.Mesh));
            DA.SetData(1, cubeSize);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshGenerateQ;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("f65dff99-09c8-45a2-aedc-afb721945f0d"); }
        }
    }
}
