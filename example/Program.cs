// The host's part: what the engine would do around the game's scripts. Registers the prefabs, clips and
// scenes (Prefabs.cs, Scenes.cs), then reads one command a line and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using InControl;
using UnityEngine;

public static class Host {
	public static InputDevice pad1, pad2;

	/// Everything the engine would hold before the first scene: prefabs, clips, scenes and one gamepad.
	public static void Setup() {
		Engine.Reset();
		InputManager.Reset();
		Prefabs.Register();
		Scenes.Register();
		pad1 = new InputDevice("Gamepad 1");
		pad2 = null;
		InputManager.AttachDevice(pad1);
	}

	/// Runs one command line; false when the host should stop.
	public static bool Command(string line) {
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		InputDevice pad = pad1;
		if (a[0] == "pad2") {
			if (pad2 == null) { pad2 = new InputDevice("Gamepad 2"); InputManager.AttachDevice(pad2); }
			pad = pad2;
			a = a.Skip(1).ToArray();
		}
		switch (a[0]) {
			case "frames": Engine.Step(int.Parse(a[1])); break;
			case "hold": pad.GetControl(a[1]).SetValue(a.Length > 2 ? float.Parse(a[2], CultureInfo.InvariantCulture) : 1f); break;
			case "release": pad.GetControl(a[1]).SetValue(0f); break;
			case "press": pad.GetControl(a[1]).SetValue(1f); Engine.Step(); pad.GetControl(a[1]).SetValue(0f); break;
			case "detach": InputManager.DetachDevice(pad); break;
			case "click": Click(a[1], a[2], a.Length > 3 ? int.Parse(a[3]) : 1); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + line); break;
		}
		return !Engine.quit;
	}

	/// As a UI button does: calls the method on the behaviours of the n-th object of that name, active ones first.
	public static void Click(string objectName, string method, int n = 1) {
		GameObject go = Engine.LiveObjects.Where(o => o.name == objectName).OrderBy(o => o.activeInHierarchy ? 0 : 1).Skip(n - 1).FirstOrDefault();
		if (go == null) { Console.WriteLine("no object " + objectName); return; }
		Engine.RunInFrame(() => go.SendMessage(method));
	}

	/// What the screen shows: scene, pause state, active texts and sprites, players.
	public static string Screen() {
		StringBuilder s = new StringBuilder("scene " + Application.loadedLevelName);
		if (GameObject.FindGameObjectWithTag("_GAME_MANAGER") != null) s.Append(" paused " + CCGameManager.GetInstance().paused);
		s.AppendLine();
		foreach (GameObject go in Engine.LiveObjects.Where(o => o.activeInHierarchy && !Closed(o.transform))) {
			foreach (UILabel l in go.GetComponents<UILabel>()) if (l.enabled) s.AppendLine("  " + go.name + ": " + l.text.Replace("\n", " "));
			foreach (TMPro.TextMeshPro t in go.GetComponents<TMPro.TextMeshPro>()) if (t.enabled && !string.IsNullOrEmpty(t.text)) s.AppendLine("  " + go.name + ": " + t.text);
			foreach (TextMesh t in go.GetComponents<TextMesh>()) s.AppendLine("  " + go.name + ": " + t.text);
			foreach (UISprite sp in go.GetComponents<UISprite>()) if (sp.enabled && !string.IsNullOrEmpty(sp.spriteName)) s.AppendLine("  " + go.name + " [" + sp.spriteName + "]");
			foreach (UI2DSprite sp in go.GetComponents<UI2DSprite>()) if (sp.enabled && sp.sprite2D != null) s.AppendLine("  " + go.name + " [" + sp.sprite2D.name + "]");
			foreach (CCPlayer p in go.GetComponents<CCPlayer>())
				s.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} at ({1:0.00}, {2:0.00}) health {3:0.00} {4}", go.name, p.transform.position.x, p.transform.position.y, p.health, p.ready ? "ready" : "dead"));
		}
		return s.ToString();
	}

	/// An overlay is off screen until its open clip has played, and again after its close clip.
	static bool Closed(Transform t) {
		for (; t != null; t = t.parent) {
			Animator a = t.GetComponent<Animator>();
			if (a != null && a.GetComponent<CCInfoOverlay>() != null && a.lastTrigger != "Open") return true;
		}
		return false;
	}

	public static int Main(string[] args) {
		Debug.Quiet = true;
		Setup();
		PlayerPrefs.FilePath = System.IO.Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
		PlayerPrefs.Load();
		if (args.Length > 1) CCStateMachine.getInstance().map = new CCLevelData(args[1]);
		Application.LoadLevel(args.Length > 0 ? args[0] : "StartMenu");
		Engine.Step();
		Console.Write(Screen());
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			bool go = Command(line);
			Console.Write(Screen());
			if (!go) break;
		}
		return 0;
	}
}
