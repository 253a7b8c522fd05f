// Stand-in for the Grasshopper host (Grasshopper.Kernel.Types and .Data): the data wrappers that flow
// between parameters, and the flat data store behind each parameter. Own code, not Grasshopper.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        bool IsValid { get; }
        string TypeName { get; }
        string TypeDescription { get; }
        IGH_Goo Duplicate();
        object ScriptVariable();
        bool CastFrom(object source);
        bool CastTo<Q>(ref Q target);
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected T m_value;

        public virtual T Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public abstract bool IsValid { get; }
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public abstract override string ToString();
        public virtual object ScriptVariable() => Value;
        public virtual bool CastFrom(object source) => false;
        public virtual bool CastTo<Q>(ref Q target) => false;
    }

    /// <summary>Plain values: numbers, booleans, text, points, planes, boxes and geometry.</summary>
    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object value) { Value = value; }

        public override bool IsValid => Value != null;
        public override string TypeName => Value == null ? "Null" : Value.GetType().Name;
        public override string TypeDescription => "Wrapped value";
        public override IGH_Goo Duplicate() => new GH_ObjectWrapper(Value);
        public override string ToString() => Value == null ? "<null>" : Value.ToString();

        public override bool CastFrom(object source)
        {
            var goo = source as IGH_Goo;
            Value = goo != null ? goo.ScriptVariable() : source;
            return Value != null;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (Value is Q)
            {
                target = (Q)Value;
                return true;
            }
            if (Value is Point3d && typeof(Q) == typeof(Vector3d))
            {
                target = (Q)(object)new Vector3d((Point3d)Value);
                return true;
            }
            if (Value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(Q)))
            {
                try
                {
                    target = (Q)Convert.ChangeType(Value, typeof(Q), CultureInfo.InvariantCulture);
                    return true;
                }
                catch (FormatException) { }
                catch (InvalidCastException) { }
            }
            return false;
        }
    }

    public class GH_Mesh : GH_Goo<Mesh>
    {
        public GH_Mesh() { }
        public GH_Mesh(Mesh mesh) { Value = mesh; }

        public override bool IsValid => Value != null;
        public override string TypeName => "Mesh";
        public override string TypeDescription => "Rhino mesh";
        /// <summary>
        /// The copy wraps the same `Mesh` object, so a change to one mesh shows in both.
        /// Grasshopper's `GH_Mesh.Duplicate` copies the mesh itself.
        /// </summary>
        public override IGH_Goo Duplicate() => new GH_Mesh(Value);
        public override string ToString() => Value == null ? "Null Mesh" : string.Format("Mesh (V:{0} F:{1})", Value.Vertices.Count, Value.Faces.Count);

        /// <summary>
        /// This stub accepts only a `GH_Mesh` or a `Mesh` and fails for anything else.
        /// Grasshopper's `GH_Mesh` also converts other input, such as a `Brep`, to a mesh.
        /// </summary>
        public override bool CastFrom(object source)
        {
            var goo = source as GH_Mesh;
            Value = goo != null ? goo.Value : source as Mesh;
            return Value != null;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (!(Value is Q)) return false;
            target = (Q)(object)Value;
            return true;
        }

        public bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, ref Guid obj_guid)
        {
            obj_guid = doc.Objects.AddMesh(Value, att);
            return obj_guid != Guid.Empty;
        }
    }
}

namespace Grasshopper.Kernel.Data
{
    using Grasshopper.Kernel.Types;

    /// <summary>A branch address. The stand-in keeps every item in one flat branch.</summary>
    public class GH_Path
    {
        public GH_Path(params int[] indices) { Indices = indices; }
        public int[] Indices { get; }
    }

    public interface IGH_Structure
    {
        int DataCount { get; }
        bool IsEmpty { get; }
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
    }

    public class GH_Structure<T> : IGH_Structure, IEnumerable<T> where T : IGH_Goo
    {
        private readonly List<T> items = new List<T>();

        public int DataCount => items.Count;
        public bool IsEmpty => items.Count == 0;
        public void Append(T data) { items.Add(data); }
        /// <summary>
        /// The path is ignored and every item goes into the one flat list, so `GetEnumerator` and
        /// `AllData` return the items in the order they were appended. Grasshopper's `GH_Structure`
        /// instead appends the item to the branch at that path and creates the branch if it does
        /// not exist.
        /// </summary>
        public void Append(T data, GH_Path path) { items.Add(data); }
        public void Clear() { items.Clear(); }

        public IEnumerable<IGH_Goo> AllData(bool skipNulls)
        {
            foreach (var item in items)
                if (!skipNulls || item != null) yield return item;
        }

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
