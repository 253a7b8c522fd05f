// Solves a definition file line by line, as the canvas would: each line makes a component, wires its
// inputs to earlier outputs or constants, solves it and prints every output item and runtime message.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using g3;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Vector3d = Rhino.Geometry.Vector3d;

namespace Jellyfish.Example
{
    /// <summary>
    /// Keeps the components solved so far by their ids. A later line can then wire an input to an
    /// earlier id, or bake or preview that id's outputs.
    /// </summary>
    public class Definition
    {
        private readonly Plugin plugin;
        private readonly TextWriter output;

        public Definition(Plugin plugin, TextWriter output)
        {
            this.plugin = plugin;
            this.output = output;
        }

        /// <summary>
        /// Maps each line's id to its solved component. A repeated id replaces the entry, but
        /// inputs already wired to the old component keep it as their source.
        /// </summary>
        public Dictionary<string, GH_Component> Components { get; } = new Dictionary<string, GH_Component>();

        /// <summary>Solves every line; a line that cannot be read is reported and skipped.</summary>
        public bool Run(string text)
        {
            bool ok = true;
            // Splitting only on '\n' leaves a trailing '\r' on Windows line ends. Words treats it
            // as whitespace, so it never reaches a value.
            foreach (var line in text.Split('\n'))
            {
                try
                {
                    Solve(Words(line));
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is KeyNotFoundException)
                {
                    output.WriteLine("error: {0} in: {1}", e.Message, line.Trim());
                    ok = false;
                }
            }
            return ok;
        }

        /// <summary>The items of an output, `id.Output` or `id` for the first, as plain values.</summary>
        public List<object> Values(string reference)
        {
            // Flattens the output's tree without regard to paths. Null items stay as null entries,
            // so each index matches the [i] printed by Solve.
            return Output(reference).VolatileData.AllData(false).Select(goo => goo?.ScriptVariable()).ToList();
        }

        private void Solve(List<string> words)
        {
            // An empty or comment-only line gives no words and is skipped.
            if (words.Count == 0) return;
            // "bake id" and "preview id" act on the outputs of an already solved component. Words
            // after the id are ignored.
            if (words[0] == "bake" || words[0] == "preview")
            {
                var outputs = Components[words[1]].Params.Output;
                if (words[0] == "bake") Bake(words[1], outputs); else Preview(words[1], outputs);
                return;
            }
            // Every other line must read "id = Component ..."; the id itself is not checked and
            // may be any word.
            if (words.Count < 3 || words[1] != "=") throw new FormatException("expected: id = Component Input=value ...");
            var component = plugin.Create(words[2]);
            // Counts the constants each input has received so far, so repeated words on one input
            // fill indices 0, 1, 2 ... of branch {0}. For example, Points=1,0,0 Points=2,0,0 gives
            // one list of two points.
            var counts = new Dictionary<IGH_Param, int>();
            foreach (var word in words.Skip(3))
            {
                int eq = word.IndexOf('=');
                // eq < 1 rejects a word with no '=' and a word that starts with '=', which would
                // have an empty name.
                if (eq < 1) throw new FormatException("expected Input=value, not " + word);
                string name = word.Substring(0, eq), value = word.Substring(eq + 1);
                // A match on the full name wins over a match on the nickname, and the first match
                // in input order is used.
                var input = component.Params.Input.FirstOrDefault(p => p.Name == name)
                    ?? component.Params.Input.FirstOrDefault(p => p.NickName == name);
                if (input == null) throw new ArgumentException(words[2] + " has no input " + name);
                // A value is a reference when its text before the first '.' is a known id, as in
                // "a.Mesh" or plain "a". Such an input gets that output as a source instead of a
                // constant, and any constant whose text begins that way is read as a reference
                // too.
                if (Components.ContainsKey(value.Split('.')[0]))
                {
                    input.AddSource(Output(value));
                    continue;
                }
                int count;
                counts.TryGetValue(input, out count);
                input.AddVolatileData(new GH_Path(0), count, Parse(value));
                counts[input] = count + 1;
            }
            // Solving happens before the component is stored, so a line cannot refer to its own
            // id. ComputeData collects the referenced outputs as input at this point.
            component.ComputeData();
            Components[words[0]] = component;
            // Prints each item as id.Output[index] = value through Format. The messages then
            // follow, errors first, then warnings, then remarks.
            foreach (var param in component.Params.Output)
            {
                int i = 0;
                foreach (var item in param.VolatileData.AllData(false))
                    output.WriteLine("{0}.{1}[{2}] = {3}", words[0], param.Name, i++, Format(item?.ScriptVariable()));
            }
            foreach (var level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark })
                foreach (var message in component.RuntimeMessages(level))
                    output.WriteLine("{0}: {1}: {2}", words[0], level, message);
        }

