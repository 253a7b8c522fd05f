/*
 * Reports a Rhino box's side lengths along its own X, Y and Z axes, together with its centre
 * point.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

using Jellyfish.Properties;

namespace Jellyfish.Utility
{
    public class GetBoxDimensions : GH_Component
    {
        public GetBoxDimensions()
          : base("GetBoxDimensions", "GetBoxDimensions",
              "Get Box Dimensions",
              "Jellyfish", "Utility")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBoxParameter("Box", "B", "Box", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("XDimension", "X", "X Dimension", GH_ParamAccess.item);
            pManager.AddNumberParameter("YDimension", "Y", "Y Dimension", GH_ParamAccess.item);
            pManager.AddNumberParameter("ZDimension", "Z", "Z Dimension", GH_ParamAccess.item);
            pManager.AddPointParameter("Center", "C", "Center", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Box box = new Box();
            // The empty box is replaced by the input; if there is no input, the method returns
            // before any output is set.
            if (!DA.GetData(0, ref box)) return;

            // The intervals are measured in the box's own plane, so a rotated box reports its side
            // lengths rather than world-axis extents; an interval from -2 to 3 gives 5.
            double xDimension = box.X.Max - box.X.Min;
            double yDimension = box.Y.Max - box.Y.Min;
            double zDimension = box.Z.Max - box.Z.Min;

            // Center is a world-space point, unlike the plane-relative intervals.
            Point3d center = box.Center;
            
            DA.SetData(0, xDimension);
            DA.SetData(1, yDimension);
            DA.SetData(2, zDimension);
            DA.SetData(3, center);
            
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.BoxDimension;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("3d1f2514-6e68-4b2a-9516-7e7813d7d2c8"); }
        }
    }
}
