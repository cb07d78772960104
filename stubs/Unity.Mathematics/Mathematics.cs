// Stand-in for Unity's Unity.Mathematics package: only the members BeatSaber.Settings calls,
// written from those callers. Not Unity's code.
using System;

namespace Unity.Mathematics
{
	public struct float3
	{
		public static readonly float3 zero = default;

		public float x;
		public float y;
		public float z;

		public float3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct int2
	{
		public int x;
		public int y;

		public int2(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public static class math
	{
		public static float clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float saturate(float value)
		{
			return clamp(value, 0f, 1f);
		}

		public static float round(float value)
		{
			return MathF.Round(value);
		}
	}
}
