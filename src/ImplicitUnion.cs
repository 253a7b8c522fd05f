/*
 * Joins exactly two bounded implicit functions with a union. SolveInstance reads A and B, assigns
 * them to a new ImplicitUnion3d and outputs it. The combined field is computed only when something
 * downstream samples it. The ImplicitNaryUnion component does the same for a whole list of
 * functions.
 */
using Grasshopper.Kernel;
using System;
using g3;

namespace Jellyfish
{
    public class ImplicitUnion : GH_Component
    {
        #region Constructor
        public ImplicitUnion()
          : base("ImplicitUnion", "ImplicitUnion",
              "Implicit Union",
              "Jellyfish", "Operation")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionA", "A", "Function A", GH_ParamAccess.item);
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionB", "B", "Function B", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitUnion", "F", "ImplicitUnion", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d functionA = null;
            BoundedImplicitFunction3d functionB = null;
            // Both inputs use item access. With lists on each side, Grasshopper matches them
            // pairwise and builds one union per pair.
            if (!DA.GetData(0, ref functionA)) { return; }
            if (!DA.GetData(1, ref functionB)) { return; }

            ImplicitUnion3d function = new ImplicitUnion3d();
            // The input objects are referenced, not copied, so the union shares them with upstream
            // components.
            function.A = functionA;
            function.B = functionB;
            DA.SetData(0, function);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ImplicitUnion; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("d8a435f6-9bab-4255-90ea-96154bcff262"); }
        }
        #endregion
    }
}
