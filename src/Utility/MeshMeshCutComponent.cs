/*
 * Cuts a geometry3Sharp target mesh along its intersection with a second mesh and keeps one side
 * of the cut. Copies of both inputs go to MeshMeshCut2, and Compute inserts the intersection into
 * the target. Triangles inside or outside the cut mesh are then removed, and the target is
 * compacted and output.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

using g3;
using G3ExtensionMethods;

using Jellyfish.Properties;

namespace Jellyfish.Utility
{
    public class MeshMeshCutComponent : GH_Component
    {
        public MeshMeshCutComponent()
          : base("MeshMeshCut", "MeshMeshCut",
              "MeshMeshCut",
              "Jellyfish", "Utility")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "TargetMesh", "TM", "Target Mesh", GH_ParamAccess.item);
            pManager.AddParameter(new DMesh3Param(), "CutMesh", "CM", "CutMesh", GH_ParamAccess.item);
            pManager.AddBooleanParameter("RemoveInside", "R", "True to Remove Triangles Inside CutMesh, " +
                "False to Remove Triangles Outside CutMesh", GH_ParamAccess.item, true);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DMesh3 targetMesh = null;
            DMesh3 cutMesh = null;
            bool remove = true;

            if (!DA.GetData(0, ref targetMesh)) return;
            if (!DA.GetData(1, ref cutMesh)) return;
            if (!DA.GetData(2, ref remove)) return;
                        
            // The cut edits the target in place, so working on copies leaves both upstream meshes
            // unchanged.
            DMesh3 m = new DMesh3(targetMesh, false, true, true, true);
            DMesh3 c = new DMesh3(cutMesh, false, true, true, true);

            MeshMeshCut2 operation = new MeshMeshCut2();
            operation.Target = m;
            operation.CutMesh = c;
            // Compute must run before either removal, because the removals act on the target as
            // Compute has split it.
            operation.Compute();
            

            if (remove)
            {
                operation.RemoveContained();
            }
            else
            {
                operation.RemoveOutside();
            }

            // Removal leaves gaps in the IDs; compacting renumbers them before output.
            operation.Target.CompactInPlace(true);
            DA.SetData(0, operation.Target);
            
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.MeshMeshCut;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("df9fb827-1a04-4051-a599-ebac23a48d87"); }
        }
    }
}
