// Stand-in for the Grasshopper host: the component base class with its parameter managers, and the
// solver that collects inputs, runs SolveInstance once per iteration and keeps runtime messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    public abstract class GH_Component : IGH_DocumentObject
    {
        private readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        public abstract Guid ComponentGuid { get; }
        protected virtual Bitmap Icon => null;
        public Bitmap Icon_24x24 => Icon;

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            var message = new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text);
            if (!messages.Contains(message)) messages.Add(message);
        }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            return messages.Where(m => m.Key == level).Select(m => m.Value).ToList();
        }

        /// <summary>
        /// Collects every input, then calls SolveInstance once per iteration: as many as the longest
        /// item-access input holds, shorter ones repeating their last item. An exception thrown by
        /// SolveInstance becomes an error message.
        /// </summary>
        public void ComputeData()
        {
            messages.Clear();
            foreach (var output in Params.Output) output.ClearData();
            foreach (var input in Params.Input) input.CollectData();
            // Each input is flattened into one list regardless of branch paths, so the iterations
            // pair items by index only. Grasshopper itself matches data tree branches path by path
            // before pairing items.
            var data = Params.Input.Select(p => p.VolatileData.AllData(false).ToList()).ToList();
            // With no item-access input, or with all of them empty, this stub still runs
            // SolveInstance once. Grasshopper instead skips the solution and warns when an input
            // that is not optional collects no data.
            int iterations = Math.Max(1, Params.Input.Where(p => p.Access == GH_ParamAccess.item)
                .Select(p => p.VolatileData.DataCount).DefaultIfEmpty(0).Max());
            for (int i = 0; i < iterations; i++)
            {
                try
                {
                    SolveInstance(new GH_DataAccess(this, data, i));
                }
                catch (Exception e)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + e.Message);
                }
            }
        }

        private class GH_DataAccess : IGH_DataAccess
        {
            private readonly GH_Component owner;
            private readonly List<List<IGH_Goo>> data;

            public GH_DataAccess(GH_Component owner, List<List<IGH_Goo>> data, int iteration)
            {
                this.owner = owner;
                this.data = data;
                Iteration = iteration;
            }

            public int Iteration { get; }

            public bool GetData<T>(int index, ref T destination)
            {
                var items = data[index];
                var item = items.Count == 0 ? null : items[Math.Min(Iteration, items.Count - 1)];
                return item == null ? Missing(index) : Cast(item, ref destination);
            }

            public bool GetDataList<T>(int index, List<T> list)
            {
                var items = data[index].Where(item => item != null).ToList();
                if (items.Count == 0) return Missing(index);
                foreach (var item in items)
                {
                    T value = default(T);
                    if (Cast(item, ref value)) list.Add(value);
                }
                return true;
            }

            public bool SetData(int paramIndex, object data)
            {
                owner.Params.Output[paramIndex].AddVolatileData(null, 0, data);
                return true;
            }

            public bool SetDataList(int paramIndex, IEnumerable data)
            {
                foreach (var item in data) SetData(paramIndex, item);
                return true;
            }

            private bool Missing(int index)
            {
                owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + owner.Params.Input[index].Name + " failed to collect data");
                return false;
            }

            private bool Cast<T>(IGH_Goo item, ref T destination)
            {
                if (item is T)
                {
                    destination = (T)item;
                    return true;
                }
                if (item.CastTo(ref destination)) return true;
                owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid cast: " + item.TypeName + " » " + typeof(T).Name);
                return false;
            }
        }

        private static int Register(List<IGH_Param> parameters, IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access)
        {
            parameter.Name = name;
            parameter.NickName = nickname;
            parameter.Description = description;
            parameter.Access = access;
            parameters.Add(parameter);
            return parameters.Count - 1;
        }

        public class GH_InputParamManager
        {
            private readonly GH_Component owner;

            public GH_InputParamManager(GH_Component owner) { this.owner = owner; }

            public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access)
            {
                return Register(owner.Params.Input, parameter, name, nickname, description, access);
            }

            private int Add<T>(string name, string nickname, string description, GH_ParamAccess access, object[] defaults) where T : class, IGH_Goo
            {
                var parameter = new GH_BuiltInParam<T>();
                parameter.SetPersistentData(defaults);
                return AddParameter(parameter, name, nickname, description, access);
            }

            private int Add(string name, string nickname, string description, GH_ParamAccess access, params object[] defaults)
            {
                // Every input kind but mesh comes through here as the same generic parameter
                // holding GH_ObjectWrapper items, so number, point, curve and other inputs differ
                // only by name. Grasshopper gives each kind its own parameter class, such as
                // Param_Number or Param_Point.
                return Add<GH_ObjectWrapper>(name, nickname, description, access, defaults);
            }

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) => Add(name, nickname, description, access, @default);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) => Add(name, nickname, description, access, @default);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) => Add(name, nickname, description, access, @default);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access, Point3d @default) => Add(name, nickname, description, access, @default);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access, Plane @default) => Add(name, nickname, description, access, @default);
            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access, Box @default) => Add(name, nickname, description, access, @default);
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<GH_Mesh>(name, nickname, description, access, new object[0]);
        }

        public class GH_OutputParamManager
        {
            private readonly GH_Component owner;

            public GH_OutputParamManager(GH_Component owner) { this.owner = owner; }

            public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access)
            {
                return Register(owner.Params.Output, parameter, name, nickname, description, access);
            }

            private int Add<T>(string name, string nickname, string description, GH_ParamAccess access) where T : class, IGH_Goo
            {
                // Outputs likewise all use one generic parameter type, GH_Mesh for meshes, where
                // Grasshopper registers a typed parameter for each kind.
                return AddParameter(new GH_BuiltInParam<T>(), name, nickname, description, access);
            }

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<GH_ObjectWrapper>(name, nickname, description, access);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<GH_ObjectWrapper>(name, nickname, description, access);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<GH_ObjectWrapper>(name, nickname, description, access);
            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<GH_ObjectWrapper>(name, nickname, description, access);
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<GH_ObjectWrapper>(name, nickname, description, access);
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<GH_ObjectWrapper>(name, nickname, description, access);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<GH_ObjectWrapper>(name, nickname, description, access);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<GH_Mesh>(name, nickname, description, access);
        }
    }
}
