/*
 * Grasshopper component that wraps a bounded implicit function and a plane in a Mirror3d object
 * and outputs it.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using g3;
using Jellyfish.Property;
using System.Drawing;

namespace Jellyfish.Operation
{
    public class Mirror : GH_Component
    {
        public Mirror() : base("Mirror", "Mirror", "Mirror", "Jellyfish", "Operation") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
            // If no plane is connected, the world YZ plane is used, whose normal is the world X
            // axis.
            pManager.AddPlaneParameter("Plane", "Pl", "Mirror Plane", GH_ParamAccess.item, Plane.WorldYZ);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "Function", "F", "Function", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundedImplicitFunction3d f = null;
            // GetData overwrites this plane; if reading fails, the method returns before the plane
            // is used.
            Plane plane = new Plane();

            if (!DA.GetData(0, ref f)) { return; }
            if (!DA.GetData(1, ref plane)) { return; }
            DA.SetData(0, new Mirror3d()
            {
                Function = f,
                Plane = plane
            });
        }

        protected override Bitmap Icon => Properties.Resources.Mirror;

        public override Guid ComponentGuid => new Guid("93aa761c-13ec-42f3-9773-1d69fbc64053");
    }
}
