/*
 * Wraps a g3 ImplicitFunction3d as Grasshopper goo so implicit functions can pass between the
 * Jellyfish components. Unlike the mesh goo it does not copy: the constructors, Duplicate and the
 * casts hand the same function object along, so every wrapper references one shared object.
 */
using Grasshopper.Kernel.Types;
using G3ExtensionMethods;
using g3;
using Rhino.Geometry;
using Grasshopper.Kernel;

namespace Jellyfish
{
    public class GH_ImplicitFunction3d : GH_Goo<ImplicitFunction3d>
    {
        public GH_ImplicitFunction3d()
        {
            // The default wrapper holds null, which is what ImplicitFunction3dParam's prompts
            // store; IsValid below still reports true for it.
            this.Value = null;
        }

        public GH_ImplicitFunction3d(GH_ImplicitFunction3d goo)
        {
            this.Value = goo.Value;
        }

        public GH_ImplicitFunction3d(ImplicitFunction3d native)
        {
            this.Value = native;
        }
        public GH_ImplicitFunction3d(BoundedImplicitFunction3d native)
        {
            this.Value = native;
        }
        public override IGH_Goo Duplicate()
        {
            // Duplicate returns this same instance rather than a new wrapper.
            return this;
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override string TypeName
        {
            get { return "ImplicitFunction3d"; }
        }

        public override string TypeDescription
        {
            get { return "ImplicitFunction3d"; }
        }

        public override string ToString()
        {
            return "ImplicitFunction3d";
        }

        public override object ScriptVariable()
        {
            return Value;
        }

        public override bool CastFrom(object source)
        {
            // Any ImplicitFunction3d, bounded or not, is stored by reference.
            if (source is ImplicitFunction3d)
            {
                this.Value = source as ImplicitFunction3d;
                return true;
            }
            if (source is BoundedImplicitFunction3d)
            {
                this.Value = source as BoundedImplicitFunction3d;
                return true;
            }

            // A wrapper source hands over its inner function, not a copy.
            if (source is GH_ImplicitFunction3d)
            {
                var _function = source as GH_ImplicitFunction3d;
                this.Value = _function.Value;
                return true;
            }
            else
                return false;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(ImplicitFunction3d)))
            {
                object tar = this.Value;
                target = (Q)tar;
                return true;
            }
            // Components read their inputs as BoundedImplicitFunction3d through this branch, which
            // casts the stored object to Q.
            if (typeof(Q).IsAssignableFrom(typeof(BoundedImplicitFunction3d)))
            {
                object tar = this.Value;
                target = (Q)tar;
                return true;
            }

            if (typeof(Q).IsAssignableFrom(typeof(GH_ImplicitFunction3d)))
            {
                // A request for the wrapper type gets this object itself.
                object tar = this;
                target = (Q)tar;
                return true;
            }
            else
                return false;
        }
    }
}
