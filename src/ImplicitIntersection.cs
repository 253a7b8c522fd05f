/*
 * Grasshopper component that pairs two bounded implicit functions into a g3 ImplicitIntersection3d
 * and outputs it as an implicit function. It only builds the combining object; no field evaluation
 * happens here.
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
    public class ImplicitIntersection : Grasshopper.Kernel.GH_Component
    {
        public ImplicitIntersection()
          : base("ImplicitIntersection", "ImplicitIntersection",
              "Implicit Intersection",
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
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitIntersection", "F", "ImplicitIntersection", GH_ParamAccess.item);

        }

        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d _functionA = null;
            BoundedImplicitFunction3d _functionB = null;
            // If either function input is missing or cannot be cast, the solve returns with the
            // output unset.
            if (!DA.GetData(0, ref _functionA)) return;
            if (!DA.GetData(1, ref _functionB)) return;


            // A and B are stored by reference rather than copied, so the intersection uses the
            // same function objects that the upstream components produced.
            g3.ImplicitIntersection3d intersection = new g3.ImplicitIntersection3d();
            intersection.A = _functionA;
            intersection.B = _functionB;

            // Grasshopper wraps the result for the ImplicitFunction3dParam output.
            DA.SetData(0, intersection);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitIntersection;
            }
        }

        public override Guid ComponentGuid
        {
            // Keep this id fixed so saved definitions reload this component.
            get { return new Guid("fa827393-5c23-47f6-ae93-9f97f2b69356"); }
        }
    }
}
