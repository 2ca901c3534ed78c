// Stand-in for devDept Eyeshot (devDept.Geometry): affine transformations.
// A 4x4 matrix (column vectors: (a * b) * p = a * (b * p)). Rotation(...) and Translation(...)
// replace the matrix rather than compose with it; vectors take only the linear part.
using System;

namespace devDept.Geometry
{
	public class Transformation
	{
		double[,] m = Identity();

		public Transformation() { }

		/// <summary>Sets the matrix to a rotation by <paramref name="angle"/> radians about the axis through the origin.</summary>
		public void Rotation(double angle, Vector3D axis) => m = RotationMatrix(angle, axis);

		/// <summary>Sets the matrix to a translation.</summary>
		public void Translation(double dx, double dy, double dz) => m = TranslationMatrix(dx, dy, dz);

		internal void SetMatrix(double[,] matrix) => m = matrix;

		internal void Apply(double x, double y, double z, bool withTranslation, out double rx, out double ry, out double rz)
		{
			double w = withTranslation ? 1 : 0;
			rx = m[0, 0] * x + m[0, 1] * y + m[0, 2] * z + m[0, 3] * w;
			ry = m[1, 0] * x + m[1, 1] * y + m[1, 2] * z + m[1, 3] * w;
			rz = m[2, 0] * x + m[2, 1] * y + m[2, 2] * z + m[2, 3] * w;
		}

		internal bool IsIdentity
		{
			get
			{
				for (int i = 0; i < 4; i++)
					for (int j = 0; j < 4; j++)
						if (m[i, j] != (i == j ? 1 : 0)) return false;
				return true;
			}
		}

		public static Transformation operator *(Transformation a, Transformation b)
		{
			var r = new Transformation();
			r.m = Multiply(a.m, b.m);
			return r;
		}

		/// <summary>A new, transformed point.</summary>
		public static Point3D operator *(Transformation t, Point3D p)
		{
			t.Apply(p.X, p.Y, p.Z, true, out double x, out double y, out double z);
			return new Point3D(x, y, z);
		}

		/// <summary>A new vector, transformed without the translation.</summary>
		public static Vector3D operator *(Transformation t, Vector3D v)
		{
			t.Apply(v.X, v.Y, v.Z, false, out double x, out double y, out double z);
			return new Vector3D(x, y, z);
		}

		internal static double[,] Identity()
		{
			var r = new double[4, 4];
			for (int i = 0; i < 4; i++) r[i, i] = 1;
			return r;
		}

		internal static double[,] Multiply(double[,] a, double[,] b)
		{
			var r = new double[4, 4];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					double s = 0;
					for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
					r[i, j] = s;
				}
			return r;
		}

		internal static double[,] TranslationMatrix(double dx, double dy, double dz)
		{
			var r = Identity();
			r[0, 3] = dx; r[1, 3] = dy; r[2, 3] = dz;
			return r;
		}

		// Rodrigues' rotation about a unit axis through the origin
		internal static double[,] RotationMatrix(double angle, Point3D axis)
		{
			double l = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
			double x = axis.X / l, y = axis.Y / l, z = axis.Z / l;
			double c = Math.Cos(angle), s = Math.Sin(angle), k = 1 - c;
			var r = Identity();
			r[0, 0] = c + x * x * k; r[0, 1] = x * y * k - z * s; r[0, 2] = x * z * k + y * s;
			r[1, 0] = y * x * k + z * s; r[1, 1] = c + y * y * k; r[1, 2] = y * z * k - x * s;
			r[2, 0] = z * x * k - y * s; r[2, 1] = z * y * k + x * s; r[2, 2] = c + z * z * k;
			return r;
		}
	}

	public class Translation : Transformation
	{
		public Translation(Vector3D delta) => SetMatrix(TranslationMatrix(delta.X, delta.Y, delta.Z));
	}

	public class Rotation : Transformation
	{
		/// <summary>Rotation by <paramref name="angle"/> radians about the axis through the origin.</summary>
		public Rotation(double angle, Vector3D axis) => SetMatrix(RotationMatrix(angle, axis));

		/// <summary>Rotation by <paramref name="angle"/> radians about the axis from <paramref name="first"/> to <paramref name="second"/>.</summary>
		public Rotation(double angle, Point3D first, Point3D second)
		{
			var axis = Vector3D.Subtract(second, first);
			SetMatrix(Multiply(TranslationMatrix(first.X, first.Y, first.Z),
				Multiply(RotationMatrix(angle, axis), TranslationMatrix(-first.X, -first.Y, -first.Z))));
		}
	}

	public class Scaling : Transformation
	{
		/// <summary>Scaling by the factors about <paramref name="center"/>.</summary>
		public Scaling(Point3D center, double x, double y, double z)
		{
			var s = Identity();
			s[0, 0] = x; s[1, 1] = y; s[2, 2] = z;
			SetMatrix(Multiply(TranslationMatrix(center.X, center.Y, center.Z),
				Multiply(s, TranslationMatrix(-center.X, -center.Y, -center.Z))));
		}
	}

	public class Mirror : Transformation
	{
		/// <summary>Reflection in the plane: p' = p - 2 ((p - origin) · n) n.</summary>
		public Mirror(Plane plane)
		{
			var n = plane.Normal;
			double d = Vector3D.Dot(plane.Origin, n);
			double[] v = { n.X, n.Y, n.Z };
			var r = Identity();
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++) r[i, j] -= 2 * v[i] * v[j];
				r[i, 3] = 2 * d * v[i];
			}
			SetMatrix(r);
		}
	}
}
