/*
 * Meshes an implicit function with marching cubes over a box derived from the function's own
 * bounds. SolveInstance reads the function and settings, then sizes the cubes so the longest
 * bounds axis spans Resolution cells. It sets up MarchingCubes and runs Generate. The resulting
 * DMesh3 is output wrapped as GH_DMesh3, together with the cube size.
 */
using Grasshopper.Kernel;
using System;
using Rhino.Geometry;
using g3;

namespace Jellyfish
{
    public class IsoSurface : GH_Component
    {
        #region Constructor
        public IsoSurface()
          : base("IsoSurface", "IsoSurface",
              "IsoSurface from Implicit functions",
              "Jellyfish", "Generate")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(),"Function", "F", "Function", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Resolution", "R", "Resolution", GH_ParamAccess.item, 20);
            pManager.AddNumberParameter("IsoValue", "IV", "Iso Value", GH_ParamAccess.item,0);
            pManager.AddBooleanParameter("Parallel", "P", "Use parallel compute", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("ExpandBox", "EB", "Expand Box", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("CellSize", "CS", "Cell Size", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d function = null;
            int n = 20;
            double isovalue = 0;
            bool pl = true;
            int extendCell = 0;
            if (!DA.GetData(0, ref function)) { return; }
            if (!DA.GetData(1, ref n)) { return; }
            if (!DA.GetData(2, ref isovalue)) { return; }
            if (!DA.GetData(3, ref pl)) { return; }
            if (!DA.GetData(4, ref extendCell)) { return; }

            // The function must be bounded, because the sampling region comes from its Bounds.
            AxisAlignedBox3d bbox = function.Bounds();
            // For example, bounds 40 units on the longest axis with Resolution 20 give cubes 2
            // units wide. The shorter axes use the same cube size.
            double cellsize = bbox.MaxDim / n;
            // The max corner is pulled in by one cube on every axis. For example, bounds from 0 to
            // 40 become 0 to 38 before the expansion below.
            AxisAlignedBox3d bboxMC = new AxisAlignedBox3d(bbox.Min, new g3.Vector3d(bbox.Max.x - cellsize, bbox.Max.y - cellsize, bbox.Max.z - cellsize));

            MarchingCubes c = new MarchingCubes();
            c.Implicit = function;
            c.Bounds = bboxMC;
            c.CubeSize = cellsize;
            // Expand moves every side out by (ExpandBox + 1) cubes plus the iso value. With
            // ExpandBox 0, cube size 2 and iso 0.5, each side moves 2.5, so the max side ends at
            // 40.5. A negative iso value shrinks this margin.
            c.Bounds.Expand((extendCell + 1) * c.CubeSize + isovalue);
            c.IsoValue = isovalue;
            // When parallel compute is on, the function is queried from several threads at once.
            c.ParallelCompute = pl;
            c.Generate();

            DA.SetData(0, new GH_DMesh3(c.Mesh));
            DA.SetData(1, cellsize);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get{return Properties.Resources.MeshGenerate;}
        }

        public override Guid ComponentGuid
        {
            get {return new Guid("2cda91fb-6553-4c85-a424-a3210c5adae7");}
        }
        #endregion
    }
}
