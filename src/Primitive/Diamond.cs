/*
 * Builds a Diamand3d implicit function from a Rhino box and three numbers Fx, Fy and Fz, and emits
 * it as an implicit function. The box is reduced to its world axis-aligned bounding box before
 * conversion to g3, so a rotated box gives the larger aligned region that encloses it. Inputs are
 * read in order, and any failed read leaves the output unset.
 */
using g3;
using G3ExtensionMethods;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;

namespace Jellyfish.Primitive
{
    public class Diamond : GH_Component
    {
        public Diamond() : base("Diamond", "Diamond", "Diamond", "Jellyfish", "Primitive")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBoxParameter("BoundingBox", "Box", "Bounding Box", GH_ParamAccess.item);
            // Fx, Fy and Fz default to 1 and are passed to Diamand3d unchanged; no range is
            // checked here.
            pManager.AddNumberParameter("Fx", "Fx", "Fx", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Fy", "Fy", "Fy", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Fz", "Fz", "Fz", GH_ParamAccess.item, 1);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Diamand", "D", "Diamand", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Input
            Box b = new Box();
            double fX = 1;
            double fY = 1;
            double fZ = 1;


            if (!DA.GetData(0, ref b)) return;
            if (!DA.GetData(1, ref fX)) return;
            if (!DA.GetData(2, ref fY)) return;
            if (!DA.GetData(3, ref fZ)) return;

            // Box.BoundingBox drops the box orientation, so only the aligned extents reach
            // Diamand3d.
            AxisAlignedBox3d aabox = b.BoundingBox.ToG3AABox();
            Diamand3d aabf = new Diamand3d();
            aabf.BoundingBox = aabox;
            aabf.Fx = fX;
            aabf.Fy = fY;
            aabf.Fz = fZ;

            DA.SetData(0, aabf);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.Diamond;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("43136747-d1c5-4881-9f35-cfcd2a9ee509"); }
        }
    }
}
