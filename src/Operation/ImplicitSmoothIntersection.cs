/*
 * Grasshopper component that takes two bounded implicit functions and a strength value, then
 * outputs an ImplicitSmoothIntersection3dV2 that carries them. It sits under the Jellyfish tab in
 * the Operation panel, alongside the list-based intersection component that accepts any number of
 * functions.
 */
using System;
using Grasshopper.Kernel;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Operation
{
    public class ImplicitSmoothIntersection : GH_Component
    {
        public ImplicitSmoothIntersection() : base("ImplicitSmoothIntersection", "ImplicitSmoothIntersection", "Implicit Smooth Intersection", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionA", "A", "Function A", GH_ParamAccess.item);
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionB", "B", "Function B", GH_ParamAccess.item);
            // The default strength of 0.1 lets the solve run with only A and B connected.
            pManager.AddNumberParameter("Strength", "S", "Strength", GH_ParamAccess.item, 0.1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitSmoothIntersection", "F", "ImplicitSmoothIntersection", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d function3dA = null;
            BoundedImplicitFunction3d function3dB = null;
            var strength = 0.1;

            // Inputs are fetched in registration order, and a failure on any one stops the solve
            // with no output.
            if (!DA.GetData(0, ref function3dA)) { return; }
            if (!DA.GetData(1, ref function3dB)) { return; }
            if (!DA.GetData(2, ref strength)) { return; }
            DA.SetData(0, new ImplicitSmoothIntersection3dV2()
            {
                A = function3dA,
                B = function3dB,
                Strength = strength
            });
        }

        /// <summary>
        /// Icon shown on the canvas, loaded from the project's embedded resources.
        /// </summary>
        protected override Bitmap Icon => Properties.Resources.ImplicitIntersectionS;

        public override Guid ComponentGuid => new Guid("0314bf24-16b9-4035-9aa5-60cd1a66b6ea");
    }
}
