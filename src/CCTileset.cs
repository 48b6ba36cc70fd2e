/*
 * Describes one map tileset: CreateFromXML reads tile sizes and the image file name, then Load
 * downloads that image from the streaming assets folder and slices it into tiles keyed by global
 * id. Load relies on the url and sizes set by CreateFromXML, and onComplete receives the tileset
 * only after Tiles is filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

public class CCTileset
{
    public string name;
    public string source;
    public string sourceRaw;
    public string url;
    public string hash;
    public int firstGid = 0;

    public int tileWidth;
    public int tileHeight;
    public int spacing;
    public int margin;

    public Texture2D texture;

    public Dictionary<int, CCTile> Tiles = new Dictionary<int, CCTile>();

    public static CCTileset CreateFromXML (XElement node)
    {
        CCTileset tileset = new CCTileset ();

        tileset.name = CCXMLHelper.ReadStringAttribute (node, "name", string.Empty);
        tileset.firstGid = CCXMLHelper.ReadIntAttribute (node, "firstgid");

        tileset.tileWidth = CCXMLHelper.ReadIntAttribute (node, "tilewidth");
        tileset.tileHeight = CCXMLHelper.ReadIntAttribute (node, "tileheight");
        tileset.spacing = CCXMLHelper.ReadIntAttribute (node, "spacing");
        tileset.margin = CCXMLHelper.ReadIntAttribute (node, "margin");

        tileset.sourceRaw = CCXMLHelper.ReadStringAttribute (node.Element ("image"), "source", string.Empty);
        // Keeps only the text after the last '/', and with no slash LastIndexOf gives -1 so the
        // whole string stays; example: "../img/tiles.png" becomes "tiles.png".
        int separator = tileset.sourceRaw.LastIndexOf ('/');
        tileset.source = tileset.sourceRaw.Substring (separator + 1);

        tileset.url = Path.Combine (Application.streamingAssetsPath, tileset.source);
        if (!tileset.url.Contains ("://")) {
            tileset.url = "file://" + tileset.url;
        }

        return tileset;
    }

    /// <summary>
    /// Must run as a coroutine: the yield waits for the download to finish before the texture is
    /// read.
    /// </summary>
    public IEnumerator Load (System.Action<CCTileset> onComplete)
    {
        WWW www = new WWW (url);
        yield return www;

        texture = www.texture;
        texture.name = name;
        texture.filterMode = FilterMode.Point;
        texture.anisoLevel = 9;
        texture.Compress (false);

        BuildTiles ();

        onComplete (this);
    }

    private void BuildTiles ()
    {
        int tileId = 128;

        // Same as (width - 2*margin + spacing) / (tileWidth + spacing), with integer division
        // dropping partial tiles; example: width 70, margin 1, spacing 2, tileWidth 16 gives 70 /
        // 18 = 3 columns.
        int columns = -(2 * margin - spacing - texture.width) / (tileWidth + spacing);
        int rows = -(2 * margin - spacing - texture.height) / (tileHeight + spacing);

        for (int row = 0; row < rows; row++) {
            for (int col = 0; col < columns; col++) {
                int x = margin + col * (tileWidth + spacing);
                // Texture y starts at the bottom, so row 0 is the top strip. Example: height 64,
                // tileHeight 16, margin 0, spacing 0 puts row 0 at y = 48.
                int y = texture.height - (margin + row * (tileHeight + spacing) + tileHeight);
                Rect rect = new Rect (x, y, tileWidth, tileHeight);

                // Ids run row by row from firstGid; example: firstGid 1 with 4 columns gives row
                // 1, column 2 the id 7.
                int id = firstGid + (row * columns + col);
                CCTile tile = new CCTile (this, rect, id, tileId);
                // Dictionary.Add throws on an id already present, so a second Load on the same
                // tileset fails here.
                Tiles.Add (id, tile);
            }
        }
    }
}
