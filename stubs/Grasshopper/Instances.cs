// Stand-in for the Grasshopper host: the application-wide objects the plug-in touches.
using System.Collections.Generic;
using System.Drawing;

namespace Grasshopper
{
    public static class Instances
    {
        public static Kernel.GH_ComponentServer ComponentServer { get; } = new Kernel.GH_ComponentServer();
    }

    public static class CentralSettings
    {
        public static bool PreviewMeshEdges { get; set; } = true;
    }
}

namespace Grasshopper.Kernel
{
    /// <summary>Keeps the ribbon tab icons that plug-ins register while loading.</summary>
    public class GH_ComponentServer
    {
        private readonly Dictionary<string, Bitmap> categoryIcons = new Dictionary<string, Bitmap>();

        public void AddCategoryIcon(string category, Bitmap icon)
        {
            categoryIcons[category] = icon;
        }

        public Bitmap GetCategoryIcon(string category)
        {
            Bitmap icon;
            return categoryIcons.TryGetValue(category, out icon) ? icon : null;
        }
    }
}
