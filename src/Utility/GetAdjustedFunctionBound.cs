/*
 * Derives a sampling grid for a bounded implicit function. The cell size is the largest side of
 * its bounds divided by the resolution, and each axis gets the fewest whole cells that cover the
 * raw box. The box is then rebuilt from its minimum corner to fit those cells exactly, and an
 * optional margin of whole cells is added on every side. The box, cell size and per-axis counts
 * are output together, so they describe the same grid.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;

using g3;
using G3ExtensionMethods;
using Rhino.Geometry;

using Jellyfish.Properties;

namespace Jellyfish.Utility
{
    public class GetAdjustedFunctionBound : GH_Component
    {
        public GetAdjustedFunctionBound()
          : base("GetAdjustedFunctionBound", "GetAdjustedFunctionBound",
              "GetAdjustedFunctionBound",
              "Jellyfish", "Utility")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Resolution", "R", "Resolution", GH_ParamAccess.item, 20);
            pManager.AddIntegerParameter("ExpandBox", "EB", "Expand Box", GH_ParamAccess.item, 0);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBoxParameter("BoundingBox", "B", "Bounding Box", GH_ParamAccess.item);
            pManager.AddNumberParameter("CellSize", "CS", "Cell Size", GH_ParamAccess.item);
            pManager.AddIntegerParameter("XCount", "XC", "Cell Count in X Direction", GH_ParamAccess.item);
            pManager.AddIntegerParameter("YCount", "YC", "Cell Count in Y Direction", GH_ParamAccess.item);
            pManager.AddIntegerParameter("ZCount", "ZC", "Cell Count in Z Direction", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d f = null;
            int resolution  = 20;
            int expandBoxCount = 0;
            if (!DA.GetData(0, ref f)) return;
            if (!DA.GetData(1, ref resolution)) return;
            if (!DA.GetData(2, ref expandBoxCount)) return;

            AxisAlignedBox3d rawBounds = f.Bounds();
            // With raw bounds of 10 by 5 by 5 and a resolution of 20, the largest side 10 gives a
            // cell size of 0.5.
            double cellSize = rawBounds.MaxDim / resolution;
            // Shrinking the max by one cell, rounding up and adding 1 gives each axis the fewest
            // cells that cover the raw extent; the small tolerance keeps rounding noise from adding
            // a cell. With the numbers above, (9.5 / 0.5) + 1 gives 20 cells in X and
            // (4.5 / 0.5) + 1 gives 10 in Y and Z.
            AxisAlignedBox3d box = new AxisAlignedBox3d(rawBounds.Min, 
                new g3.Vector3d(rawBounds.Max.x - cellSize, rawBounds.Max.y - cellSize, rawBounds.Max.z - cellSize));
            
            int xAll = (int)Math.Ceiling(box.Width / cellSize - 1e-9) + 1;
            int yAll = (int)Math.Ceiling(box.Height / cellSize - 1e-9) + 1;
            int zAll = (int)Math.Ceiling(box.Depth / cellSize - 1e-9) + 1;

            // The adjusted box starts at the raw minimum and spans whole cells, so it covers the
            // raw box; in the example it is again 10 by 5 by 5.
            AxisAlignedBox3d adjustedBounds =
                 new AxisAlignedBox3d(rawBounds.Min,
               new g3.Vector3d(rawBounds.Min.x + xAll * cellSize,
               rawBounds.Min.y + yAll * cellSize, rawBounds.Min.z + zAll * cellSize));

            // Expand grows every side by the margin, so each count gains two cells per margin
            // step; in the example a margin of 2 widens each side by 1.0 and gives 24, 14 and 14
            // cells.
            adjustedBounds.Expand(expandBoxCount * cellSize);
            int adjustedXAll = xAll + 2 * expandBoxCount;
            int adjustedYAll = yAll + 2 * expandBoxCount;
            int adjustedZAll = zAll + 2 * expandBoxCount;
            
            Box adjustedBound = adjustedBounds.ToRhinoBox();
            
            DA.SetData(0, adjustedBound);
            DA.SetData(1, cellSize);
            DA.SetData(2, adjustedXAll);
            DA.SetData(3, adjustedYAll);
            DA.SetData(4, adjustedZAll);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.BoundingBoxA;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("c49706ac-479d-4d2b-af8b-72a442ae32da"); }
        }
    }
}
