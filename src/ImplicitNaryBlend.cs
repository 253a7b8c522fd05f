/*
 * Combines a list of bounded implicit functions into one smooth n-ary blend. SolveInstance reads
 * the function list and four numeric settings, copies them onto a new ImplicitNaryBlend3d and
 * outputs it. Nothing is evaluated here; the blend is only sampled when a later component, such as
 * IsoSurface, queries it. Every numeric input has a default, so those early returns only stop the
 * solve when a connected input yields no data.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using g3;

namespace Jellyfish
{
    public class ImplicitNaryBlend : GH_Component
    {
        #region Constructor
        public ImplicitNaryBlend()
          : base("ImplicitNaryBlend", "ImplicitNaryBlend",
              "Implicit N Array Blend",
              "Jellyfish", "Operation")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Functions", "F", "Functions", GH_ParamAccess.list);
            pManager.AddNumberParameter("WeightA", "WA", "WeightA", GH_ParamAccess.item, 0.01);
            pManager.AddNumberParameter("WeightB", "WB", "WeightB", GH_ParamAccess.item, 0.01);
            pManager.AddNumberParameter("BlendPower", "BP", "BlendPower", GH_ParamAccess.item, 2.0);
            pManager.AddNumberParameter("ExpandBounds", "EB", "ExpandBounds", GH_ParamAccess.item, 0.25);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitNaryBlend", "F", "ImplicitNaryBlend", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<BoundedImplicitFunction3d> functions = new List<BoundedImplicitFunction3d>();
            double wA = 0.01;
            double wB = 0.01;
            double p = 2.0;
            double expandBounds = 0.25;
            // If the function list cannot be read, the solve ends with no output set.
            if (!DA.GetDataList(0, functions)) { return; }
            if (!DA.GetData(1, ref wA)) { return; }
            if (!DA.GetData(2, ref wB)) { return; }
            if (!DA.GetData(3, ref p)) { return; }
            if (!DA.GetData(4, ref expandBounds)) { return; }

            ImplicitNaryBlend3d function = new ImplicitNaryBlend3d();
            // The list is assigned, not copied, so the output holds the same child function
            // instances that came in.
            function.Children = functions;
            function.WeightA = wA;
            function.WeightB = wB;
            // The BlendPower input is stored in the Blend property.
            function.Blend = p;
            // ExpandBounds changes the bounds this blend reports. IsoSurface uses those bounds to
            // size its sampling box, so this value changes how much space around the children is
            // meshed.
            function.ExpandBounds = expandBounds;
            DA.SetData(0, function);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitBlendN;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("8e5334aa-b6e0-4b40-9475-ba38c2d585e6");
            }
        }
        #endregion
    }
}
