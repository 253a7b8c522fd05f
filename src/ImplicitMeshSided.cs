/*
 * Grasshopper component that wraps a Rhino mesh, an offset and an integer mode into an
 * ImplicitMeshSolid3d function. Mode 0 is the only one that checks the mesh: the mesh must be
 * closed, or the component warns and outputs nothing.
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
    public class ImplicitMeshSided : Grasshopper.Kernel.GH_Component
    {
        public ImplicitMeshSided()
          : base("ImplicitMeshSided", "ImplicitMeshSided",
              "Get Implict Function from Mesh",
              "Jellyfish", "Function")
        {
        }
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset", "Offset", "Offset", GH_ParamAccess.item, 0.0);
            // Offset defaults to 0.0 and Mode to 1, so only the mesh must be connected.
            pManager.AddIntegerParameter("Mode", "M", "Mode", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ImplicitFunction3dParam(), "ImplicitMeshSided", "M", "ImplicitMeshSided", GH_ParamAccess.item);

        }

        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            Mesh _mesh = new Mesh();
            double offset = 0.0;
            int mode = 1;
            if (!DA.GetData(0, ref _mesh)) return;
            if (!DA.GetData(1, ref offset)) return;
            if (!DA.GetData(2, ref mode)) return;
              
            // For example, mode 0 with an open mesh warns, while mode 0 with a closed mesh, or
            // mode 1 or 2 with an open one, builds the function; no other mode value is rejected
            // here.
            if (mode == 0 && !_mesh.IsClosed)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Mesh should be closed");
            }
            else
            {
                // Mesh, offset and mode are set on the function as given; the offset is not
                // range-checked.
                ImplicitMeshSolid3d _function = new ImplicitMeshSolid3d();
                _function.Geo = _mesh;
                _function.Offset = offset;
                _function.Mode = mode;
                DA.SetData(0, _function);

            }

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImplicitMeshSided;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("56b8fd59-939b-4f3f-9bfa-7baa21a81290"); }
        }
    }
}
