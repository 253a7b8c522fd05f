// Stand-in for the Grasshopper host: parameters, which hold the data of one component input or
// output, convert what they receive to their own data type, and preview and bake it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public abstract class GH_Param<T> : IGH_Param where T : class, IGH_Goo
    {
        protected GH_Structure<T> m_data = new GH_Structure<T>();

        protected GH_Param(string name, string nickname, string description, string category, string subcategory, GH_ParamAccess access)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subcategory;
            Access = access;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public GH_ParamAccess Access { get; set; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        public abstract Guid ComponentGuid { get; }
        protected virtual Bitmap Icon => null;
        public Bitmap Icon_24x24 => Icon;

        public IList<IGH_Param> Sources { get; } = new List<IGH_Param>();
        public void AddSource(IGH_Param source) { Sources.Add(source); }
        public IGH_Structure VolatileData => m_data;
        public void ClearData() { m_data.Clear(); }

        public void AddVolatileData(GH_Path path, int index, object data)
        {
            m_data.Append(Convert(data), path);
        }

        public virtual void CollectData()
        {
            if (Sources.Count == 0) return;
            m_data.Clear();
            foreach (var item in Sources.SelectMany(s => s.VolatileData.AllData(false)))
                m_data.Append(Convert(item));
        }

        /// <summary>
        /// An item of this parameter's type is kept as is; anything else is cast from, then cast to
        /// this type, then cast from its script value. What fails all three becomes null.
        /// </summary>
        internal static T Convert(object data)
        {
            if (data == null || data is T) return data as T;
            var goo = (T)Activator.CreateInstance(typeof(T));
            if (goo.CastFrom(data)) return goo;
            var source = data as IGH_Goo;
            if (source == null) return null;
            T target = null;
            if (source.CastTo(ref target) && target != null) return target;
            goo = (T)Activator.CreateInstance(typeof(T));
            return goo.CastFrom(source.ScriptVariable()) ? goo : null;
        }

        protected BoundingBox Preview_ComputeClippingBox()
        {
            var box = BoundingBox.Empty;
            foreach (var item in m_data.OfType<IGH_PreviewData>())
                box.Union(item.ClippingBox);
            return box;
        }

        protected void Preview_DrawMeshes(IGH_PreviewArgs args)
        {
            foreach (var item in m_data.OfType<IGH_PreviewData>())
                item.DrawViewportMeshes(new GH_PreviewMeshArgs(args.Display, args.ShadeMaterial));
        }

        protected void Preview_DrawWires(IGH_PreviewArgs args)
        {
            foreach (var item in m_data.OfType<IGH_PreviewData>())
                item.DrawViewportWires(new GH_PreviewWireArgs(args.Display, args.WireColour, 1));
        }
    }

    /// <summary>A parameter that also keeps data of its own: the constant or default it uses
    /// when nothing feeds it.</summary>
    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        protected GH_PersistentParam(string name, string nickname, string description, string category, string subcategory)
            : base(name, nickname, description, category, subcategory, GH_ParamAccess.item)
        {
        }

        public GH_Structure<T> PersistentData { get; } = new GH_Structure<T>();

        public void SetPersistentData(params object[] values)
        {
            PersistentData.Clear();
            foreach (var value in values)
                PersistentData.Append(Convert(value));
        }

        public override void CollectData()
        {
            base.CollectData();
            if (Sources.Count > 0 || !m_data.IsEmpty) return;
            foreach (var item in PersistentData)
                m_data.Append(item);
        }

        protected abstract GH_GetterResult Prompt_Singular(ref T value);
        protected abstract GH_GetterResult Prompt_Plural(ref List<T> values);
    }

    /// <summary>The host's own number, text, point, geometry... parameters. Plain values share
    /// GH_ObjectWrapper; meshes use GH_Mesh.</summary>
    internal class GH_BuiltInParam<T> : GH_PersistentParam<T> where T : class, IGH_Goo
    {
        public GH_BuiltInParam() : base("", "", "", "Params", "Primitive") { }

        public override Guid ComponentGuid => Guid.Empty;
        protected override GH_GetterResult Prompt_Singular(ref T value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<T> values) => GH_GetterResult.cancel;
    }
}
