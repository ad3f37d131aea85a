// The start: does the Unity player's part and no more. It sets the engine stand-in's settings, starts the local time
// server, loads the first scene and every scene the game then loads by name (Scenes.cs), runs frames, prints the log,
// and reads a player's touches from standard input:
//   call <Script>.<Method> [args] [on <path>] [at <x> <y>]
//                                   invokes that public method on the loaded scene's instance of the script (the one on
//                                   that object, by its path from the scene root), a touch at that screen point
//   click <x> <y> [<button>]        a mouse click (button 0, 1 right) at that screen point
//   press <key> [<seconds>]         holds a key (a KeyCode name; Mouse0, Mouse1 the mouse buttons), for that long if given
//   release <key>                   lets it go
//   mouse <x> <y>                   moves the mouse to that screen point
//   axis <name> <value>             sets a virtual stick's axis (-1 to 1), e.g. HorizontalLeft, VerticalRight
//   look [<word>]                   prints what the screen holds (the lines with that word): the open boxes, the texts,
//                                   the sprites, what takes touches, where to drop or click
//   wait <seconds>                  runs frames for that long
//   quit                            ends it (so do the end of input and Application.Quit)
// Options: --save <folder> (Application.persistentDataPath), --lang <SystemLanguage>, --scene <first scene>,
// --seed <n> (UnityEngine.Random's seed, so that a try's random map is the same each run).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	static int Main(string[] args)
	{
		string save = Path.Combine(AppContext.BaseDirectory, "save"), scene = "VSFirstLoading";
		// Options come in name and value pairs; a last name with no value after it is left unread,
		// and an unknown name ends the run with exit code 2 before anything is started.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--save": save = Path.GetFullPath(args[i + 1]); break;
				case "--lang": Application.systemLanguage = Enum.Parse<SystemLanguage>(args[i + 1], true); break;
				case "--scene": scene = args[i + 1]; break;
				// The seed is set before the first scene loads, so every random draw from the
				// start on follows it.
				case "--seed": UnityEngine.Random.InitState(int.Parse(args[i + 1])); break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		// Set before the first scene loads, so scripts that read the save path as they wake see
		// this folder.
		Application.persistentDataPath = save;
		using (var timeServer = new StandIns.TimeServer())
		{
			AlralioNetworkTime.timeURL = timeServer.Url;
			Console.WriteLine("[player] save folder " + save + ", time server " + timeServer.Url);
			// Both hooks must be in place before the first load, since this scene and every one
			// loaded later go through them.
			EngineLoop.SceneLoader = Scenes.Load;
			EngineLoop.PrefabBuilder = Prefabs.Build;
			EngineLoop.LoadSceneNow(scene);
			EngineLoop.RunFor(3f);
			string line;
			// Quit requests are checked before each read, so Application.Quit takes effect after
			// the command that caused it.
			while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
			{
				var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				// Each command is echoed, so the log shows which output follows which command.
				Console.WriteLine("> " + line.Trim());
				if (words[0] == "quit") break;
				// Numbers are read with the invariant culture, so "0.5" means the same on any
				// system locale.
				if (words[0] == "wait" && words.Length > 1) EngineLoop.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture));
				else if (words[0] == "call" && words.Length > 1) { Call(words[1], words.Skip(2).ToArray()); EngineLoop.RunFor(1f); }
				else if (words[0] == "look") Look(words.Length > 1 ? words[1] : null);
				else if (words[0] == "click" && words.Length > 2)
				{
					Input.Click(words.Length > 3 ? int.Parse(words[3]) : 0, Point(words, 1));
					EngineLoop.RunFor(1f);
				}
				else if (words[0] == "press" && words.Length > 1 && Enum.TryParse<KeyCode>(words[1], true, out var key))
				{
					Input.Press(key);
					// With a duration the key is held over those frames and then let go; without
					// one it stays held until a release command.
					if (words.Length > 2) { EngineLoop.RunFor(float.Parse(words[2], CultureInfo.InvariantCulture)); Input.Release(key); }
				}
				else if (words[0] == "release" && words.Length > 1 && Enum.TryParse<KeyCode>(words[1], true, out var held)) Input.Release(held);
				else if (words[0] == "mouse" && words.Length > 2) Input.mousePosition = Point(words, 1);
				else if (words[0] == "axis" && words.Length > 2) UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis(words[1], Mathf.Clamp(float.Parse(words[2], CultureInfo.InvariantCulture), -1f, 1f));
				else Console.WriteLine("[player] commands: call <Script>.<Method> [args] [on <path>] [at <x> <y>] | click <x> <y> [<button>] | press <key> [<seconds>] | release <key> | mouse <x> <y> | axis <name> <value> | look [<word>] | wait <seconds> | quit");
			}
		}
		Console.WriteLine("[player] end");
		return 0;
	}

	// As a button wired in the scene does: the public method of the scene's instance of the script (the first active one, or
	// the one on the object at that path), or its touch handler (OnPointerDown, OnDrag...), which gets the pointer data of a
	// touch at that screen point as the EventSystem would hand it.
	static void Call(string target, string[] words)
	{
		int on = Array.IndexOf(words, "on"), at = Array.IndexOf(words, "at");
		// The script's arguments are the words before the first "on" or "at": for "3 on Canvas/Box
		// at 100 200", on is 1, at is 3, and the arguments are just "3".
		var args = words.Take(new[] { on, at, words.Length }.Where(i => i >= 0).Min()).ToArray();
		// Without "at" the touch lands at the screen origin.
		var point = at < 0 ? Vector2.zero : (Vector2)Point(words, at + 1);
		int dot = target.LastIndexOf('.');
		// A name without a dot, or starting with one, finds no type; the game's assembly is
		// searched before UnityEngine.UI.
		var type = dot > 0 ? typeof(VSMainMenu).Assembly.GetType(target.Substring(0, dot)) ?? typeof(Button).Assembly.GetType("UnityEngine.UI." + target.Substring(0, dot)) : null;
		var script = type == null ? null : UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault(o => on < 0 || ((Component)o).gameObject == GameObject.Find(words[on + 1]));
		string name = target.Substring(dot + 1);
		// Touch handlers are explicit interface implementations, which are non-public and named
		// after their interface, as "UnityEngine.EventSystems.IPointerDownHandler.OnPointerDown",
		// hence the suffix test.
		var method = type?.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
			.Where(m => (m.IsPublic && m.Name == name) || m.Name.EndsWith("Handler." + name))
			.FirstOrDefault(m => m.GetParameters().Count(p => !typeof(BaseEventData).IsAssignableFrom(p.ParameterType)) == args.Length);
		if (method == null || (script == null && !method.IsStatic)) { Console.WriteLine("[player] no " + target + " in the scene"); return; }
		if (name == "OnDrop" && s_Dragged == null) { Console.WriteLine("[player] nothing is dragged to drop"); return; }   // as the EventSystem drops only a drag
		int next = 0;
		// dragging starts true for OnBeginDrag so that its handler can turn it off to refuse the
		// drag.
		var touch = new PointerEventData(EventSystem.current) { position = point, pointerDrag = s_Dragged, dragging = s_Dragged != null || name == "OnBeginDrag" };
		object[] values;
		try
		{
			// Event data parameters get the touch; enums are read by member name, the rest
			// converted with the invariant culture, each taking the next word.
			values = method.GetParameters().Select(p => typeof(BaseEventData).IsAssignableFrom(p.ParameterType) ? touch
				: p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[next++])
				: Convert.ChangeType(args[next++], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		}
		catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
		{ Console.WriteLine("[player] no " + target + " of " + string.Join(" ", args) + " in the scene"); return; }
		// The invoked method's own exception is logged in place of the reflection wrapper, and the
		// run goes on.
		try { method.Invoke(method.IsStatic ? null : script, values); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		if (name == "OnBeginDrag") s_Dragged = touch.dragging ? ((Component)script).gameObject : null;   // what the drag carries to a drop,
		else if (name == "OnEndDrag") s_Dragged = null;                                                 // unless its handler refused it
	}

	/// <summary>
	/// Kept between commands, so a later OnDrag or OnDrop call carries what OnBeginDrag picked up.
	/// </summary>
	static GameObject s_Dragged;

	// a screen point, x and y in pixels
	static Vector3 Point(string[] words, int i) { return new Vector3(float.Parse(words[i], CultureInfo.InvariantCulture), float.Parse(words[i + 1], CultureInfo.InvariantCulture)); }

	// What the screen holds: the open boxes (top last), the texts and sprites shown, the objects that take touches, and the
	// screen points of the battle's channel areas that a dragged unit is dropped on, of the older level map's units, of
	// the older battle's and the sector's live units (with their faction and hp) and of the old world map's fleets and
	// planets; only the lines holding the word, if one is given.
	static void Look(string word)
	{
		// Only direct children of the dialog controller that are active themselves count, in child
		// order.
		var boxes = ModalDialogCtrl.instance == null ? new Transform[0] : ModalDialogCtrl.instance.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf);
		var texts = UnityEngine.Object.FindObjectsOfType<Text>().Select(t => (t.transform, t.text)).Concat(UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => (t.transform, t.text)));
		var touches = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(m => m is IEventSystemHandler).GroupBy(m => m.gameObject);
		var areas = UnityEngine.Object.FindObjectOfType<VS2BattlePlayUI>()?.channelAreas ?? new VS2ChannelArea[0];
		var mapUnits = UnityEngine.Object.FindObjectOfType<LevelMapMain>() == null ? new MapUnitsData.MapUnit[0] : PlayerData.mapUnits.mapUnitList.Where(m => m.unit != null);
		// Unit lists are read only while a scene that shows them is loaded; the "u &&" test drops
		// destroyed units.
		var units = UnityEngine.Object.FindObjectOfType<BattleMain>() == null && UnityEngine.Object.FindObjectOfType<SectorMain>() == null ? new Unit[0] : UnitManager.allUnits.Where(u => u && u.curHp > 0);
		bool world = UnityEngine.Object.FindObjectOfType<WorldMapMain>() != null;
		var lines = new[] { "boxes: " + string.Join(", ", boxes.Select(t => t.name)) }
			.Concat(texts.Where(t => !string.IsNullOrEmpty(t.text)).Select(t => "text " + PathOf(t.transform) + ": " + t.text.Replace("\n", " / ")))
			.Concat(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.sprite != null).Select(r => "sprite " + PathOf(r.transform) + ": " + r.sprite.name))
			.Concat(touches.Select(g => "touch " + PathOf(g.Key.transform) + " (" + string.Join(", ", g.Select(m => m.GetType().Name)) + ")"))
			.Concat(mapUnits.Select(m => "map " + m.type + (m.type == MapUnitsData.Type.Level ? " level " + m.levelId : "") + At(Camera.main, m.unit.transform.position)))
			.Concat(units.Select(u => "unit " + u.name + " faction " + u.faction + " hp " + u.curHp + "/" + u.hp + At(Camera.main, u.transform.position)))
			.Concat(WorldData.fleets.Values.Where(f => world && f.commander?.unit).Select(f => "fleet " + f.name + " faction " + f.faction + At(Camera.main, f.commander.unit.transform.position)))
			.Concat(WorldData.planets.Values.Where(p => world).Select(p => "planet " + p.name + At(Camera.main, p.worldPosition)))
			.Concat(areas.Select(a => "drop " + PathOf(a.transform) + At(tk2dCamera.Instance.ScreenCamera, a.transform.position)));
		// The word test is a plain case-sensitive substring match.
		foreach (var line in lines.Where(l => word == null || l.Contains(word))) Console.WriteLine("[look] " + line);
	}

	// where a point of the world stands on the screen of that camera
	static string At(Camera camera, Vector3 position) { var p = camera.WorldToScreenPoint(position); return FormattableString.Invariant($" at {p.x:0} {p.y:0}"); }

	/// <summary>
	/// Root first, as "Canvas/Panel/Button", the same form that "on &lt;path&gt;" takes.
	/// </summary>
	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
