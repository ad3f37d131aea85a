// Stand-in for the Unity engine (UnityEngine): the small enums and the Touch struct used with the maths types (Unity's values). Written from the game's callers.
using System;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		A = 97,
		D = 100,
		S = 115,
		W = 119,
		Home = 278,
		LeftShift = 304,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum Space { World = 0, Self = 1 }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		NotEditable = 8,
		DontSave = 52,
	}

	public enum TextAnchor
	{
		UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
		MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
		LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum RenderTextureFormat { ARGB32 = 0, Default = 7, R8 = 16 }

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
		Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
		Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
		Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
	}
}
