/*
 * Holds a tile's tileset, rectangle and two integer ids, all set once in the constructor.
 */
using UnityEngine;

public class CCTile
{
	public CCTileset tileset;
	public Rect rect;
	public int id;
	public int tileId;

	public CCTile(CCTileset tileset, Rect rect, int id, int tileId) {
		this.tileset = tileset;
		this.rect = rect;
		this.id = id;
		this.tileId = tileId;
	}
}
