/*
 * Grasshopper component that takes a bounded implicit function, a source plane and a target plane,
 * then outputs an Orient3d object holding all three.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Operation
{
    public class Orient : GH_Component
    {
        public Orient() : base("Orient", "Orient", "Orient", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
            // Only the source plane has a default (world XY), so the target plane must be
            // connected.
            pManager.AddPlaneParameter("OriginalPlane", "Ori", "Original Plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddPlaneParameter("TargetPlane", "Tar", "Target Plane", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d f = null;
            Plane originalPlane = new Plane();
            Plane targetPlane = new Plane();

            if (!DA.GetData(0, ref f)) { return; }
            if (!DA.GetData(1, ref originalPlane)) { return; }
            // Reading stops at the first input that fails, so a missing target plane leaves the
            // output empty.
            if (!DA.GetData(2, ref targetPlane)) { return; }
            DA.SetData(0, new Orient3d()
            {
                Function = f,
                OriginalPlane = originalPlane,
                TargetPlane = targetPlane
            });
        }

        protected override Bitmap Icon => Properties.Resources.Orient;

        public override Guid ComponentGuid => new Guid("3defc40c-92d5-4b8d-bff8-ab9e57a8031b");
    }
}
