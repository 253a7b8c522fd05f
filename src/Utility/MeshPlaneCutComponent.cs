/*
 * Cuts a copy of a g3 mesh with a Rhino plane, optionally caps the openings, and returns the cut
 * mesh together with, on request, the cut loops as NURBS curves. The plane origin and Z axis
 * become the cut point and normal. The steps run in a fixed order: cut, fill holes, read the
 * loops, then compact the mesh.
 */
using g3;
using G3ExtensionMethods;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Jellyfish.Utility
{
    public class MeshPlaneCutComponent : GH_Component
    {
        public MeshPlaneCutComponent() : base("MeshPlaneCut", "MeshPlaneCut", "Mesh Plane Cut", "Jellyfish", "Utility")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Plane", "P", "Plane", GH_ParamAccess.item);
            pManager.AddBooleanParameter("FillHole", "F", "Fill Hole", GH_ParamAccess.item, true);

            pManager.AddBooleanParameter("ShowEdge", "E", "Show Edges", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new DMesh3Param(), "Mesh", "M", "G3Mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "Crv", "Intersection Curves", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Input
            DMesh3 m = null;
            Plane p = Plane.WorldXY;
            bool f = true;
            bool s = true;

            //Output
            List<NurbsCurve> CCrv = new List<NurbsCurve>();

            if (!DA.GetData(0, ref m)) return;
            if (!DA.GetData(1, ref p)) return;
            if (!DA.GetData(2, ref f)) return;
            if (!DA.GetData(3, ref s)) return;

            //MeshPlaneCut
            DMesh3 dm = new DMesh3(m);
            MeshPlaneCut mpc = new MeshPlaneCut(dm,p.Origin.ToG3Vector3d(), p.ZAxis.ToG3Vector3d());
            mpc.Cut();
            // Filling needs the openings made by Cut, so it must follow it.
            if (f) mpc.FillHoles();

            //Cut Curve
            if (s)
            {
                List<EdgeLoop> cLoops = mpc.CutLoops;
                if (cLoops.Count > 0)
                {
                    foreach(EdgeLoop loop in cLoops)
                    {
                        // Each loop becomes a polyline through its vertices and then a degree-1
                        // NURBS curve; with ShowEdge false, the curve output is an empty list.
                        CCrv.Add(loop.ToCurve().ToRhinoPolyline().ToNurbsCurve());
                    }
                }
            }

            // Compacting renumbers vertices to close the gaps the cut leaves, so it runs only
            // after the loops, which refer to vertex ids in dm, have been turned into curves.
            dm.CompactInPlace(true);
            DA.SetData(0, dm);
            DA.SetDataList(1, CCrv);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshPlaneCut;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("24798e0a-30cf-4075-aae2-ff46c50f49bc"); }
        }
    }
}
