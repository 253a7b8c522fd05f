/*
 * Meshes an implicit function with marching cubes inside a user-supplied box rather than the
 * function's own bounds. SolveInstance turns the Rhino box into a g3 axis-aligned box from its
 * center and half extents. It derives the cube size from the longest side and Resolution, then
 * trims the box and optionally expands it. Finally it runs Generate and outputs the mesh and the
 * cube size.
 */
using Grasshopper.Kernel;
using System;
using Rhino.Geometry;
using g3;

namespace Jellyfish
{
    public class IsoSurfaceBoundary : GH_Component
    {
        #region Constructor
        public IsoSurfaceBoundary()
          : base("IsoSurfaceBoundary", "IsoSurfaceBoundary",
              "IsoSurface from Implicit functions with Boundary",
              "Jellyfish", "Generate")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(),"Function", "F", "Function", GH_ParamAccess.item);
            pManager.AddBoxParameter("Box", "B", "Bounding box", GH_ParamAccess.item, new Box(Plane.WorldXY, new Interval(0, 10), new Interval(0, 10), new Interval(0, 10)));
            pManager.AddIntegerParameter("Resolution", "R", "Resolution", GH_ParamAccess.item, 20);
            pManager.AddNumberParameter("IsoValue", "IV", "Iso Value", GH_ParamAccess.item,0);
            pManager.AddBooleanParameter("Parallel", "P", "Use parallel compute", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("ExpandBox", "EB", "Expand box", GH_ParamAccess.item, 0);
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
            // Only ImplicitFunction3d is required, since the bounds come from the Box input and
            // not from the function.
            ImplicitFunction3d function = null;
            Box box = new Box();
            int n = 20;
            double isovalue = 0;
            bool pl = true;
            int extendCell = 0;
            if (!DA.GetData(0, ref function)) { return; }
            if(!DA.GetData(1, ref box)) { return; }
            if (!DA.GetData(2, ref n)) { return; }
            if (!DA.GetData(3, ref isovalue)) { return; }
            if (!DA.GetData(4, ref pl)) { return; }
            if (!DA.GetData(5, ref extendCell)) { return; }

            Point3d center = box.Center;
            // Only the box's center and interval lengths are used. A rotated box plane is ignored,
            // and the sampled region is world-axis aligned around the same center. For example,
            // the default 10 by 10 by 10 box gives center (5,5,5) and half sizes of 5.
            AxisAlignedBox3d bbox = new AxisAlignedBox3d(new g3.Vector3d(center.X, center.Y, center.Z), (box.X.Max - box.X.Min) * 0.5, (box.Y.Max - box.Y.Min) * 0.5, (box.Z.Max - box.Z.Min) * 0.5);

            // With the default box and Resolution 20, the cube size is 10 / 20 = 0.5.
            double cellsize = bbox.MaxDim / n;
            // The max corner is moved in by one cube, so the default box spans 0 to 9.5 on each
            // axis before expansion.
            AxisAlignedBox3d bboxMC = new AxisAlignedBox3d(bbox.Min, new g3.Vector3d(bbox.Max.x - cellsize, bbox.Max.y - cellsize, bbox.Max.z - cellsize));

            MarchingCubes c = new MarchingCubes();
            c.Implicit = function;
            c.Bounds = bboxMC;
            c.CubeSize = cellsize;
            // Unlike IsoSurface, the box grows by ExpandBox cubes only, with no extra cube and no
            // iso-value term. With the default ExpandBox of 0, the trimmed box is sampled as it
            // is.
            c.Bounds.Expand(extendCell * c.CubeSize);
            c.IsoValue = isovalue;
            // With Parallel on, the function must cope with being evaluated from several threads
            // at once.
            c.ParallelCompute = pl;
            c.Generate();

            DA.SetData(0, new GH_DMesh3(c.Mesh));
            DA.SetData(1, cellsize);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get{return Properties.Resources.MeshGenerateB;}
        }

        public override Guid ComponentGuid
        {
            get {return new Guid("4dab24b9-c1bb-4d21-be40-e0d51aed7bcf");}
        }
        #endregion
    }
}
