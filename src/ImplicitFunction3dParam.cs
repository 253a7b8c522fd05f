/*
 * Defines the Grasshopper parameter that carries GH_ImplicitFunction3d items; the
 * implicit-function inputs and outputs of these components all use it. Unlike DMesh3Param it
 * offers no viewport preview or baking.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace Jellyfish
{
    public class ImplicitFunction3dParam : GH_PersistentParam<GH_ImplicitFunction3d>
    {
        public ImplicitFunction3dParam()
            : base("ImplicitFunction3dParam", "ImplicitFunction3d", "Implicit Function3d Param", "Jellyfish", "Param")
        { }

        protected override GH_GetterResult Prompt_Singular(ref GH_ImplicitFunction3d value)
        {
            // Choosing a single value from the menu stores a wrapper whose function is null and
            // reports success without prompting.
            value = new GH_ImplicitFunction3d();
            return GH_GetterResult.success;
        }

        protected override GH_GetterResult Prompt_Plural(ref List<GH_ImplicitFunction3d> values)
        {
            values = new List<GH_ImplicitFunction3d>();
            return GH_GetterResult.success;
        }


        /// Gets whether or not the parameter is hidden.

        public bool Hidden { get; set; }


        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.Function3D;
            }
        }

        public override Guid ComponentGuid
        {
            // Fixed so saved definitions find this parameter.
            get { return new Guid("270fc22c-10e1-4929-aa38-93049cf198d2"); }
        }
    }
}
