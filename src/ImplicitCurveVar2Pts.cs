/*
 * Grasshopper component that builds an ImplicitCurve3dVar2Pts from a Rhino curve and two radii,
 * Radius0 and Radius1, and outputs it as an implicit function. It shares its description text with
 * ImplicitCurve, so in the menu the two differ by name and icon.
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
    public class ImplicitCurveVar2Pts : Grasshopper.Kernel.GH_Component
    {
        public ImplicitCurveVar2Pts()
          : base("ImplicitCurveVar2Pts", "ImplicitCurveVar2Pts",
              "Get Implict Function from Curve",
              "Jellyfish", "Function")
        {
        }
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "Crv", "Curve", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius0", "R0", "Radius0", GH_ParamAccess.item);
            // No radius has a default, so all three inputs must be connected.
            pManager.AddNumberParameter("Radius1", "R1", "Radius1", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitCurve", "C", "ImplicitCurve", GH_ParamAccess.item);

        }

        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            Curve _curve = null;
            double _radius0 = 0;
            double _radius1 = 0;
            // Reads stop at the first missing input, leaving the output empty.
            if (!DA.GetData(0, ref _curve)) return;
            if (!DA.GetData(1, ref _radius0)) return;
            if (!DA.GetData(2, ref _radius1)) return;

            // Both radii are copied onto the function as given, with no check on sign or zero and
            // no required order between them.
            ImplicitCurve3dVar2Pts _function = new ImplicitCurve3dVar2Pts();
            _function.Curve = _curve;
            _function.Radius0 = _radius0;
            _function.Radius1 = _radius1;

            DA.SetData(0, _function);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitCurve2;
            }
        }

        public override Guid ComponentGuid
        {
            // Fixed id for reloading saved definitions.
            get { return new Guid("3ad5685c-f9e0-4b9d-bdfe-c92d2c83f267"); }
        }
    }
}
