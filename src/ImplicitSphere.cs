/*
 * Builds an implicit sphere from a Rhino point and a radius. SolveInstance converts the center to
 * a g3 vector with the ToG3Vector3d extension. It then sets that center and the radius on a new
 * ImplicitSphere3d, which it outputs for later sampling or combining.
 */
using Grasshopper.Kernel;
using System;
using Rhino.Geometry;
using G3ExtensionMethods;
using g3;

namespace Jellyfish
{
    public class ImplicitSphere : GH_Component
    {
        #region Constructor
        public ImplicitSphere()
          : base("ImplicitSphere", "ImplicitSphere",
              "Implicit Sphere",
              "Jellyfish", "Primitive")
        {
        }
        #endregion

        #region Register params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Center defaults to the world origin while Radius has no default. The radius is
            // therefore the only input that must be supplied.
            pManager.AddPointParameter("Center", "C", "Sphere Center", GH_ParamAccess.item, Point3d.Origin);
            pManager.AddNumberParameter("Radius", "R", "Radius", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitSphere", "S", "ImplicitSphere", GH_ParamAccess.item);
        }
        #endregion

        #region Solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Point3d center = Point3d.Origin;
            double r = 0;
            if (!DA.GetData(0, ref center)) { return; }
            if (!DA.GetData(1, ref r)) { return; }

            ImplicitSphere3d sphere = new ImplicitSphere3d();
            // The conversion is needed because ImplicitSphere3d takes a g3 Vector3d, not a Rhino
            // Point3d.
            sphere.Origin = center.ToG3Vector3d();
            // The radius is used as given.
            sphere.Radius = r;
            DA.SetData(0, sphere);
        }
        #endregion

        #region Icon & Guid
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.Sphere; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("e840204f-cbc5-4712-8088-40d65d5ee8d8"); }
        }
        #endregion
    }
}