        private IGH_Param Output(string reference)
        {
            // Splitting with a count of 2 keeps everything after the first '.' as the output name,
            // so "a.b.c" looks for an output named "b.c". An unknown id throws
            // KeyNotFoundException, which Run reports.
            var parts = reference.Split(new[] { '.' }, 2);
            var outputs = Components[parts[0]].Params.Output;
            if (parts.Length == 1) return outputs[0];
            var found = outputs.FirstOrDefault(p => p.Name == parts[1]) ?? outputs.FirstOrDefault(p => p.NickName == parts[1]);
            if (found == null) throw new ArgumentException(parts[0] + " has no output " + parts[1]);
            return found;
        }

        private void Bake(string id, List<IGH_Param> outputs)
        {
            // Bakes into the active Rhino document with null attributes. ids collects the Guids of
            // the baked objects, and their count is printed beside the document's total.
            var doc = RhinoDoc.ActiveDoc;
            var ids = new List<Guid>();
            foreach (var param in outputs.OfType<IGH_BakeAwareObject>().Where(p => p.IsBakeCapable))
                param.BakeGeometry(doc, null, ids);
            output.WriteLine("bake {0}: {1} baked, the document holds {2} objects", id, ids.Count, doc.Objects.Count);
        }

        private void Preview(string id, List<IGH_Param> outputs)
        {
            // A fresh pipeline for each preview, so the counts read from it cover only these
            // outputs. The box starts empty and grows by each drawn output's clipping box; it
            // prints as "empty" when nothing was drawn.
            var pipeline = new DisplayPipeline();
            var args = new GH_PreviewArgs(pipeline, new DisplayMaterial(), Color.Black);
            var box = BoundingBox.Empty;
            // Outputs that are hidden or not preview-capable are skipped, and meshes are drawn
            // before wires.
            foreach (var param in outputs.OfType<IGH_PreviewObject>().Where(p => p.IsPreviewCapable && !p.Hidden))
            {
                param.DrawViewportMeshes(args);
                param.DrawViewportWires(args);
                box.Union(param.ClippingBox);
            }
            output.WriteLine("preview {0}: {1} shaded, {2} wires, clipping box {3}", id,
                pipeline.ShadedMeshes.Count, pipeline.WireMeshes.Count, Format(box));
        }

        /// <summary>Splits a line at spaces outside quotes and brackets, dropping a # comment.</summary>
        private static List<string> Words(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            // The appended space ends the last word inside the loop.
            foreach (char c in line + " ")
            {
                // Quotes and parentheses stay in the word for Parse to read. Depth keeps "(1, 2,
                // 3)" together as one word, and quotes keep "a b" together.
                if (c == '"') quoted = !quoted;
                else if (!quoted && c == '(') depth++;
                else if (!quoted && c == ')') depth--;
                // '#' ends the line only outside quotes, even inside parentheses, and is itself
                // dropped. The word built so far is added after the loop.
                if (!quoted && c == '#') break;
                if (!quoted && depth == 0 && char.IsWhiteSpace(c))
                {
                    if (word.Length > 0) words.Add(word.ToString());
                    word.Clear();
                }
                else word.Append(c);
            }
            if (word.Length > 0) words.Add(word.ToString());
            return words;
        }

