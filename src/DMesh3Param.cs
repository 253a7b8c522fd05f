/*
 * Defines the Grasshopper parameter that stores GH_DMesh3 items and carries them between
 * components, draws them in the Rhino viewport through the base class preview helpers, and bakes
 * them into a Rhino document. Baking with attributes walks the stored items and asks each one to
 * bake itself, collecting the ids of those that succeed.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace Jellyfish

{
    public class DMesh3Param : GH_PersistentParam<GH_DMesh3>, IGH_PreviewObject, IGH_BakeAwareObject
    {
        public DMesh3Param()
            : base("DMesh3Param", "DMesh3", "DMesh3 Param", "Jellyfish", "Param")
        { }

        /// <summary>
        /// Picking a single value from the parameter's menu stores a new empty mesh and reports
        /// success without prompting.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref GH_DMesh3 value)
        {
            value = new GH_DMesh3();
            return GH_GetterResult.success;
        }

        /// <summary>
        /// The plural prompt likewise succeeds with an empty list.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_DMesh3> values)
        {
            values = new List<GH_DMesh3>();
            return GH_GetterResult.success;
        }


        /// Gets whether or not the parameter is hidden.

        public bool Hidden { get; set; }
        public bool IsPreviewCapable { get { return true; } }
        /// <summary>
        /// Baking is offered only while the parameter holds at least one item.
        /// </summary>
        public bool IsBakeCapable => !m_data.IsEmpty;
        public Rhino.Geometry.BoundingBox ClippingBox { get {return Preview_ComputeClippingBox(); } }
        public void DrawViewportWires(IGH_PreviewArgs args)
        {
            Preview_DrawWires(args);
        }
        public void DrawViewportMeshes(IGH_PreviewArgs args) => Preview_DrawMeshes(args);



        public void BakeGeometry(Rhino.RhinoDoc doc, List<Guid> obj_ids)
        {
            //Do nothing.
        }
        
        /// <summary>
        /// Without attributes, the document defaults are used.
        /// </summary>
        public void BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, List<Guid> obj_ids)
        {
            if (att == null)
            {
                att = doc.CreateDefaultAttributes();
            }
            // Each stored item is cast to IGH_BakeAwareData as it is enumerated; null entries are
            // skipped, and only ids of successful bakes reach obj_ids, which must already exist.
            foreach (IGH_BakeAwareData boi in m_data)
            {
                if (boi != null)
                {
                    Guid buildTime_guid;
                    if (boi.BakeGeometry(doc, att, out buildTime_guid))
                    {
                        obj_ids.Add(buildTime_guid);
                    }
                }

            }
        }





        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.G3Mesh;
            }
        }

        public override Guid ComponentGuid
        {
            // This id must stay fixed so saved definitions can find this parameter again.
            get { return new Guid("1cd0af31-27c2-4281-aab1-c7e9e85321d5"); }
        }
    }
}
