// Stand-in for RhinoCommon (document, objects, display): own code written from the plug-in's calls; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
    public class RhinoDoc
    {
        private static RhinoDoc active;

        /// <summary>Created on first use.</summary>
        public static RhinoDoc ActiveDoc
        {
            get { return active ?? (active = new RhinoDoc()); }
            set { active = value; }
        }

        public LayerTable Layers { get; } = new LayerTable();
        public ObjectTable Objects { get; } = new ObjectTable();

        public ObjectAttributes CreateDefaultAttributes() => new ObjectAttributes { LayerIndex = Layers.CurrentLayerIndex };
    }
}

namespace Rhino.DocObjects
{
    public class ObjectAttributes
    {
        public int LayerIndex { get; set; }
    }

    public class RhinoObject
    {
        internal RhinoObject(GeometryBase geometry, ObjectAttributes attributes)
        {
            Geometry = geometry;
            Attributes = attributes;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public GeometryBase Geometry { get; }
        public ObjectAttributes Attributes { get; }
    }
}

namespace Rhino.DocObjects.Tables
{
    public class LayerTable
    {
        public int CurrentLayerIndex { get; set; }
    }

    public class ObjectTable : IEnumerable<RhinoObject>
    {
        private readonly List<RhinoObject> items = new List<RhinoObject>();

        public int Count => items.Count;

        /// <summary>Stores a copy of the mesh.</summary>
        public Guid AddMesh(Mesh mesh, ObjectAttributes attributes)
        {
            var o = new RhinoObject(mesh.Copy(), attributes);
            items.Add(o);
            return o.Id;
        }

        public RhinoObject FindId(Guid id) => items.FirstOrDefault(o => o.Id == id);

        public IEnumerator<RhinoObject> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Rhino.Display
{
    /// <summary>Records what it is asked to draw (the real pipeline draws to a viewport).</summary>
    public class DisplayPipeline
    {
        public readonly List<Mesh> ShadedMeshes = new List<Mesh>();
        public readonly List<Mesh> WireMeshes = new List<Mesh>();

        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) => ShadedMeshes.Add(mesh);
        public void DrawMeshWires(Mesh mesh, Color color) => WireMeshes.Add(mesh);
    }

    public class DisplayMaterial
    {
        public DisplayMaterial() { }
    }
}

namespace Rhino.FileIO
{
    // A namespace exists in an assembly only through its types; this keeps `using Rhino.FileIO;` valid.
    internal static class FileIONamespace
    {
    }
}
