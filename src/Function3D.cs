/*
 * Samples a symbolic expression as an implicit field, binding the point's coordinates to variables
 * x, y and z and returning the real result.
 */
using System.Collections.Generic;
using g3;
using MathNet.Symbolics;

namespace Jellyfish
{
    public class Function3D : ImplicitFunction3d
    {
        public SymbolicExpression expressionP;
        public double Value(ref Vector3d pt)
        {
            var vars = new Dictionary<string, FloatingPoint>
            {
                ["x"] = pt.x, ["y"] = pt.y, ["z"] = pt.z
            };
            return this.expressionP.Evaluate(vars).RealValue;
        }
    }
}
