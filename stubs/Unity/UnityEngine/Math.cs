// Stand-ins for Unity's value types and math helpers: vectors, rotation held as Euler angles,
// Rect, Color, Mathf and a seedable Random.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float _x, float _y) { x = _x; y = _y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
		public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
		public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
		public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0); }

		public static float Distance(Vector2 _a, Vector2 _b)
		{
			return ((Vector3)(_a - _b)).magnitude;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
		public Vector3(float _x, float _y) { x = _x; y = _y; z = 0; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public void Normalize()
		{
			this = normalized;
		}

		public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
		public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
		public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
		public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
		public static Vector3 operator *(float _d, Vector3 _a) { return _a * _d; }
		public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }
		public static bool operator ==(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude < 1E-05f; }
		public static bool operator !=(Vector3 _a, Vector3 _b) { return !(_a == _b); }

		public override bool Equals(object _o) { return _o is Vector3 v && this == v; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }

		public static float Distance(Vector3 _a, Vector3 _b)
		{
			return (_a - _b).magnitude;
		}

		// The unsigned angle in degrees between two directions.
		public static float Angle(Vector3 _from, Vector3 _to)
		{
			float d = _from.magnitude * _to.magnitude;
			if (d < 1E-15f) return 0;
			float dot = (_from.x * _to.x + _from.y * _to.y + _from.z * _to.z) / d;
			return (float)(Math.Acos(Math.Clamp(dot, -1f, 1f)) * 180.0 / Math.PI);
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

		public static Vector4 zero { get { return new Vector4(0, 0, 0, 0); } }

		/// <summary>
		/// Components are compared exactly. Unity's Vector4 equality allows a small tolerance, as
		/// this file's Vector3 operator does.
		/// </summary>
		public static bool operator ==(Vector4 _a, Vector4 _b) { return _a.x == _b.x && _a.y == _b.y && _a.z == _b.z && _a.w == _b.w; }
		public static bool operator !=(Vector4 _a, Vector4 _b) { return !(_a == _b); }

		public override bool Equals(object _o) { return _o is Vector4 v && this == v; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
	}

	// Only Euler angles are kept; nothing here composes rotations.
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public Quaternion(Vector3 _euler) { eulerAngles = _euler; }

		public static Quaternion identity { get { return new Quaternion(Vector3.zero); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float _r, float _g, float _b, float _a) { r = _r; g = _g; b = _b; a = _a; }

		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public static class Mathf
	{
		public static int Abs(int _v) { return Math.Abs(_v); }
		public static float Abs(float _v) { return Math.Abs(_v); }
		public static int Min(int _a, int _b) { return Math.Min(_a, _b); }
		public static int Max(int _a, int _b) { return Math.Max(_a, _b); }
		public static int Clamp(int _v, int _min, int _max) { return _v < _min ? _min : (_v > _max ? _max : _v); }
		public static float Sqrt(float _v) { return (float)Math.Sqrt(_v); }
		public static float Pow(float _v, float _p) { return (float)Math.Pow(_v, _p); }
	}

	public static class Random
	{
		static System.Random mRandom = new System.Random();

		public static void InitState(int _seed)
		{
			mRandom = new System.Random(_seed);
		}

		// The upper bound is left out, as in Unity.
		public static int Range(int _min, int _max)
		{
			return _max <= _min ? _min : mRandom.Next(_min, _max);
		}

		public static float Range(float _min, float _max)
		{
			// Never returns _max exactly, because NextDouble stays below 1. Unity's float Range
			// includes its maximum.
			return _min + (float)mRandom.NextDouble() * (_max - _min);
		}
	}
}
