using System.IO;
using System.Linq;
using g3;
using Jellyfish.Example;

namespace Jellyfish.Tests
{
    /// <summary>Solves definition text through the example's runner, as the program itself does.</summary>
    public static class Solve
    {
        private static readonly Plugin plugin = Plugin.Load();

        public static Definition Run(string text)
        {
            var definition = new Definition(plugin, TextWriter.Null);
            definition.Run(text);
            return definition;
        }

        /// <summary>The first item of an output (`id.Output` or `id`), as its plain value.</summary>
        public static T First<T>(this Definition definition, string reference)
        {
            return (T)definition.Values(reference).First();
        }

        public static double At(this ImplicitFunction3d f, double x, double y, double z)
        {
            var p = new Vector3d(x, y, z);
            return f.Value(ref p);
        }

        /// <summary>Closed means every edge has two triangles; with one part, V - E + F = 2.</summary>
        public static bool IsClosed(this DMesh3 mesh)
        {
            return mesh.EdgeIndices().All(e => !mesh.IsBoundaryEdge(e));
        }

        public static int Euler(this DMesh3 mesh)
        {
            return mesh.VertexCount - mesh.EdgeCount + mesh.TriangleCount;
        }
    }
}
