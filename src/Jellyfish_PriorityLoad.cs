/*
 * Runs when Grasshopper loads the assembly and registers the Jellyfish category icon, then returns
 * Proceed so that loading continues.
 */
using Grasshopper;
using Grasshopper.Kernel;

namespace Jellyfish
{
    public class Jellyfish_PriorityLoad : GH_AssemblyPriority
    {
        public override GH_LoadingInstruction PriorityLoad()
        {
            Instances.ComponentServer.AddCategoryIcon("Jellyfish", Properties.Resources.JellyfishIcon);

            return GH_LoadingInstruction.Proceed;
        }
    }
}
