// Stand-in for geometry3Sharp (g3) implicit functions: own code written from the plug-in's calls; not the real library.
// Values are signed distances (or distance-like): negative inside, zero on the surface.
using System;
using System.Collections.Generic;

namespace g3
{
    public interface ImplicitFunction3d
    {
        double Value(ref Vector3d pt);
    }

    public interface BoundedImplicitFunction3d : ImplicitFunction3d
    {
        AxisAlignedBox3d Bounds();
    }

    public class ImplicitSphere3d : BoundedImplicitFunction3d
    {
        public Vector3d Origin;
        public double Radius = 1.0;

        public double Value(ref Vector3d pt)
        {
            return pt.Distance(Origin) - Radius;
        }

        public AxisAlignedBox3d Bounds()
        {
            return new AxisAlignedBox3d(Origin, Radius, Radius, Radius);
        }
    }

    public class ImplicitAxisAlignedBox3d : BoundedImplicitFunction3d
    {
        public AxisAlignedBox3d AABox;

        public double Value(ref Vector3d pt)
        {
            Vector3d e = 0.5 * AABox.Diagonal;
            return ImplicitBox3d.BoxDistance(pt - AABox.Center, e);
        }

        public AxisAlignedBox3d Bounds()
        {
            return AABox;
        }
    }

    public class ImplicitBox3d : BoundedImplicitFunction3d
    {
        public Box3d Box;

        public double Value(ref Vector3d pt)
        {
            Vector3d d = pt - Box.Center;
            return BoxDistance(new Vector3d(d.Dot(Box.AxisX), d.Dot(Box.AxisY), d.Dot(Box.AxisZ)), Box.Extent);
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = AxisAlignedBox3d.Empty;
            for (int i = 0; i < 8; i++)
            {
                Vector3d x = ((i & 1) == 0 ? -1 : 1) * Box.Extent.x * Box.AxisX;
                Vector3d y = ((i & 2) == 0 ? -1 : 1) * Box.Extent.y * Box.AxisY;
                Vector3d z = ((i & 4) == 0 ? -1 : 1) * Box.Extent.z * Box.AxisZ;
                box.Contain(Box.Center + x + y + z);
            }
            return box;
        }

        // Exact signed distance from local point p to the centred box with half sizes e.
        internal static double BoxDistance(Vector3d p, Vector3d e)
        {
            Vector3d q = new Vector3d(Math.Abs(p.x) - e.x, Math.Abs(p.y) - e.y, Math.Abs(p.z) - e.z);
            Vector3d outside = new Vector3d(Math.Max(q.x, 0), Math.Max(q.y, 0), Math.Max(q.z, 0));
            return outside.Length + Math.Min(MathUtil.Max(q.x, q.y, q.z), 0);
        }
    }

    public class ImplicitUnion3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A, B;

        public double Value(ref Vector3d pt)
        {
            return Math.Min(A.Value(ref pt), B.Value(ref pt));
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = A.Bounds();
            box.Contain(B.Bounds());
            return box;
        }
    }

    public class ImplicitIntersection3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A, B;

        public double Value(ref Vector3d pt)
        {
            return Math.Max(A.Value(ref pt), B.Value(ref pt));
        }

        public AxisAlignedBox3d Bounds()
        {
            // Disjoint children give an inverted box here rather than g3's Empty, because this
            // stub's Intersect does no emptiness check.
            return A.Bounds().Intersect(B.Bounds());
        }
    }

    public class ImplicitDifference3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A, B;

        public double Value(ref Vector3d pt)
        {
            return Math.Max(A.Value(ref pt), -B.Value(ref pt));
        }

        public AxisAlignedBox3d Bounds()
        {
            return A.Bounds();
        }
    }

    public class ImplicitNaryUnion3d : BoundedImplicitFunction3d
    {
        public List<BoundedImplicitFunction3d> Children;

        public double Value(ref Vector3d pt)
        {
            double v = Children[0].Value(ref pt);
            for (int i = 1; i < Children.Count; i++)
            {
                v = Math.Min(v, Children[i].Value(ref pt));
            }
            return v;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = Children[0].Bounds();
            for (int i = 1; i < Children.Count; i++)
            {
                box.Contain(Children[i].Bounds());
            }
            return box;
        }
    }

    public class ImplicitNaryIntersection3d : BoundedImplicitFunction3d
    {
        public List<BoundedImplicitFunction3d> Children;

        public double Value(ref Vector3d pt)
        {
            double v = Children[0].Value(ref pt);
            for (int i = 1; i < Children.Count; i++)
            {
                v = Math.Max(v, Children[i].Value(ref pt));
            }
            return v;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = Children[0].Bounds();
            for (int i = 1; i < Children.Count; i++)
            {
                box = box.Intersect(Children[i].Bounds());
            }
            return box;
        }
    }

    public class ImplicitNaryDifference3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A;
        public List<BoundedImplicitFunction3d> BSet;

        public double Value(ref Vector3d pt)
        {
            double v = A.Value(ref pt);
            foreach (BoundedImplicitFunction3d b in BSet)
            {
                v = Math.Max(v, -b.Value(ref pt));
            }
            return v;
        }

        public AxisAlignedBox3d Bounds()
        {
            return A.Bounds();
        }
    }

    // The pairwise step of the plug-in's ImplicitNaryBlend3d fold.
    public class ImplicitBlend3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A, B;
        public double ExpandBounds = 0.25;

        private double weightA = 0.01, weightB = 0.01, blend = 2.0;
        public double WeightA
        {
            get { return weightA; }
            set { weightA = MathUtil.Clamp(value, 0.00001, 100000.0); }
        }
        public double WeightB
        {
            get { return weightB; }
            set { weightB = MathUtil.Clamp(value, 0.00001, 100000.0); }
        }
        public double Blend
        {
            get { return blend; }
            set { blend = MathUtil.Clamp(value, 0.0, 100000.0); }
        }

        public double Value(ref Vector3d pt)
        {
            double a = A.Value(ref pt), b = B.Value(ref pt);
            if (a * a + b * b > 1e12)
            {
                return Math.Min(a, b);
            }
            double fa = a / weightA, fb = b / weightB;
            double blendR = blend / (1 + fa * fa + fb * fb);
            return 0.666666 * (a + b - Math.Sqrt(a * a + b * b - a * b)) - blendR;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = A.Bounds();
            box.Contain(B.Bounds());
            box.Expand(ExpandBounds * box.MaxDim);
            return box;
        }
    }

    public class ImplicitOffset3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A;
        public double Offset;

        public double Value(ref Vector3d pt)
        {
            return A.Value(ref pt) - Offset;
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = A.Bounds();
            if (Offset > 0)
            {
                box.Expand(Offset);
            }
            return box;
        }
    }

    public class ImplicitShell3d : BoundedImplicitFunction3d
    {
        public BoundedImplicitFunction3d A;
        public Interval1d Inside;

        public double Value(ref Vector3d pt)
        {
            double v = A.Value(ref pt);
            return Math.Max(Inside.a - v, v - Inside.b);
        }

        public AxisAlignedBox3d Bounds()
        {
            AxisAlignedBox3d box = A.Bounds();
            if (Inside.b > 0)
            {
                box.Expand(Inside.b);
            }
            return box;
        }
    }
}
