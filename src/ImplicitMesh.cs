/*
 * Grasshopper component that turns a Rhino mesh and a radius into an ImplicitMesh3d function,
 * refusing only a radius of exactly zero. A zero radius raises a warning and leaves the output
 * empty; any other value, including a negative one, is passed on.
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
    public class ImplicitMesh : Grasshopper.Kernel.GH_Component
    {
        public ImplicitMesh()
          : base("ImplicitMesh", "ImplicitMesh",
              "Get Implict Function from Mesh, Radius Must be a Non Zero Value",
              "Jellyfish", "Function")
        {
        }
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius", "R", "Radius", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplictMesh", "M", "ImplictMesh", GH_ParamAccess.item);

        }

        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            // The new Mesh is only a placeholder: a successful GetData replaces it, and a failed
            // read returns before it is used.
            Mesh _mesh = new Mesh();
            double _radius = 1;
            if (!DA.GetData(0, ref _mesh)) return;
            if (!DA.GetData(1, ref _radius)) return;
            // The test is exact equality, so R = 0 warns while R = 0.0001 or R = -1 builds a
            // function.
            if (_radius == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Radius must be a Non Zero Value");
            }
            
            else 
            {
                // Only the mesh reference and the radius are set here; no distance evaluation
                // happens in this component.
                ImplicitMesh3d _function = new ImplicitMesh3d();
                _function.Geo = _mesh;
                _function.Radius = _radius;

                DA.SetData(0, _function);

            }

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitMesh;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("88c5e807-437a-41ca-b034-a2ede3de60df"); }
        }
    }
}
