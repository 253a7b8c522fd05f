/*
 * Wraps a Rhino box as an ImplicitBox3d. Unlike ImplicitAABox and Diamond, which pass bounding
 * boxes, this component hands the Box value itself, plane included, to ToG3Box3d and stores the
 * result on the implicit object.
 */
using g3;
using G3ExtensionMethods;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;

namespace Jellyfish.Primitive
{
    public class ImplicitBox : GH_Component
    {
        public ImplicitBox() : base("ImplicitBox", "ImplicitBox", "Implicit Box", "Jellyfish", "Primitive")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBoxParameter("Box", "B", "Box", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitBox", "F", "ImplicitBox", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Box b = new Box();

            // With no box connected, the method returns and the output stays empty.
            if (!DA.GetData(0, ref b)) return;

            g3.Box3d box = b.ToG3Box3d();
            ImplicitBox3d iBox = new ImplicitBox3d();
            iBox.Box = box;

            DA.SetData(0, iBox);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.Box;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("99ad251f-b661-48d2-a260-92c516e12297"); }
        }
    }
}
