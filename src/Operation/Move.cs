/*
 * Grasshopper component that pairs a bounded implicit function with a translation vector and
 * outputs a Move3d object holding both.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using g3;
using Jellyfish.Property;
using System.Drawing;
using Vector3d = Rhino.Geometry.Vector3d;

namespace Jellyfish.Operation
{
    public class Move : GH_Component
    {
        public Move() : base("Move", "Move", "Move", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
            // The vector input has no default, so it must be connected for an output to appear.
            pManager.AddVectorParameter("Vector", "V", "Translation Vector", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d f = null;
            Vector3d translateVector = new Vector3d();

            if (!DA.GetData(0, ref f)) { return; }
            if (!DA.GetData(1, ref translateVector)) { return; }
            DA.SetData(0, new Move3d()
            {
                Function = f,
                Translate = translateVector
            });
        }

        protected override Bitmap Icon => Properties.Resources.Move;

        public override Guid ComponentGuid => new Guid("000b06f6-8690-42dc-aae1-1fe2c3b81167");
    }
}
