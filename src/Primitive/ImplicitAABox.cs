/*
 * Turns any Rhino geometry into an ImplicitAxisAlignedBox3d that covers the geometry's world
 * axis-aligned bounding box. The geometry itself is not used after its bounds are taken, so a
 * curve, mesh or Brep with the same bounds gives the same output.
 */
using g3;
using G3ExtensionMethods;
using Grasshopper.Kernel;
using System;

namespace Jellyfish.Primitive
{
    public class ImplicitAABox : GH_Component
    {
        public ImplicitAABox() : base("ImplicitAABox", "ImplicitAABox", "Implicit Axis Aligned Box", "Jellyfish", "Primitive")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geo", "G", "Geo", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitAABox", "F", "ImplicitAABox", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Rhino.Geometry.GeometryBase g = null;

            // With no geometry supplied, the method returns and the output stays empty.
            if (!DA.GetData(0, ref g)) return;

            // Passing true asks Rhino for the accurate bounding box instead of a faster, possibly
            // looser estimate.
            Rhino.Geometry.BoundingBox bb = g.GetBoundingBox(true);

            g3.AxisAlignedBox3d aabox = bb.ToG3AABox();
            ImplicitAxisAlignedBox3d iaabox = new ImplicitAxisAlignedBox3d();
            iaabox.AABox = aabox;

            DA.SetData(0, iaabox);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.AABox;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("911ed127-4acf-42e0-b293-7d48bdca7b88"); }
        }
    }
}
