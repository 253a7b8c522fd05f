/*
 * Grasshopper component that builds an ImplicitCurve3dVar3Pts from a Rhino curve, three radii and
 * a location value, and outputs it as an implicit function. The component only gathers the inputs
 * and sets them on the function; how the radii vary along the curve is left to that class.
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
    public class ImplicitCurveVar3Pts : Grasshopper.Kernel.GH_Component
    {
        public ImplicitCurveVar3Pts()
          : base("ImplicitCurveVar3Pts", "ImplicitCurveVar3Pts",
              "Get Implict Function from Curve",
              "Jellyfish", "Function")
        {
        }
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "Crv", "Curve", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius0", "R0", "Radius0", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius1", "R1", "Radius1", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius2", "R2", "Radius2", GH_ParamAccess.item);
            // Only Location has a default, 0.5, so the curve and all three radii must be
            // connected.
            pManager.AddNumberParameter("Location", "L", "Location", GH_ParamAccess.item, 0.5);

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
            double _radius2 = 0;
            // This 0.5 mirrors the registered default; GetData overwrites it with the input value,
            // which is the default when nothing is wired.
            double _location = 0.5;

            // Each read must succeed in order, and the first failure ends the solve without
            // output.
            if (!DA.GetData(0, ref _curve)) return;
            if (!DA.GetData(1, ref _radius0)) return;
            if (!DA.GetData(2, ref _radius1)) return;
            if (!DA.GetData(3, ref _radius2)) return;
            if (!DA.GetData(4, ref _location)) return;

            ImplicitCurve3dVar3Pts _function = new ImplicitCurve3dVar3Pts();
            _function.Curve = _curve;
            _function.Radius0 = _radius0;
            _function.Radius1 = _radius1;
            _function.Radius2 = _radius2;
            // Location is passed on with no range check, so any value reaches the function
            // unchanged.
            _function.Location = _location;

            DA.SetData(0, _function);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitCurve3;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("7f4988a3-57ce-406b-8fea-e245bc0445db"); }
        }
    }
}
