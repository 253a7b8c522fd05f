/*
 * Meshes a surface defined by a text formula. SolveInstance parses the Expression input with
 * MathNet.Symbolics into a SymbolicExpression and stores it on a Function3D, which serves as the
 * implicit function. The marching-cubes setup matches IsoSurfaceBoundary: an axis-aligned box from
 * the Box input's center and extents, and a cube size from its longest side divided by Resolution.
 * The max corner is trimmed by one cube and the box is expanded by ExpandBox cubes. The mesh and
 * cube size are output.
 */
using Grasshopper.Kernel;
using System;
using Rhino.Geometry;
using g3;
using MathNet.Symbolics;

namespace Jellyfish
{
    public class IsoSurfaceExpression : GH_Component
    {
        #region Constructor
        public IsoSurfaceExpression()
          : base("IsoSurfaceExpression", "IsoSurfaceExpression",
              "IsoSurface from math equation",
              "Jellyfish", "Generate")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Expression", "E", "Expression", GH_ParamAccess.item);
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
            string expression = "";
            Box box = new Box();
            int n = 20;
            double isovalue = 0;
            bool pl = true;
            int extendCell = 0;
            // Expression has no default, so nothing is parsed or meshed until text is connected.
            if (!DA.GetData(0, ref expression)) { return; }
            if(!DA.GetData(1, ref box)) { return; }
            if (!DA.GetData(2, ref n)) { return; }
            if (!DA.GetData(3, ref isovalue)) { return; }
            if (!DA.GetData(4, ref pl)) { return; }
            if (!DA.GetData(5, ref extendCell)) { return; }

            Point3d center = box.Center;
            // The box plane's rotation plays no part; only its center and the lengths of its three
            // intervals are used.
            AxisAlignedBox3d bbox = new AxisAlignedBox3d(new g3.Vector3d(center.X, center.Y, center.Z), (box.X.Max - box.X.Min) * 0.5, (box.Y.Max - box.Y.Min) * 0.5, (box.Z.Max - box.Z.Min) * 0.5);

            // For example, a 10 by 20 by 5 box with Resolution 20 gives cubes of 20 / 20 = 1 unit
            // on every axis.
            double cellsize = bbox.MaxDim / n;
            AxisAlignedBox3d bboxMC = new AxisAlignedBox3d(bbox.Min, new g3.Vector3d(bbox.Max.x - cellsize, bbox.Max.y - cellsize, bbox.Max.z - cellsize));

            // The formula is parsed once per solve and the parsed form is then reused for every
            // sample point.
            SymbolicExpression se = SymbolicExpression.Parse(expression);
            Function3D function = new Function3D();
            // expressionP must be set before Generate, because that is when the marching cubes
            // query the function.
            function.expressionP = se;

            MarchingCubes c = new MarchingCubes();
            c.Implicit = function;
            c.Bounds = bboxMC;
            c.CubeSize = cellsize;
            // Only ExpandBox cubes are added on each side. For example, ExpandBox 2 with 1-unit
            // cubes moves every side out by 2.
            c.Bounds.Expand(extendCell * c.CubeSize);
            c.IsoValue = isovalue;
            // With Parallel on, the parsed expression is evaluated from several threads at once.
            c.ParallelCompute = pl;
            c.Generate();

            DA.SetData(0, new GH_DMesh3(c.Mesh));
            DA.SetData(1, cellsize);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get{return Properties.Resources.MeshGenerateE;}
        }

        public override Guid ComponentGuid
        {
            get {return new Guid("3c740f62-40bd-4e4b-8aba-14aec3e27519");}
        }
        #endregion
    }
}
