/*
 * Outputs the bounding box reported by a bounded implicit function, converted from a g3
 * axis-aligned box into a Rhino box.
 */
using System;
using Grasshopper.Kernel;

using g3;
using G3ExtensionMethods;
using Rhino.Geometry;

using Jellyfish.Properties;

namespace Jellyfish.Utility
{
    public class GetFunctionBound : GH_Component
    {
        public GetFunctionBound()
          : base("GetFunctionBound", "GetFunctionBound",
              "Get Function Bound",
              "Jellyfish", "Utility")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBoxParameter("BoundingBox", "B", "Bounding Box", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d f = null;
            if (!DA.GetData(0, ref f)) return;
            
            // The raw bounds pass through without the whole-cell rounding or margin that the
            // adjusted-bound component applies, so this box need not line up with a sampling grid.
            Box box = f.Bounds().ToRhinoBox();
            DA.SetData(0, box);

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.BoundingBox;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("173e9e33-3a5b-4cc0-be9d-71890ea3b018"); }
        }
    }
}
