/*
 * Repairs a copy of an incoming g3 mesh. The copy is handed to the gs MeshAutoRepair routine with
 * a removal mode and a minimum edge length tolerance taken from the inputs, then compacted and
 * sent to the single output. The repair only ever works on the copy, so the upstream mesh is left
 * as it was.
 */
using Grasshopper.Kernel;
using System;
using g3;
using gs;

namespace Jellyfish
{
    public class G3MeshAutoRepair : GH_Component
    {
        public G3MeshAutoRepair()
          : base("G3MeshAutoRepair", "G3MeshAutoRepair",
              "G3 Mesh Auto Repair",
              "Jellyfish", "Utility")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
            // SolveInstance turns this integer into a removal mode, and any value outside 0 to 2
            // is treated as 1 (Interior).
            pManager.AddIntegerParameter("RemoveMode", "RM", "Mesh Remove Mode, None = 0, Interior = 1, Occluded = 2", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("EdgeToTol", "ET", "Min. Edge Length Tolerance", GH_ParamAccess.item, 1E-8);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DMesh3 mesh = null;
            int removeMode = 0;
            double minTol = 1E-8;

            // Each input must resolve, or the solve stops and writes no output.
            if (!DA.GetData(0, ref mesh)) return;
            if (!DA.GetData(1, ref removeMode)) return;
            if (!DA.GetData(2, ref minTol)) return;

            DMesh3 outMesh = new DMesh3(true);
            // The repair changes the mesh it is given, so it runs on this copy rather than on the
            // input.
            outMesh.Copy(mesh, true, false, false);
            MeshAutoRepair auto = new MeshAutoRepair(outMesh);

            if (removeMode == 0)
            {
                auto.RemoveMode = MeshAutoRepair.RemoveModes.None;
            }
            else if (removeMode == 1)
            {
                auto.RemoveMode = MeshAutoRepair.RemoveModes.Interior;
            }
            else if (removeMode == 2)
            {
                auto.RemoveMode = MeshAutoRepair.RemoveModes.Occluded;
            }
            else
            {
                auto.RemoveMode = MeshAutoRepair.RemoveModes.Interior;
            }

            auto.MinEdgeLengthTol = minTol;
            auto.Apply();
            // Removals during the repair can leave unused vertex and triangle slots, and
            // compacting renumbers what remains densely before output.
            outMesh.CompactInPlace(true);

            DA.SetData(0, outMesh);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshRepair;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("ab46103b-f4c6-492d-9104-2152bd83ca65"); }
        }
    }
}
