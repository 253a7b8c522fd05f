/*
 * Grasshopper component that turns a Rhino curve and a radius into an ImplicitCurve3d function for
 * the other Jellyfish components.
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
    public class ImplicitCurve : Grasshopper.Kernel.GH_Component
    {
        public ImplicitCurve()
          : base("ImplicitCurve", "ImplicitCurve",
              "Get Implict Function from Curve",
              "Jellyfish", "Function")
        {
        }
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "Crv", "Curve", GH_ParamAccess.item);
            // Neither input has a default, so both must be connected before the component produces
            // anything.
            pManager.AddNumberParameter("Radius", "R", "Radius", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitCurve", "C", "ImplicitCurve", GH_ParamAccess.item);

        }

        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            Curve _curve = null;
            double _radius = 0;
            // A failed read stops the solve with no output set.
            if (!DA.GetData(0, ref _curve)) return;
            if (!DA.GetData(1, ref _radius)) return;

            // The radius is passed on unchecked, so zero or negative values reach ImplicitCurve3d
            // as given, unlike ImplicitMesh, which warns on zero.
            ImplicitCurve3d _function = new ImplicitCurve3d();
            _function.Curve = _curve;
            _function.Radius = _radius;

            // The function is handed to Grasshopper, which wraps it for the
            // ImplicitFunction3dParam output.
            DA.SetData(0, _function);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitCurve;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("4f5e37ff-9723-4f5d-af96-766a109ebe25"); }
        }
    }
}
