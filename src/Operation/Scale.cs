/*
 * Grasshopper component that reads a bounded implicit function, a center point and a single scale
 * factor, then outputs a Scale3d object built from them.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Operation
{
    public class Scale : GH_Component
    {
        public Scale() : base("Scale", "Scale", "Scale", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
            // Defaults of the world origin and a factor of 1.0 mean only the function input must
            // be connected.
            pManager.AddPointParameter("Center", "C", "Scale Center", GH_ParamAccess.item, Point3d.Origin);
            pManager.AddNumberParameter("ScaleFactor", "S", "Scale Factor", GH_ParamAccess.item, 1.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d f = null;
            Point3d center = new Point3d();
            double scaleFactor = 1;

            if (!DA.GetData(0, ref f)) { return; }
            if (!DA.GetData(1, ref center)) { return; }
            // The scale factor is not checked here, so 0 or negative values reach Scale3d as
            // given.
            if (!DA.GetData(2, ref scaleFactor)) { return; }
            DA.SetData(0, new Scale3d()
            {
                Function = f,
                ScaleFactor = scaleFactor,
                Center = center
            });
        }

        protected override Bitmap Icon => Properties.Resources.Scale;

        public override Guid ComponentGuid => new Guid("61bb233e-fb53-4de1-92bd-02f17757b0ec");
    }
}