        private static object Parse(string value)
        {
            // Trim removes every leading and trailing quote, so "\"a b\"" gives the text a b.
            if (value.StartsWith("\"")) return value.Trim('"');
            if (value == "true" || value == "false") return value == "true";
            // Text before the first '(' names the kind, and the rest, minus trailing ')', is the
            // body. For example, "box(0,0,0,1,1,1)" gives kind "box" and body "0,0,0,1,1,1";
            // without '(' the whole value is the body.
            int open = value.IndexOf('(');
            string kind = open < 0 ? "" : value.Substring(0, open);
            string body = open < 0 ? value : value.Substring(open + 1).TrimEnd(')');
            if (kind == "mesh")
            {
                // The mesh body has the form vertex coordinates;face indices. Vertices are read in
                // triples and faces as triangles of vertex indices, and a leftover that doesn't
                // fill a triple is ignored. For example, mesh(0,0,0,1,0,0,0,1,0;0,1,2) gives one
                // triangle.
                var parts = body.Split(';');
                var v = Numbers(parts[0]);
                var f = Numbers(parts[1]);
                var mesh = new Mesh();
                for (int i = 0; i + 2 < v.Length; i += 3) mesh.Vertices.Add(v[i], v[i + 1], v[i + 2]);
                for (int i = 0; i + 2 < f.Length; i += 3) mesh.Faces.AddFace((int)f[i], (int)f[i + 1], (int)f[i + 2]);
                return mesh;
            }
            var n = Numbers(body);
            switch (kind)
            {
                // Nine numbers: origin, x-axis, then y-axis.
                case "plane": return new Plane(new Point3d(n[0], n[1], n[2]), new Vector3d(n[3], n[4], n[5]), new Vector3d(n[6], n[7], n[8]));
                // Six numbers: min x, y, z, then max x, y, z.
                case "box": return new Box(new BoundingBox(n[0], n[1], n[2], n[3], n[4], n[5]));
                // One point per three numbers; one or two extra numbers are dropped.
                case "polyline": return new PolylineCurve(Enumerable.Range(0, n.Length / 3).Select(i => new Point3d(n[3 * i], n[3 * i + 1], n[3 * i + 2])));
                // Five numbers x0,y0,x1,y1,z: a world-aligned plane at height z, spanning x0..x1
                // and y0..y1.
                case "srf": return new PlaneSurface(new Plane(new Point3d(0, 0, n[4]), Vector3d.XAxis, Vector3d.YAxis), new Interval(n[0], n[2]), new Interval(n[1], n[3]));
                case "":
                    // A bare value of three numbers is a point and one number is a double, so "2"
                    // gives 2.0 and "1,2,3" gives a point. Two or four numbers fall through to the
                    // FormatException.
                    if (n.Length == 3) return new Point3d(n[0], n[1], n[2]);
                    if (n.Length == 1) return n[0];
                    break;
            }
            throw new FormatException("cannot read the value " + value);
        }

        private static double[] Numbers(string text)
        {
            // The invariant culture makes '.' the decimal point on every machine. Text that is not
            // a number throws FormatException, which Run reports. Spaces around the numbers, as in
            // "1, 2, 3", are accepted.
            return text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case null: return "null";
                case double d: return Number(d);
                case Point3d p: return Format(p);
                case Vector3d v: return Number(v.X) + "," + Number(v.Y) + "," + Number(v.Z);
                // An invalid box, such as BoundingBox.Empty, prints as "empty".
                case BoundingBox b: return b.IsValid ? "min " + Format(b.Min) + " max " + Format(b.Max) : "empty";
                case Box box: return "box " + Format(box.BoundingBox);
                case DMesh3 m: return string.Format("DMesh3 {0} vertices, {1} faces, {2}", m.VertexCount, m.TriangleCount, Format(m.CachedBounds));
                case Mesh m: return string.Format("Mesh {0} vertices, {1} faces, {2}", m.Vertices.Count, m.Faces.Count, Format(m.GetBoundingBox(true)));
                case Curve c:
                    Polyline polyline;
                    // The point count is shown only for curves that TryGetPolyline accepts; any
                    // other curve shows 0.
                    return string.Format("Curve {0} points, start {1}, end {2}", c.TryGetPolyline(out polyline) ? polyline.Count : 0, Format(c.PointAtStart), Format(c.PointAtEnd));
                case AxisAlignedBox3d a: return "min " + Format(new Point3d(a.Min.x, a.Min.y, a.Min.z)) + " max " + Format(new Point3d(a.Max.x, a.Max.y, a.Max.z));
                // Implicit functions from g3 print their runtime type name and their bounds.
                case BoundedImplicitFunction3d f: return value.GetType().Name + " bounds " + Format(f.Bounds());
                default: return value.ToString();
            }
        }

        private static string Format(Point3d p)
        {
            return Number(p.X) + "," + Number(p.Y) + "," + Number(p.Z);
        }

        private static string Number(double d)
        {
            // G6 keeps at most six significant digits, so 0.1 + 0.2 prints as 0.3 instead of
            // 0.30000000000000004.
            return d.ToString("G6", CultureInfo.InvariantCulture);
        }
    }
}
