using UnityEngine;
using System;
using System.Xml.Linq;

/// <summary>
/// A CSV tile layer: one child object a non-empty cell, at (column, -row), with the material of
/// the tileset that owns its gid.
/// </summary>
public class CCTileLayer : CCLayer
{
	public CCTileLayer(XElement node, CCMap map, int index) {
		layerGameObject = new GameObject(CCXMLHelper.ReadStringAttribute(node, "name", "Layer" + index));
		int width = CCXMLHelper.ReadIntAttribute(node, "width");
		string[] cells = node.Element("data").Value.Split(new[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < cells.Length; i++) {
			int gid = int.Parse(cells[i]);
			if (gid == 0) {
				continue;
			}
			int col = i % width;
			int row = i / width;
			GameObject tile = new GameObject("tile_" + col + "_" + row);
			tile.transform.parent = layerGameObject.transform;
			tile.transform.position = new Vector3(col, -row, 0);
			tile.AddComponent<MeshRenderer>().material = map.materials[TilesetIndex(map, gid)];
		}
	}

	// The owner is the last tileset whose firstGid is not above the gid.
	private static int TilesetIndex(CCMap map, int gid) {
		int owner = 0;
		for (int t = 0; t < map.tilesets.Count; t++) {
			if (map.tilesets[t].firstGid <= gid) {
				owner = t;
			}
		}
		return owner;
	}
}
