/*
 * Builds a CCMapObject from one XML object element by reading its name, type, position and
 * properties. It then places the prefab that Resources holds under the type name. When no such
 * prefab exists, only the data comes back, and gameObject and ccObject stay null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// One object of a map's Objects group: its data and, when a prefab is registered under its type,
/// the instance.
/// </summary>
public class CCMapObject
{
	public string name;
	public string type;
	public Dictionary<string, string> properties = new Dictionary<string, string>();
	public GameObject gameObject;
	public CCObject ccObject;
	public int x;
	public int y;

	public static CCMapObject CreateFromXML(XElement node, Transform parent, CCMap map) {
		CCMapObject mapObject = new CCMapObject();
		mapObject.name = CCXMLHelper.ReadStringAttribute(node, "name", string.Empty);
		mapObject.type = CCXMLHelper.ReadStringAttribute(node, "type", string.Empty);
		mapObject.x = CCXMLHelper.ReadIntAttribute(node, "x");
		mapObject.y = CCXMLHelper.ReadIntAttribute(node, "y");
		XElement propertiesNode = node.Element("properties");
		if (propertiesNode != null) {
			foreach (XElement p in propertiesNode.Elements("property")) {
				// A later property with the same name overwrites the earlier one.
				mapObject.properties[CCXMLHelper.ReadStringAttribute(p, "name", string.Empty)] = CCXMLHelper.ReadStringAttribute(p, "value", string.Empty);
			}
		}

		GameObject prefab = Resources.Load(mapObject.type) as GameObject;
		if (prefab == null) {
			Debug.Log("CCMapObject: no prefab for type " + mapObject.type);
			return mapObject;
		}
		// Map pixels become world units by dividing by the tile size, and y is negated so that a
		// larger map y sits lower; for example, x 64 and y 96 with 32-pixel tiles give (2, -3).
		Vector3 position = new Vector3((float)mapObject.x / map.tileWidth, -(float)mapObject.y / map.tileHeight, 0);
		mapObject.gameObject = Object.Instantiate(prefab, position, Quaternion.identity) as GameObject;
		// An object with no name is named after its type.
		mapObject.gameObject.name = mapObject.name != string.Empty ? mapObject.name : mapObject.type;
		mapObject.gameObject.transform.parent = parent;
		// ccObject stays null if the prefab carries no CCObject.
		mapObject.ccObject = mapObject.gameObject.GetComponent<CCObject>();
		return mapObject;
	}
}
