/*
 * Grasshopper component that reads two bounded implicit functions and a strength number, then
 * outputs a new ImplicitSmoothUnion3dV2 object that holds them. Inputs are registered in the order
 * A, B, strength, and SolveInstance reads them by the same indices 0, 1 and 2, so reordering the
 * registrations means changing those indices too.
 */
using System;
using Grasshopper.Kernel;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Function
{
    public class ImplicitSmoothUnionV2 : GH_Component
    {
        public ImplicitSmoothUnionV2() : base("ImplicitSmoothUnion", "ImplicitSmoothUnion", "Implicit Smooth Union", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionA", "A", "Function A", GH_ParamAccess.item);
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionB", "B", "Function B", GH_ParamAccess.item);
            // The default of 0.1 lets GetData succeed when nothing is connected, so only the two
            // function inputs must be wired.
            pManager.AddNumberParameter("Strength", "S", "Strength", GH_ParamAccess.item, 0.1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitSmoothUnion", "F", "ImplicitSmoothUnion", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d function3dA = null;
            BoundedImplicitFunction3d function3dB = null;
            var strength = 0.1;

            // If GetData cannot supply any one input, the solve ends before SetData and the output
            // stays empty for this iteration.
            if (!DA.GetData(0, ref function3dA)) { return; }
            if (!DA.GetData(1, ref function3dB)) { return; }
            if (!DA.GetData(2, ref strength)) { return; }

            DA.SetData(0, new ImplicitSmoothUnion3dV2()
            {
                A = function3dA,
                B = function3dB,
                Strength = strength
            });
        }

        protected override Bitmap Icon => Properties.Resources.ImplicitUnionS;

        /// <summary>
        /// Grasshopper uses this Guid to identify the component in saved definitions, so it must
        /// stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("f7ea2405-bed4-4f48-8018-d9aeccddbfac");
    }
}
