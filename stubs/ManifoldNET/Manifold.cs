// Stand-in for ManifoldNET (the managed binding of the native Manifold mesh-boolean library, which
// needs manifoldc.dll and tbb12.dll), which can't be had here. The library is unavailable: every
// manifold it makes is empty and carries an error status, so MeshBooleanHelper logs that Manifold
// is unavailable and builds no united zone.
using System;
using System.Collections.Generic;

namespace ManifoldNET
{
	/// <summary>Status of a manifold.</summary>
	public enum ManifoldError
	{
		NoError = 0,
		/// <summary>The native library is not there (this stand-in).</summary>
		LibraryUnavailable,
	}

	/// <summary>Boolean operations on manifolds.</summary>
	public enum BoolOperationType
	{
		Union,
	}

	/// <summary>A triangle mesh as flat arrays: vertex properties (numProp floats per vertex, x y z first) and vertex indices of the triangles.</summary>
	public class MeshGL : IDisposable
	{
		/// <summary>
		/// numProp and halfedgeTangent are ignored here; Manifold reads vertProperties in strides
		/// of numProp.
		/// </summary>
		public MeshGL(float[] vertProperties, uint[] triVerts, uint numProp = 3, float[] halfedgeTangent = null)
		{
			VerticesProperties = vertProperties ?? new float[0];
			var triangles = triVerts ?? new uint[0];
			TriangleVertices = new int[triangles.Length];
			for (int i = 0; i < triangles.Length; i++)
				TriangleVertices[i] = checked((int)triangles[i]);
		}

		public float[] VerticesProperties { get; }

		public int[] TriangleVertices { get; }

		public void Dispose()
		{
		}
	}

	/// <summary>A closed solid of the Manifold library. Here always empty, with status <see cref="ManifoldError.LibraryUnavailable"/>.</summary>
	public class Manifold : IDisposable
	{
		private Manifold()
		{
		}

		public bool IsEmpty => true;

		public ManifoldError Status => ManifoldError.LibraryUnavailable;

		/// <summary>The mesh of the solid: empty.</summary>
		public MeshGL MeshGL => new MeshGL(new float[0], new uint[0]);

		public static Manifold Create(MeshGL mesh) => new Manifold();

		public static Manifold Cube(float x, float y, float z, bool center) => new Manifold();

		public static Manifold BatchBoolOperation(IEnumerable<Manifold> manifolds, BoolOperationType operation) => new Manifold();

		public void Dispose()
		{
		}
	}
}
