// Stand-in for the Standard Assets CrossPlatformInput package's CrossPlatformInputManager, in its namespace
// UnityStandardAssets.CrossPlatformInput. There is no input device here: a virtual stick's
// axis is what the host last set for that name, and 0 until then.
// Written from the game's callers, not from the package's source.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		public static float GetAxis(string name)
		{
			return s_Axes.TryGetValue(name, out var value) ? value : 0f;
		}

		public static void SetAxis(string name, float value)
		{
			s_Axes[name] = value;
		}
	}
}
