/*
 * Grasshopper component that combines two bounded implicit functions into a g3 ImplicitBlend3d and
 * outputs it through an ImplicitFunction3dParam. Each solve reads both functions and four numeric
 * settings, copies them onto a new blend object and returns it. No field evaluation happens here,
 * only construction.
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
    public class ImplicitBlend : Grasshopper.Kernel.GH_Component
    {
        public ImplicitBlend()
          : base("ImplicitBlend", "ImplicitBlend",
              "Implicit Blend",
              "Jellyfish", "Operation")
        {
        }
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionA", "A", "Function A", GH_ParamAccess.item);
            pManager.AddParameter(new ImplicitFunction3dParam(), "FunctionB", "B", "Function B", GH_ParamAccess.item);
            // The weight, blend power and bound expansion inputs have default values, so they can
            // be left unconnected; the locals in SolveInstance start at the same numbers.
            pManager.AddNumberParameter("WeightA", "WA", "WeightA", GH_ParamAccess.item,0.01);
            pManager.AddNumberParameter("WeightB", "WB", "WeightB", GH_ParamAccess.item, 0.01);
            pManager.AddNumberParameter("BlendPower", "BP", "BlendPower", GH_ParamAccess.item, 2.0);
            pManager.AddNumberParameter("ExpandBounds", "EB", "ExpandBounds", GH_ParamAccess.item, 0.25);
        }

        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitBlend", "F", "ImplicitBlend", GH_ParamAccess.item);

        }

        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d _functionA = null;
            BoundedImplicitFunction3d _functionB = null;
            double _weightA = 0.01;
            double _weightB = 0.01;
            double _blendPower = 2.0;
            double _expandBounds = 0.25;
            // Inputs are read in order, and the first failed read ends the solve with no output,
            // so a missing function A or B leaves the result empty.
            if (!DA.GetData(0, ref _functionA)) return;
            if (!DA.GetData(1, ref _functionB)) return;
            if (!DA.GetData(2, ref _weightA)) return;
            if (!DA.GetData(3, ref _weightB)) return;
            if (!DA.GetData(4, ref _blendPower)) return;
            if (!DA.GetData(5, ref _expandBounds)) return;

            // The blend keeps the incoming function objects themselves, so it shares them with
            // whatever upstream components produced them.
            g3.ImplicitBlend3d blend = new g3.ImplicitBlend3d();
            blend.A = _functionA;
            blend.B = _functionB;
            blend.WeightA = _weightA;
            blend.WeightB = _weightB;
            blend.Blend = _blendPower;
            blend.ExpandBounds = _expandBounds;

            // Grasshopper wraps the blend as GH_ImplicitFunction3d goo for the output.
            DA.SetData(0, blend);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitBlend;
            }
        }

        public override Guid ComponentGuid
        {
            // The fixed id lets saved definitions find this component again.
            get { return new Guid("e310c287-b110-426b-b3bf-36b291371813"); }
        }
    }
}
