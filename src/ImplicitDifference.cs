/*
 * Grasshopper component that pairs two bounded implicit functions into a g3 ImplicitDifference3d
 * and outputs it as an implicit function. A is assigned as the first operand and B as the second;
 * since a difference depends on order, swapping the inputs gives a different result.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Grasshopper;
using Rhino.Collections;
using Rhino.Geometry.Collections;
using g3;
using G3ExtensionMethods;



namespace Jellyfish
{
    public class ImplicitDifference : Grasshopper.Kernel.GH_Component
    {
        public ImplicitDifference()
          : base("ImplicitDifference", "ImplicitDifference",
              "Implicit Difference",
              "Jellyfish", "Operation")
        {
        }
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionA", "A", "Function A", GH_ParamAccess.item);
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionB", "B", "Function B", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitDifference", "F", "ImplicitDifference", GH_ParamAccess.item);

        }

        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d _functionA = null;
            BoundedImplicitFunction3d _functionB = null;
            // Both functions are read as BoundedImplicitFunction3d through the goo's cast; if
            // either read fails, the solve returns with no output.
            if (!DA.GetData(0, ref _functionA)) return;
            if (!DA.GetData(1, ref _functionB)) return;
            

            // The references to A and B are shared, not copied.
            g3.ImplicitDifference3d difference = new g3.ImplicitDifference3d();
            difference.A = _functionA;
            difference.B = _functionB;

            // The difference object goes straight to the output, where Grasshopper wraps it as
            // GH_ImplicitFunction3d goo.
            DA.SetData(0, difference);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitDifference;
            }
        }

        public override Guid ComponentGuid
        {
            // This id must stay fixed so saved definitions keep resolving to this component.
            get { return new Guid("1af2d5bf-6aa1-411a-a518-4ef28830cb17"); }
        }
    }
}
