using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Base of the tests: a fresh engine with the example's prefabs, clips and scenes, and gamepad 1.
public abstract class GameTest {
	protected GameTest() {
		Debug.Quiet = true;
		Host.Setup();
		CCStateMachine.getInstance().map = null;
	}

	/// Loads a scene (the Game scene on the given map) and steps the frames it needs to settle.
	protected static void Load(string scene, string map = null, int frames = 5) {
		if (map != null) CCStateMachine.getInstance().map = new CCLevelData(map);
		Application.LoadLevel(scene);
		Engine.Step(frames);
	}

	protected static void Run(params string[] commands) {
		foreach (string c in commands) Host.Command(c);
	}

	/// Writes a map into StreamingAssets for one test and returns its file name.
	protected static string WriteMap(string name, string xml) {
		File.WriteAllText(Path.Combine(Application.streamingAssetsPath, name), xml);
		return name;
	}

	protected static T Find<T>(string name) where T : Component {
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static CCGameManager Game { get { return CCGameManager.GetInstance(); } }
}
