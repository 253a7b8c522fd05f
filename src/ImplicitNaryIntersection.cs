/*
 * Intersects a list of bounded implicit functions into one. SolveInstance gathers the list and
 * hands it to a new ImplicitNaryIntersection3d as its children, then outputs that object. No
 * sampling happens here; the result is evaluated later, for instance by an IsoSurface component.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using g3;

namespace Jellyfish
{
    public class ImplicitNaryIntersection : GH_Component
    {
        #region Constructor
        public ImplicitNaryIntersection()
          : base("ImplicitNaryIntersection", "ImplicitNaryIntersection",
              "Implicit N Array Intersection",
              "Jellyfish", "Operation")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Functions", "F", "Functions", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitNaryIntersection", "F", "ImplicitNaryIntersection", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<BoundedImplicitFunction3d> functions = new List<BoundedImplicitFunction3d>();
            // With list access, all incoming functions arrive in one call. One intersection
            // therefore covers the whole list rather than one being made per item.
            if (!DA.GetDataList(0, functions)) { return; }

            ImplicitNaryIntersection3d function = new ImplicitNaryIntersection3d();
            // Children refers to the same list object, so the input functions are shared, not
            // duplicated.
            function.Children = functions;
            DA.SetData(0, function);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ImplicitIntersectionN; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("0ec14ba0-4050-4ac3-a511-d7d549ad3e08"); }
        }
        #endregion
    }
}
