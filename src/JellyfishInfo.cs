using System;
using System.Drawing;
using Grasshopper.Kernel;
using Jellyfish.Properties;

namespace Jellyfish
{
    /// <summary>
    /// Assembly metadata Grasshopper reads to list this plug-in.
    /// </summary>
    public class JellyfishInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get { return "Jellyfish"; }
        }
        public override Bitmap Icon
        {
            get
            {
                //Return a 24x24 pixel bitmap to represent this GHA library.
                return Resources.JellyfishIcon;
            }
        }
        public override string Description
        {
            get
            {
                //Return a short string describing the purpose of this GHA library.
                return "Grasshopper plugin for implicit modeling using the open source geometry3Sharp library. Geometry3Sharp open source link: https://github.com/gradientspace/geometry3Sharp";
            }
        }
        public override Guid Id
        {
            get
            {
                // This Id identifies the plug-in to Grasshopper and must not change between
                // builds.
                return new Guid("f25ca607-7263-483f-85ae-c0adf6462822");
            }
        }

        public override string AuthorName
        {
            get
            {
                //Return a string identifying you or your company.
                return "Jordan Sample";
            }
        }
        public override string AuthorContact
        {
            get
            {
                //Return a string representing your preferred contact details.
                return "";
            }
        }
    }
}
