using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the current map of CCStateMachine under this transform and rebuilds it in place when
/// the map file changes on disk.
/// </summary>
public class CCTileMap : MonoBehaviour
{
	public CCMap map;
	public Material baseTileMaterial;

	void Start() {
		CCGameManager.GetInstance().LoadingMap();
		Build(false);
	}

	void Update() {
		if (map != null && map.FileChanged()) {
			// map stays null until the new read is loaded, so the rebuild starts once.
			map = null;
			List<GameObject> children = new List<GameObject>();
			foreach (Transform child in transform) {
				children.Add(child.gameObject);
			}
			foreach (GameObject child in children) {
				Destroy(child);
			}
			Build(true);
		}
	}

	void Build(bool mapStarted) {
		StartCoroutine(CCMap.CreateFromXML(CCStateMachine.getInstance().map.file, m => {
			m.gameObject = transform;
			m.baseTileMaterial = baseTileMaterial;
			m.Load();
			m.LoadTilesets();
			map = m;
			StartCoroutine(m.LoadTilesetTextures(() => {
				m.LoadLayers();
				m.LoadLevelEdges();
				List<CCMapObject> mapObjects = new List<CCMapObject>();
				m.LoadObjectsGroups(mapObjects.Add);
				InitObjects(mapObjects);
				m.LoadMissions();
				CCGameManager.GetInstance().StartMap(mapStarted);
			}, this));
		}));
	}

	/// <summary>
	/// Targets are linked after every object exists, so a target may come later in the file.
	/// "target" holds comma-separated object names; the first one is the move target.
	/// </summary>
	void InitObjects(List<CCMapObject> mapObjects) {
		Dictionary<string, CCObject> byName = new Dictionary<string, CCObject>();
		foreach (CCMapObject o in mapObjects) {
			if (o.ccObject != null) {
				o.ccObject.properties = o.properties;
				o.ccObject.Reflect(o.properties);
				byName[o.name] = o.ccObject;
			}
		}
		foreach (CCMapObject o in mapObjects) {
			if (o.ccObject == null) {
				continue;
			}
			string targets;
			if (o.properties.TryGetValue("target", out targets)) {
				foreach (string t in targets.Split(',')) {
					CCObject target;
					if (byName.TryGetValue(t.Trim(), out target)) {
						o.ccObject.targetObjects[t.Trim()] = target;
						if (o.ccObject.moveTargetObject == null) {
							o.ccObject.moveTargetObject = target;
						}
					}
				}
			}
			o.ccObject.SetupCompleted();
		}
	}
}
