// Loads the plug-in assembly by reflection, as Grasshopper does: priority loaders first, then the
// assembly info, then one instance of every component and parameter it holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper;
using Grasshopper.Kernel;

namespace Jellyfish.Example
{
    public class Plugin
    {
        public GH_AssemblyInfo Info { get; private set; }
        public List<IGH_DocumentObject> Objects { get; private set; }

        public static Plugin Load(string assemblyName = "Jellyfish")
        {
            // Keeps only concrete types with a public parameterless constructor, since every
            // object below comes from Activator.CreateInstance(Type).
            var types = Assembly.Load(assemblyName).GetTypes()
                .Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            // Every priority loader runs before the assembly info or any component is created. A
            // loader that returns anything but Proceed stops loading with an exception.
            foreach (var type in types.Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t)))
            {
                var loader = (GH_AssemblyPriority)Activator.CreateInstance(type);
                if (loader.PriorityLoad() != GH_LoadingInstruction.Proceed)
                    throw new InvalidOperationException(type.Name + " refused to load the plug-in");
            }
            // Single throws unless there is exactly one concrete GH_AssemblyInfo subclass. Objects
            // holds one prototype of each component and parameter, sorted by category, subcategory
            // and name.
            return new Plugin
            {
                Info = (GH_AssemblyInfo)Activator.CreateInstance(types.Single(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t))),
                Objects = types.Where(t => typeof(IGH_DocumentObject).IsAssignableFrom(t))
                    .Select(t => (IGH_DocumentObject)Activator.CreateInstance(t))
                    .OrderBy(o => o.Category).ThenBy(o => o.SubCategory).ThenBy(o => o.Name).ToList()
            };
        }

        /// <summary>A new component, by the name its constructor gives it.</summary>
        public GH_Component Create(string name)
        {
            // Matches Name only, not NickName, and takes the first match in sorted order. It
            // returns a new instance, never the prototype, so each definition line gets its own
            // parameters and data.
            var prototype = Objects.OfType<GH_Component>().FirstOrDefault(o => o.Name == name);
            if (prototype == null) throw new ArgumentException("No component named " + name);
            return (GH_Component)Activator.CreateInstance(prototype.GetType());
        }

        public void List(TextWriter output)
        {
            output.WriteLine("{0}: {1}", Info.Name, Info.Description);
            output.WriteLine("Author: {0}", Info.AuthorName);
            output.WriteLine("Category icon {0}: {1}", Info.Name, Size(Instances.ComponentServer.GetCategoryIcon(Info.Name)));
            string group = null;
            foreach (var item in Objects)
            {
                // Grouping works because Objects is sorted by category then subcategory; a header
                // is printed each time that pair changes.
                if (group != item.Category + " / " + item.SubCategory)
                {
                    group = item.Category + " / " + item.SubCategory;
                    output.WriteLine(group);
                }
                output.WriteLine("  {0} {1} ({2}) {3}, icon {4}", item is IGH_Param ? "parameter" : "component",
                    item.Name, item.NickName, item.Exposure, Size(item.Icon_24x24));
            }
        }

        private static string Size(System.Drawing.Bitmap icon)
        {
            return icon == null ? "none" : icon.Width + "x" + icon.Height;
        }
    }
}
