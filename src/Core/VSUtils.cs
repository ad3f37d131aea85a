/*
 * Static helpers for a Unity game. They convert colors to and from RRGGBBAA integers, load and
 * save XML from Resources, StreamingAssets, a data folder or a save folder, and read typed
 * attributes with fallbacks. They also do angle math in the XY plane, where 0 degrees points along
 * +Y and positive angles turn counterclockwise, so DirToAngle and AngleToDir undo each other.
 * Callers that go through LoadAllFromAsset and LoadFromAsset get the Resources loaders by default,
 * and those fields must be reassigned before loading to use another source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

public static class VSUtils
{
	public delegate Dictionary<string, XmlDocument> LoadAllFromAssetDelegate(string dirPath);

	public delegate XmlDocument LoadFromAssetDelegate(string path);

	/// <summary>
	/// Reassignable entry point for loading a whole folder; any method with the same signature,
	/// such as the StreamingAssets or DataFiles variants, can be plugged in.
	/// </summary>
	public static LoadAllFromAssetDelegate LoadAllFromAsset = LoadAllFromAsset_Resources;

	public static LoadFromAssetDelegate LoadFromAsset = LoadFromAsset_Resources;

	public static Color Alpha(this Color c, float a)
	{
		return new Color(c.r, c.g, c.b, a);
	}

	/// <summary>
	/// Reads the int as RRGGBBAA, one byte per channel, each scaled to 0..1; 0x336699FF gives (0.2,
	/// 0.4, 0.6, 1).
	/// </summary>
	public static Color HexToColor(int hex)
	{
		float r = (float)((hex >> 24) & 0xFF) / 255f;
		float g = (float)((hex >> 16) & 0xFF) / 255f;
		float b = (float)((hex >> 8) & 0xFF) / 255f;
		float a = (float)((hex >> 0) & 0xFF) / 255f;
		return new Color(r, g, b, a);
	}

	public static Color HexStrToColor(string hex)
	{
		// Expects bare hex digits; a value above 7FFFFFFF parses to a negative int, which still
		// unpacks correctly because each channel is masked with 0xFF.
		int hex2 = int.Parse(hex, NumberStyles.HexNumber);
		return HexToColor(hex2);
	}

	public static string ColorToHexStr(Color c)
	{
		Color32 color = c;
		// Color32 conversion clamps each channel to a 0..255 byte; (51,102,153,255) becomes
		// "336699FF", which HexStrToColor turns back into the same color.
		return $"{(color.r << 24) | (color.g << 16) | (color.b << 8) | color.a:X8}";
	}

	public static Dictionary<string, XmlDocument> LoadAllFromAsset_StreamingAssets(string path)
	{
		Dictionary<string, XmlDocument> dictionary = new Dictionary<string, XmlDocument>();
		string path2 = Application.streamingAssetsPath + "/" + path;
		DirectoryInfo directoryInfo = new DirectoryInfo(path2);
		// A missing directory throws from GetFiles, outside the try, so the exception reaches the
		// caller.
		FileInfo[] files = directoryInfo.GetFiles();
		FileInfo[] array = files;
		foreach (FileInfo fileInfo in array)
		{
			if (!fileInfo.Name.EndsWith(".xml"))
			{
				continue;
			}
			// Paths with a URL scheme cannot be read with XmlDocument.Load directly and are
			// fetched through WWW instead.
			if (fileInfo.FullName.Contains("://"))
			{
				XmlDocument xmlDocument = _LoadFromWWWWithFullName(fileInfo.FullName);
				if (xmlDocument != null)
				{
					// Keys are file names with ".xml" removed, so "units.xml" is stored as
					// "units".
					dictionary.Add(fileInfo.Name.Replace(".xml", string.Empty), xmlDocument);
				}
				continue;
			}
			try
			{
				XmlDocument xmlDocument2 = new XmlDocument();
				xmlDocument2.XmlResolver = null;
				xmlDocument2.Load(fileInfo.FullName);
				dictionary.Add(fileInfo.Name.Replace(".xml", string.Empty), xmlDocument2);
			}
			catch (Exception ex)
			{
				Debug.LogError((object)("Load " + path + " failed" + ex.Message));
			}
		}
		return dictionary;
	}

	public static Dictionary<string, XmlDocument> LoadAllFromAsset_Resources(string path)
	{
		Dictionary<string, XmlDocument> dictionary = new Dictionary<string, XmlDocument>();
		TextAsset[] array = Resources.LoadAll<TextAsset>(path);
		TextAsset[] array2 = array;
		foreach (TextAsset textAsset in array2)
		{
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				MemoryStream inStream = new MemoryStream(textAsset.bytes);
				xmlDocument.Load(inStream);
				// Keys are asset names; a second asset with the same name makes Add throw, which
				// is logged, and the first one is kept.
				dictionary.Add(textAsset.name, xmlDocument);
			}
			catch (Exception ex)
			{
				Debug.LogError((object)("Load " + textAsset.name + " failed" + ex.Message));
			}
		}
		return dictionary;
	}

	public static Dictionary<string, XmlDocument> LoadAllFromAsset_DataFiles(string path)
	{
		Dictionary<string, XmlDocument> dictionary = new Dictionary<string, XmlDocument>();
		string path2 = Common.GetDataPath() + "/" + path;
		DirectoryInfo directoryInfo = new DirectoryInfo(path2);
		FileInfo[] files = directoryInfo.GetFiles();
		FileInfo[] array = files;
		foreach (FileInfo fileInfo in array)
		{
			if (!fileInfo.Name.EndsWith(".xml"))
			{
				continue;
			}
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(fileInfo.FullName);
				dictionary.Add(fileInfo.Name.Replace(".xml", string.Empty), xmlDocument);
			}
			catch (Exception ex)
			{
				Debug.LogError((object)("Load " + fileInfo.Name + " failed" + ex.Message));
				// Unlike the other folder loaders, one bad file discards everything already loaded
				// and returns null.
				return null;
			}
		}
		return dictionary;
	}

	private static IEnumerator _LoadXMLFromWWW(string filePath, XmlDocument doc)
	{
		WWW www = new WWW(filePath);
		// When driven by plain MoveNext rather than by Unity's scheduler, this yield does not wait
		// for the download; the next MoveNext resumes here at once.
		yield return www;
		if (www.isDone)
		{
			using (MemoryStream inStream = new MemoryStream(www.bytes))
			{
				try
				{
					doc.Load(inStream);
				}
				catch (Exception ex)
				{
					Debug.LogError((object)("Load " + filePath + " failed" + ex.Message));
				}
				yield break;
			}
		}
		// If the download is not finished, the document passed in stays empty.
		Debug.Log((object)("WWW is not done: " + www.error));
	}

	private static XmlDocument _LoadFromWWWWithFullName(string fullPath)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		// Step budget for driving the enumerator by hand; it yields once, so the loop ends on the
		// second MoveNext and returns the document, empty if loading failed.
		int num = 5;
		IEnumerator enumerator = _LoadXMLFromWWW(fullPath, xmlDocument);
		while (enumerator.MoveNext())
		{
			num--;
			if (num < 0)
			{
				Debug.LogError((object)"_LoadXMLFromWWW fail");
				return null;
			}
		}
		return xmlDocument;
	}

	public static XmlDocument LoadFromAsset_StreamingAssets(string path)
	{
		// Callers pass the name without extension; ".xml" is always added.
		path += ".xml";
		string text = Path.Combine(Application.streamingAssetsPath, path);
		if (text.Contains("://"))
		{
			return _LoadFromWWWWithFullName(text);
		}
		try
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(text);
			return xmlDocument;
		}
		catch (Exception ex)
		{
			Debug.LogError((object)("Load " + path + " failed" + ex.Message));
			return null;
		}
	}

	public static XmlDocument LoadFromAsset_Resources(string path)
	{
		try
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			// Resources paths omit the extension; a missing asset gives null, and reading its
			// bytes throws, which lands in the catch and returns null.
			TextAsset textAsset = Resources.Load<TextAsset>(path);
			MemoryStream inStream = new MemoryStream(textAsset.bytes);
			xmlDocument.Load(inStream);
			return xmlDocument;
		}
		catch (Exception ex)
		{
			Debug.LogError((object)("Load " + path + " failed" + ex.Message));
			return null;
		}
	}

	public static XmlDocument LoadFromAsset_DataFiles(string path)
	{
		try
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(Common.GetDataPath() + "/" + path + ".xml");
			return xmlDocument;
		}
		catch (Exception ex)
		{
			Debug.LogError((object)("Load " + path + " failed" + ex.Message));
			return null;
		}
	}

	public static XmlDocument LoadFromSave(string path, string createRootName = "")
	{
		// Adds ".xml" only when absent, so "profile" and "profile.xml" load the same file.
		if (!path.EndsWith(".xml"))
		{
			path += ".xml";
		}
		string fullPath = Common.GetSavePath() + "/" + path;
		return LoadXML(fullPath, createRootName);
	}

	public static XmlDocument LoadFromFile(string path, string createRootName = "")
	{
		if (!path.EndsWith(".xml"))
		{
			path += ".xml";
		}
		string fullPath = Common.GetDataPath() + "/" + path;
		return LoadXML(fullPath, createRootName);
	}

	public static XmlDocument LoadXML(string fullPath, string createRootName = "")
	{
		try
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(fullPath);
			return xmlDocument;
		}
		catch (Exception ex)
		{
			// With a root name, any failure, whether a missing or a malformed file, silently
			// yields a fresh document holding only that root element, ready to fill and save.
			if (createRootName == null || createRootName == string.Empty)
			{
				Debug.LogError((object)("Load " + fullPath + " failed" + ex.Message));
				return null;
			}
			XmlDocument xmlDocument2 = new XmlDocument();
			XmlElement node = xmlDocument2.CreateElement(createRootName);
			xmlDocument2.AppendChild(node);
			return xmlDocument2;
		}
	}

	public static void SaveXML(XmlDocument doc, string fullPath)
	{
		doc.Save(fullPath);
	}

	public static void SaveToSave(XmlDocument doc, string path)
	{
		// Always appends ".xml", so pass the name without extension, unlike LoadFromSave, which
		// accepts either.
		doc.Save(Common.GetSavePath() + "/" + path + ".xml");
	}

	public static void SaveToFile(XmlDocument doc, string path)
	{
		doc.Save(Common.GetDataPath() + "/" + path + ".xml");
	}

	/// <summary>
	/// Looks in the data folder with ".xml" appended, matching LoadFromFile and SaveToFile.
	/// </summary>
	public static bool IsFileExists(string path)
	{
		string path2 = Common.GetDataPath() + "/" + path + ".xml";
		FileInfo fileInfo = new FileInfo(path2);
		return fileInfo.Exists;
	}

	/// <summary>
	/// A missing attribute or a null element returns the default; an unknown name makes Enum.Parse
	/// throw, because it is case-sensitive here.
	/// </summary>
	public static T ReadAttrEnum<T>(this XmlElement e, string name, T defaultValue)
	{
		if (e != null && e.HasAttribute(name))
		{
			return (T)Enum.Parse(typeof(T), e.GetAttribute(name));
		}
		return defaultValue;
	}

	public static int ReadAttrInt(this XmlElement e, string name, int defaultValue = 0)
	{
		if (e != null && e.HasAttribute(name))
		{
			// A non-numeric value throws FormatException instead of falling back to the default.
			return int.Parse(e.GetAttribute(name));
		}
		return defaultValue;
	}

	public static bool ReadAttrBool(this XmlElement e, string name, bool defaultValue = false)
	{
		if (e != null && e.HasAttribute(name))
		{
			string attribute = e.GetAttribute(name);
			switch (attribute)
			{
			case "true":
			case "True":
			case "yes":
			case "on":
			case "1":
				return true;
			case "false":
			case "False":
			case "no":
			case "off":
			case "0":
				return false;
			default:
				// Any other text is read as an integer, so "2" is true and "-1" is false; "TRUE"
				// matches no word and no number, so it throws.
				return int.Parse(e.GetAttribute(name)) > 0;
			}
		}
		return defaultValue;
	}

	public static float ReadAttrFloat(XmlElement e, string name, float defaultValue = 0f)
	{
		if (e != null && e.HasAttribute(name))
		{
			// The invariant culture keeps "1.5" parsing the same on any system locale.
			return float.Parse(e.GetAttribute(name), CultureInfo.InvariantCulture);
		}
		return defaultValue;
	}

	public static string ReadAttrStr(XmlElement e, string name, string defaultValue = "")
	{
		if (e != null && e.HasAttribute(name))
		{
			return e.GetAttribute(name);
		}
		return defaultValue;
	}

	/// <summary>
	/// Swaps the prefix before the first underscore for type: ("btn", "icon_red_big") gives
	/// "btn_red_big", and ("btn", "icon") gives "btn".
	/// </summary>
	public static string GetStyleFromName(string type, string n)
	{
		if (type.Equals(n))
		{
			return type;
		}
		if (n.Contains("_"))
		{
			return type + "_" + n.Split(new char[1]
			{
				'_'
			}, 2)[1];
		}
		return type;
	}

	public static Vector3 Z(this Vector3 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}

	public static Vector3 Z1(this Vector3 v)
	{
		return new Vector3(v.x, v.y, 1f);
	}

	public static Vector3 Z0(this Vector3 v)
	{
		return new Vector3(v.x, v.y, 0f);
	}

	public static Vector3 V2toV3(this Vector2 v)
	{
		return new Vector3(v.x, v.y, 0f);
	}

	public static Vector2 V3toV2(Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}

	public static float DirToAngle(this Vector3 dstDir)
	{
		// Radians to degrees, negated so turns are counterclockwise from +Y: (0,1) gives 0, (1,0)
		// gives -90, (-1,0) gives 90.
		return (0f - Mathf.Atan2(dstDir.x, dstDir.y)) * 57.29578f;
	}

	public static Vector3 DirToEulerAnglesVector(Vector3 dstDir)
	{
		return new Vector3(0f, 0f, (0f - Mathf.Atan2(dstDir.x, dstDir.y)) * 57.29578f);
	}

	public static Vector3 AngleToDir(this float angel)
	{
		// Degrees to radians; 90 gives (-1, 0, 0), a unit vector with z 0.
		return new Vector3(0f - Mathf.Sin(0.017453292f * angel), Mathf.Cos(0.017453292f * angel), 0f);
	}

	public static bool IsSameDir(Vector3 dir1, Vector3 dir2)
	{
		// Only the local copies are flattened, since Vector3 is a struct; callers' vectors are
		// unchanged.
		dir1.z = (dir2.z = 0f);
		if (Vector3.Angle(dir1, dir2) < 0.001f)
		{
			return true;
		}
		return false;
	}

	public static bool IsAlmostSameDir(Vector3 dir1, Vector3 dir2)
	{
		dir1.z = (dir2.z = 0f);
		if ((double)Mathf.Abs(Vector3.Angle(dir1, dir2)) < 5.0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// a must lie in DirToAngle's -180..180 range; the difference is not wrapped, so 350 and -10
	/// count as different.
	/// </summary>
	public static bool IsSameDir(Vector3 dir, float a)
	{
		float value = DirToAngle(dir);
		if (Mathf.Abs(a - value) < 0.001f)
		{
			return true;
		}
		return false;
	}

	public static Vector3 Up(Transform t)
	{
		return t.up;
	}

	public static float UpAngle(Transform t)
	{
		// t.transform is t itself; only the direction of the transformed up vector matters to
		// DirToAngle.
		Vector3 dir = t.transform.TransformVector(Vector3.up);
		return DirToAngle(dir);
	}

	public static float CalAngle(Vector3 dir, float a)
	{
		float value = DirToAngle(dir);
		// DeltaAngle wraps, so the result is 0..180; dir (1,0) is -90, and against a=180 that
		// gives 90.
		return Mathf.Abs(Mathf.DeltaAngle(value, a));
	}

	public static float CalAngle(Vector3 dir1, Vector3 dir2)
	{
		dir1.z = (dir2.z = 0f);
		return Mathf.Abs(Vector3.Angle(dir1, dir2));
	}

	public static float CalAngle2(Vector3 dir1, Vector3 dir2)
	{
		dir1.z = (dir2.z = 0f);
		float f = Vector3.Angle(dir1, dir2);
		return Mathf.Repeat(f, 360f);
	}

	public static bool AtLeftOrRight(Vector3 dir1, Vector3 dir2)
	{
		float value = DirToAngle(dir1);
		float value2 = DirToAngle(dir2);
		value = Mathf.Repeat(value, 360f);
		value2 = Mathf.Repeat(value2, 360f);
		// True when dir2 is clockwise of dir1: dir1 (0,1) at 0 and dir2 (1,0) at 270 give a delta
		// of -90, so true.
		return Mathf.DeltaAngle(value, value2) < 0f;
	}

	public static bool RotateToDir(Vector3 dstDir, ref float angle, float rotateSpeed)
	{
		float num = DirToAngle(dstDir);
		// Moves at most rotateSpeed degrees per second along the shorter way; angle 0, target 90,
		// speed 180 and deltaTime 0.1 give 18. Call once per frame until it returns true.
		angle = Mathf.MoveTowardsAngle(angle, num, rotateSpeed * Time.deltaTime);
		if (Mathf.Abs(Mathf.DeltaAngle(angle, num)) < 0.001f)
		{
			return true;
		}
		return false;
	}

	public static bool RotateToDir(Vector3 dstDir, Transform t, float rotateSpeed)
	{
		float num = DirToAngle(dstDir);
		// Writes the whole rotation as (0,0,z), dropping any x or y tilt; Unity reads z back as
		// 0..360, which DeltaAngle handles.
		t.eulerAngles = new Vector3(0f, 0f, Mathf.MoveTowardsAngle(t.eulerAngles.z, num, rotateSpeed * Time.deltaTime));
		if (Mathf.Abs(Mathf.DeltaAngle(t.eulerAngles.z, num)) < 0.001f)
		{
			return true;
		}
		return false;
	}

	public static bool RotateToDir(float dstAngle, Transform t, float rotateSpeed)
	{
		float num = dstAngle;
		float num2 = t.eulerAngles.z;
		num2 = Mathf.MoveTowardsAngle(num2, num, rotateSpeed * Time.deltaTime);
		t.eulerAngles = new Vector3(0f, 0f, num2);
		if (Mathf.Abs(Mathf.DeltaAngle(num2, num)) < 0.001f)
		{
			return true;
		}
		return false;
	}

	public static bool RotateToDir2(Vector3 dstDir, Transform t, float rotateSpeed, out bool leftOrRight)
	{
		float value = DirToAngle(dstDir);
		float curAngle = Mathf.Repeat(t.eulerAngles.z, 360f);
		float num = Mathf.MoveTowardsAngle(curAngle, value, rotateSpeed * Time.deltaTime);
		float value2 = Mathf.DeltaAngle(curAngle, value);
		// True when the target lies counterclockwise of the heading before this step, the opposite
		// sign to AtLeftOrRight.
		leftOrRight = (value2 > 0f);
		t.eulerAngles = new Vector3(0f, 0f, num);
		value = Mathf.DeltaAngle(num, value);
		if (Mathf.Abs(value) < 0.001f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Finds where to aim so a bullet meets a target moving in a straight line. Let s be how far
	/// the target moves and k the bullet-to-target speed ratio. The law of cosines on the triangle
	/// gun, target and impact point gives (1-k²)s² - 2d·cos(θ)·s + d² = 0. With d=10, θ=90, k=2,
	/// that is -3s²+100=0, so s≈5.77, and the bullet then covers 11.55, twice 5.77.
	/// </summary>
	public static Vector3 ShootPointHit(Unit gun, Unit target, float bulletSpeed)
	{
		Vector3 position = target.GetTransform().position;
		if (!target.IsMove())
		{
			return position;
		}
		Vector3 position2 = gun.GetTransform().position;
		Vector3 position3 = target.GetTransform().position;
		// Vector from target to gun, flattened, so θ is measured at the target between this vector
		// and its heading.
		Vector3 v = position2 - position3;
		v.z = 0f;
		Vector3 dirVector = target.GetDirVector();
		float num = Vector3.Angle(v, dirVector);
		float magnitude = v.magnitude;
		float moveSpeed = target.engine.moveSpeed;
		float num2 = moveSpeed;
		float num3 = 1f - Mathf.Pow(bulletSpeed / num2, 2f);
		float num4 = -2f * magnitude * Mathf.Cos(num * ((float)Math.PI / 180f));
		float num5 = magnitude * magnitude;
		float num6 = num4 * num4 - 4f * num3 * num5;
		if ((double)num6 >= 0.0)
		{
			// When the bullet is faster, num3 is negative and this root is the positive one. With
			// no real root, the aim falls back to the current position.
			float num7 = -1f * (num4 + Mathf.Sqrt(num6)) / (2f * num3);
			position = target.GetTransform().position + dirVector * num7;
		}
		return position;
	}
}
