// Stand-in for the Grasshopper host (Grasshopper.Kernel): the enums, loading classes and interfaces
// the plug-in uses. Own code written from the plug-in's calls; it is not Grasshopper.
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Data;
using Rhino;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list, tree }
    public enum GH_Exposure { hidden = -1, primary = 2, secondary = 4 }
    public enum GH_RuntimeMessageLevel { Blank, Remark, Warning, Error }
    public enum GH_GetterResult { success, cancel, accept }
    public enum GH_LoadingInstruction { Proceed, Abort }

    /// <summary>Plug-in metadata; the host finds the subclass by reflection.</summary>
    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => null;
        public virtual Bitmap Icon => null;
        public virtual string Description => null;
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => null;
        public virtual string AuthorContact => null;
    }

    /// <summary>Runs before any component of the plug-in is loaded.</summary>
    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    /// <summary>What components and parameters share as objects on the canvas.</summary>
    public interface IGH_DocumentObject
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        string Category { get; set; }
        string SubCategory { get; set; }
        GH_Exposure Exposure { get; }
        Guid ComponentGuid { get; }
        Bitmap Icon_24x24 { get; }
    }

    public interface IGH_Param : IGH_DocumentObject
    {
        GH_ParamAccess Access { get; set; }
        IList<IGH_Param> Sources { get; }
        void AddSource(IGH_Param source);
        IGH_Structure VolatileData { get; }
        void AddVolatileData(GH_Path path, int index, object data);
        void ClearData();
        /// <summary>Fills the volatile data from the sources, or from the persistent data when there
        /// are no sources and nothing was added.</summary>
        void CollectData();
    }

    public interface IGH_DataAccess
    {
        int Iteration { get; }
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool SetData(int paramIndex, object data);
        bool SetDataList(int paramIndex, System.Collections.IEnumerable data);
    }

    public interface IGH_PreviewArgs
    {
        DisplayPipeline Display { get; }
        DisplayMaterial ShadeMaterial { get; }
        Color WireColour { get; }
    }

    /// <summary>The arguments the canvas hands to objects it previews.</summary>
    public class GH_PreviewArgs : IGH_PreviewArgs
    {
        public GH_PreviewArgs(DisplayPipeline display, DisplayMaterial shadeMaterial, Color wireColour)
        {
            Display = display;
            ShadeMaterial = shadeMaterial;
            WireColour = wireColour;
        }
        public DisplayPipeline Display { get; }
        public DisplayMaterial ShadeMaterial { get; }
        public Color WireColour { get; }
    }

    public class GH_PreviewMeshArgs
    {
        public GH_PreviewMeshArgs(DisplayPipeline pipeline, DisplayMaterial material)
        {
            Pipeline = pipeline;
            Material = material;
        }
        public DisplayPipeline Pipeline { get; }
        public DisplayMaterial Material { get; }
    }

    public class GH_PreviewWireArgs
    {
        public GH_PreviewWireArgs(DisplayPipeline pipeline, Color color, int thickness)
        {
            Pipeline = pipeline;
            Color = color;
            Thickness = thickness;
        }
        public DisplayPipeline Pipeline { get; }
        public Color Color { get; }
        public int Thickness { get; }
    }

    public interface IGH_PreviewObject
    {
        bool Hidden { get; set; }
        bool IsPreviewCapable { get; }
        BoundingBox ClippingBox { get; }
        void DrawViewportWires(IGH_PreviewArgs args);
        void DrawViewportMeshes(IGH_PreviewArgs args);
    }

    public interface IGH_BakeAwareObject
    {
        bool IsBakeCapable { get; }
        void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids);
        void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids);
    }

    public interface IGH_PreviewData
    {
        BoundingBox ClippingBox { get; }
        void DrawViewportWires(GH_PreviewWireArgs args);
        void DrawViewportMeshes(GH_PreviewMeshArgs args);
    }

    public interface IGH_BakeAwareData
    {
        bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, out Guid obj_guid);
    }
}

namespace Grasshopper.Kernel.Special
{
    // A namespace exists in an assembly only through its types; this keeps `using Grasshopper.Kernel.Special;` valid.
    internal static class SpecialNamespace
    {
    }
}
