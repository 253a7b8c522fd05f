// Stand-in for MathNet.Symbolics: own code written from the plug-in's calls; not the real library.
// Parses infix text into an immutable tree once; Evaluate computes its real value (thread-safe).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MathNet.Symbolics
{
    public class FloatingPoint
    {
        private FloatingPoint(double value)
        {
            RealValue = value;
        }

        public double RealValue { get; }

        public static implicit operator FloatingPoint(double value)
        {
            return new FloatingPoint(value);
        }
    }

    public class SymbolicExpression
    {
        private readonly Node root;

        private SymbolicExpression(Node root)
        {
            this.root = root;
        }

        /// <summary>
        /// The tree is kept exactly as the text reads. MathNet.Symbolics simplifies an expression
        /// as it builds it, so "x+x" becomes "2*x" there, while this stub keeps both terms and
        /// evaluates them separately.
        /// </summary>
        public static SymbolicExpression Parse(string infix)
        {
            var p = new Parser(infix);
            Node n = p.Expr();
            p.SkipSpace();
            if (p.Pos < p.Text.Length) { throw p.Error("unexpected '" + p.Text[p.Pos] + "'"); }
            return new SymbolicExpression(n);
        }

        public FloatingPoint Evaluate(IDictionary<string, FloatingPoint> symbols)
        {
            return root.Eval(symbols);
        }

        /// <summary>
        /// An identifier followed by '(' must be one of these thirteen one-argument names, or
        /// `Parse` throws a `FormatException`. MathNet.Symbolics parses more functions, such as
        /// `cot`.
        /// </summary>
        private static readonly Dictionary<string, Func<double, double>> Functions = new Dictionary<string, Func<double, double>>
        {
            ["sin"] = Math.Sin, ["cos"] = Math.Cos, ["tan"] = Math.Tan,
            ["asin"] = Math.Asin, ["acos"] = Math.Acos, ["atan"] = Math.Atan,
            ["sinh"] = Math.Sinh, ["cosh"] = Math.Cosh, ["tanh"] = Math.Tanh,
            ["exp"] = Math.Exp, ["ln"] = Math.Log, ["sqrt"] = Math.Sqrt, ["abs"] = Math.Abs,
        };

        private static readonly Func<double, double> Negate = v => -v;

        private abstract class Node
        {
            public abstract double Eval(IDictionary<string, FloatingPoint> s);
        }

        private sealed class Num : Node
        {
            public double Value;
            public override double Eval(IDictionary<string, FloatingPoint> s) { return Value; }
        }

        private sealed class Var : Node
        {
            public string Name;
            public override double Eval(IDictionary<string, FloatingPoint> s)
            {
                FloatingPoint v;
                if (s.TryGetValue(Name, out v)) { return v.RealValue; }
                if (Name == "pi") { return Math.PI; }
                if (Name == "e") { return Math.E; }
                throw new ArgumentException("Variable '" + Name + "' has no value.");
            }
        }

        private sealed class Call : Node
        {
            public Func<double, double> F;
            public Node A;
            public override double Eval(IDictionary<string, FloatingPoint> s) { return F(A.Eval(s)); }
        }

        private sealed class Bin : Node
        {
            public char Op;
            public Node A, B;
            public override double Eval(IDictionary<string, FloatingPoint> s)
            {
                double a = A.Eval(s), b = B.Eval(s);
                switch (Op)
                {
                    case '+': return a + b;
                    case '-': return a - b;
                    case '*': return a * b;
                    case '/': return a / b;
                    default: return Math.Pow(a, b);
                }
            }
        }

        // Recursive descent: expr = term {(+|-) term}; term = unary {(*|/) unary};
        // unary = (-|+) unary | power; power = primary [^ unary] (right-grouping).
        private sealed class Parser
        {
            public readonly string Text;
            public int Pos;

            public Parser(string text)
            {
                Text = text;
            }

            public FormatException Error(string what)
            {
                return new FormatException("Cannot parse expression \"" + Text + "\": " + what + " at position " + Pos + ".");
            }

            public void SkipSpace()
            {
                while (Pos < Text.Length && char.IsWhiteSpace(Text[Pos])) { Pos++; }
            }

            private bool Accept(char c)
            {
                SkipSpace();
                if (Pos < Text.Length && Text[Pos] == c)
                {
                    Pos++;
                    return true;
                }
                return false;
            }

            public Node Expr()
            {
                Node n = Term();
                while (true)
                {
                    if (Accept('+')) { n = new Bin { Op = '+', A = n, B = Term() }; }
                    else if (Accept('-')) { n = new Bin { Op = '-', A = n, B = Term() }; }
                    else { return n; }
                }
            }

            private Node Term()
            {
                Node n = Unary();
                while (true)
                {
                    if (Accept('*')) { n = new Bin { Op = '*', A = n, B = Unary() }; }
                    else if (Accept('/')) { n = new Bin { Op = '/', A = n, B = Unary() }; }
                    else { return n; }
                }
            }

            private Node Unary()
            {
                if (Accept('-')) { return new Call { F = Negate, A = Unary() }; }
                if (Accept('+')) { return Unary(); }
                Node n = Primary();
                return Accept('^') ? new Bin { Op = '^', A = n, B = Unary() } : n;
            }

            private Node Primary()
            {
                SkipSpace();
                if (Pos >= Text.Length) { throw Error("unexpected end of text"); }
                char c = Text[Pos];
                if (Accept('('))
                {
                    Node n = Expr();
                    if (!Accept(')')) { throw Error("missing ')'"); }
                    return n;
                }
                int start = Pos;
                if (char.IsDigit(c) || c == '.')
                {
                    while (Pos < Text.Length && (char.IsDigit(Text[Pos]) || Text[Pos] == '.')) { Pos++; }
                    // Exponent only when digits follow the 'e' (so "2*e" keeps the constant).
                    int k = Pos + 1;
                    if (k < Text.Length && (Text[k] == '+' || Text[k] == '-')) { k++; }
                    if (Pos < Text.Length && (Text[Pos] == 'e' || Text[Pos] == 'E') && k < Text.Length && char.IsDigit(Text[k]))
                    {
                        Pos = k;
                        while (Pos < Text.Length && char.IsDigit(Text[Pos])) { Pos++; }
                    }
                    double v;
                    string s = Text.Substring(start, Pos - start);
                    if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    {
                        Pos = start;
                        throw Error("bad number '" + s + "'");
                    }
                    return new Num { Value = v };
                }
                if (char.IsLetter(c) || c == '_')
                {
                    while (Pos < Text.Length && (char.IsLetterOrDigit(Text[Pos]) || Text[Pos] == '_')) { Pos++; }
                    string name = Text.Substring(start, Pos - start);
                    if (!Accept('(')) { return new Var { Name = name }; }
                    Func<double, double> f;
                    if (!Functions.TryGetValue(name, out f))
                    {
                        Pos = start;
                        throw Error("unknown function '" + name + "'");
                    }
                    Node a = Expr();
                    if (!Accept(')')) { throw Error("missing ')'"); }
                    return new Call { F = f, A = a };
                }
                throw Error("unexpected '" + c + "'");
            }
        }
    }
}
