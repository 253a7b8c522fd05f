/*
 * Joins a list of bounded implicit functions into one union. SolveInstance collects the list, sets
 * it as the children of a new ImplicitNaryUnion3d and outputs that object. The combined field is
 * only computed when a later component samples it.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using g3;

namespace Jellyfish
{
    public class ImplicitNaryUnion : GH_Component
    {
        #region Constructor
        public ImplicitNaryUnion()
          : base("ImplicitNaryUnion", "ImplicitNaryUnion",
              "Implicit N Array Union",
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
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitNaryUnion", "F", "ImplicitNaryUnion", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<BoundedImplicitFunction3d> functions = new List<BoundedImplicitFunction3d>();
            // With list access, every incoming function is gathered in one call, so a single union
            // covers them all.
            if (!DA.GetDataList(0, functions)) { return; }

            ImplicitNaryUnion3d function = new ImplicitNaryUnion3d();
            // The list itself is assigned, so the union keeps references to the same input
            // function objects.
            function.Children = functions;
            DA.SetData(0, function);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ImplicitUnionN; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("3ca98f96-32ab-4479-ad3f-7dcb4a588a88"); }
        }
        #endregion
    }
}
