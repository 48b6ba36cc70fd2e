/*
 * Loads a tile map from XML through the static CreateFromXML coroutine, which downloads the text
 * and builds a CCMap holding the root map element and its size attributes. Callers then run the
 * Load methods, which read that element to fill tilesets, per-tileset materials, tile layers, edge
 * and collision colliders, and map objects. Pixel coordinates from the XML are divided by the tile
 * size and y is negated, so one tile becomes one world unit with y pointing up. The gameObject
 * field must be set before any method that builds child objects, and LoadTilesets must run before
 * LoadLayers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.IO;

public class CCMap
{
    /// <summary>
    /// Receives each map object right after GenerateObjects creates it.
    /// </summary>
    public delegate void InitializeObject (CCMapObject mapObject);

    public Transform gameObject;
    /// <summary>
    /// Root map element from CreateFromXML; every Load and Generate step that walks the XML reads
    /// from it.
    /// </summary>
    private XElement node;

    public string id;
    public string name;
    public string hash;
    public string src;
    public string rawSrc { get { return src.Replace("file://", string.Empty); } }
    public string xml;

    public Dictionary<int, CCTile> Tiles = null;

    public int width { get; private set; }
    public int height { get; private set; }
    public int tileWidth { get; private set; }
    public int tileHeight { get; private set; }

    /// <summary>
    /// Set only by Load; until Load runs it stays zero, so FileChanged compares against zero.
    /// </summary>
    private long lastWriteTime;

    public Material baseTileMaterial = null;
    public List<CCTileset> tilesets = new List<CCTileset>();
    public List<Material> materials = new List<Material>();
    public List<CCLayer> layers = new List<CCLayer>();
    public List<CCMission> missions = new List<CCMission>();
    public string musicName;

    long LastWriteTime()
    {
        return File.GetLastWriteTime(rawSrc).ToFileTime();
    }

    public bool FileChanged()
    {
        return LastWriteTime() != lastWriteTime;
    }

    /// <summary>
    /// Resolves the map under the streaming assets folder, downloads it with WWW, parses the root
    /// "map" element and passes the new CCMap to onComplete.
    /// </summary>
    public static IEnumerator CreateFromXML(string map, Action<CCMap> onComplete)
    {
        Caching.CleanCache();

        string path = Path.Combine(Application.streamingAssetsPath, map);

        if (!path.Contains("://"))
        {
            path = "file://" + path;
        }
        // HTTP URLs get a millisecond timestamp as query string, so every request uses a different
        // URL.
        if (path.Contains("http://"))
        {
            path = path + "?" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            Debug.Log("CreateFromXML:" + path);
        }
        WWW www = new WWW(path);
        yield return www;
        string XML = www.text;

        // parsing xml
        XmlReaderSettings settings = new XmlReaderSettings { ProhibitDtd = false, XmlResolver = null };
        XDocument doc = XDocument.Load(XmlReader.Create(new StringReader(XML), settings));
        XElement mapNode = doc.Element("map");

        // The resolved path, with scheme and any query, becomes src.
        onComplete(CreateFromXML(mapNode, map, path));
        yield return null;
    }
    /// <summary>
    /// Only the four size attributes are read here; everything else is read later by the Load
    /// methods.
    /// </summary>
    public static CCMap CreateFromXML(XElement node, string name, string path)
    {
        return new CCMap
        {
            node = node,
            name = name,
            src = path,
            width = CCXMLHelper.ReadIntAttribute(node, "width"),
            height = CCXMLHelper.ReadIntAttribute(node, "height"),
            tileWidth = CCXMLHelper.ReadIntAttribute(node, "tilewidth"),
            tileHeight = CCXMLHelper.ReadIntAttribute(node, "tileheight")
        };
    }

    public void Load()
    {
        lastWriteTime = LastWriteTime();
    }
    /// <summary>
    /// Each property's name is matched by substring, so one name can feed several branches, and
    /// every name containing "mission" adds a mission. A mission value must look like
    /// "type:argument": with no colon, index 1 is out of range and the loop throws. Unset
    /// properties keep the defaults given here.
    /// </summary>
    public void LoadMissions()
    {
		string gameMode = "normal";
        string ambienceName = string.Empty;
        string bg = "Stoneage01";
        bool restartOnDeath = false;
        missions.Clear();
        // A map without a properties element makes Descendants run on null and throw.
        XElement propetriesElement = node.Element("properties");
        foreach (XElement n in propetriesElement.Descendants("property"))
        {
            string key = CCXMLHelper.ReadStringAttribute(n, "name", string.Empty);
            if (key.Contains("mission"))
            {
                string missionStr = CCXMLHelper.ReadStringAttribute(n, "value", string.Empty);
                string[] missionValues = missionStr.Split(':');
                missions.Add(CCMissionFactory.CreateMission(missionValues[0], missionValues[1]));
            }

            if (key.Contains("gameMode"))
            {
                gameMode = CCXMLHelper.ReadStringAttribute(n, "value", string.Empty);
            }

            if (key.Contains("music"))
            {
                musicName = CCXMLHelper.ReadStringAttribute(n, "value", "wuuuut");
            }

			if (key.Contains ("ambience"))
			{
				ambienceName = CCXMLHelper.ReadStringAttribute (n, "value", string.Empty);
			}

            if (key.Contains("restartOnDeath"))
            {
                restartOnDeath = CCXMLHelper.ReadStringAttribute(n, "value", string.Empty) == "true";
            }

            if (key.Contains("background"))
            {
                bg = CCXMLHelper.ReadStringAttribute(n, "value", string.Empty);
            }

        }

        // Applied only after the loop, so the last matching property wins and absent ones pass the
        // defaults.
        CCAmbienceManager.Instance.SetAmbience(ambienceName);
        CCGameManager.GetInstance().SetGameMode(gameMode);
        CCGameManager.GetInstance().restartOnDeath = restartOnDeath;
        CCGameManager.GetInstance().SetParallax(bg);
    }
    public void LoadTilesets()
    {
        tilesets.Clear();
        foreach (XElement n in node.Descendants("tileset"))
        {
            tilesets.Add(CCTileset.CreateFromXML(n));
        }
    }

    /// <summary>
    /// Builds one material per tileset, in tileset order, cloned from baseTileMaterial with that
    /// tileset's texture. Each tile layer then gets its position among the XML layer elements as
    /// index.
    /// </summary>
    public void LoadLayers()
    {
        int i;
        materials.Clear();
        for (i = 0; i < tilesets.Count; i++)
        {
            Material mat = new Material(baseTileMaterial);
            mat.mainTexture = tilesets[i].texture;
            materials.Add(mat);
        }

        GameObject layerGroupObj = new GameObject("TileLayer");
        layerGroupObj.transform.parent = gameObject.transform;

        i = 0;
        foreach (XElement n in node.Descendants("layer"))
        {
            CCLayer mapLayer = new CCTileLayer(n, this, i);
            mapLayer.layerGameObject.transform.parent = layerGroupObj.transform;
            layers.Add(mapLayer);
            i++;
        }
    }

    /// <summary>
    /// Adds three strips, each one tile thick, around the map area: left, right and below, with no
    /// top strip. Example: a 20×10 map with 32 px tiles gives a right strip rect of (640, 0, 32,
    /// 320), which becomes position (20, 0) and size (1, 10).
    /// </summary>
    public void LoadLevelEdges()
    {
        // generate level edge box collider
        GameObject levellEdgeColliderGroupObj = new GameObject("LevelEdge");
        levellEdgeColliderGroupObj.layer = LayerMask.NameToLayer("Ground");
        levellEdgeColliderGroupObj.transform.parent = gameObject.transform;

        // left
        GenerateBoxCollider(new Rect(-tileWidth, 0, tileWidth, height * tileHeight), levellEdgeColliderGroupObj.transform, 9999);
        // right
        GenerateBoxCollider(new Rect(width * tileWidth, 0, tileWidth, height * tileHeight), levellEdgeColliderGroupObj.transform, 9999);
        // bot
        GenerateBoxCollider(new Rect(0, height * tileHeight, tileWidth * width, tileHeight), levellEdgeColliderGroupObj.transform, 9999);
    }

    /// <summary>
    /// Sends each object group by name: "Collision" builds colliders and "Objects" builds map
    /// objects; groups with any other name are skipped.
    /// </summary>
    public void LoadObjectsGroups(InitializeObject initObject)
    {
        GameObject objectGroupObj = new GameObject("ObjectLayer");

        objectGroupObj.tag = "ObjectLayer";
        objectGroupObj.transform.parent = gameObject.transform;

        foreach (XElement n in node.Descendants("objectgroup"))
        {
            string layerName = CCXMLHelper.ReadStringAttribute(n, "name", string.Empty);
            switch (layerName)
            {
                case "Collision":
                    GenerateColliders(n, objectGroupObj.transform);
                    break;
                case "Objects":
                    GenerateObjects(n, objectGroupObj.transform, initObject);
                    break;
                default:
                    break;
            }
        }
    }

    public void GenerateObjects(XElement node, Transform parent, InitializeObject initObject)
    {
        GameObject objectGroupObj = new GameObject("Objects");
        objectGroupObj.transform.parent = parent;

        foreach (XElement n in node.Descendants("object"))
        {
            // Each object is created under the shared "Objects" parent before initObject sees it.
            initObject(CCMapObject.CreateFromXML(n, objectGroupObj.transform, this));
        }
    }

    public void GenerateColliders(XElement node, Transform parent)
    {
        GameObject collisionObjectGroupObj = new GameObject("Collisions");
        collisionObjectGroupObj.layer = LayerMask.NameToLayer("Ground");
        collisionObjectGroupObj.transform.parent = parent;

        // Numbers collider names; it also counts objects skipped by the polygon check.
        int counter = 0;
        foreach (XElement n in node.Descendants("object"))
        {
            // Positions are read as integers and then widened to float.
            float x = CCXMLHelper.ReadIntAttribute(n, "x");
            float y = CCXMLHelper.ReadIntAttribute(n, "y");

            // If it has element that means it must be a polygon
            if (n.HasElements)
            {
                XElement polygonNode = n.Element("polygon");
                if (polygonNode != null)
                {
                    string pointsStr = CCXMLHelper.ReadStringAttribute(polygonNode, "points", string.Empty);
                    GeneratePolygonCollider(x, y, pointsStr, collisionObjectGroupObj.transform, counter);
                }
                else
                {
                    Debug.Log("NOT IMPLEMENTED COLLISION ELEMENT");
                }
            }
            // Generate a simple Rectangle
            else
            {
                float width = CCXMLHelper.ReadIntAttribute(n, "width");
                float height = CCXMLHelper.ReadIntAttribute(n, "height");
                GenerateBoxCollider(new Rect(x, y, width, height), collisionObjectGroupObj.transform, counter);
            }
            counter++;
        }
    }

    /// <summary>
    /// Places the collider at the object's origin in tile units. Points stay relative to that
    /// origin, are scaled the same way with y flipped, and form path 0. Example with 32 px tiles:
    /// "0,0 32,0 32,32" becomes (0,0), (1,0), (1,-1). Coordinates must be integers, since int.Parse
    /// throws on decimals or on an empty entry from a doubled space.
    /// </summary>
    public void GeneratePolygonCollider(float _x, float _y, string pointsStr, Transform parent, int i)
    {
        GameObject colliderObj = new GameObject("polygon_collider" + i);

        colliderObj.tag = "CollisionPolygon";

        float x = _x / tileWidth;
        float y = -(_y / tileHeight);

        PolygonCollider2D collider = colliderObj.AddComponent<PolygonCollider2D>();
        collider.transform.position = new Vector2(x, y);
        // Parenting after positioning keeps the world position, because the Transform.parent
        // setter preserves it.
        colliderObj.transform.parent = parent;
        colliderObj.layer = LayerMask.NameToLayer("Ground");
        List<Vector2> pointsArr = new List<Vector2>();
        string[] points = pointsStr.Split(new[] { ' ', '\t' });
        foreach (string p in points)
        {
            string[] xy = p.Split(new[] { ',' });
            float px = (float)int.Parse(xy[0]) / tileWidth;
            float py = -((float)int.Parse(xy[1]) / tileHeight);
            pointsArr.Add(new Vector2(px, py));
        }

        collider.SetPath(0, pointsArr.ToArray());
    }

    /// <summary>
    /// The position is the box's top-left corner, and the center is shifted by (w/2, -h/2) so the
    /// box reaches right and down from it. Example with 32 px tiles: rect (64, 96, 32, 64) gives
    /// position (2, -3), size (1, 2) and center (0.5, -1), covering x 2 to 3 and y -3 to -5.
    /// </summary>
    public void GenerateBoxCollider(Rect box, Transform parent, int i)
    {
        GameObject colliderObj = new GameObject("box_collider" + i);

        colliderObj.tag = "CollisionGround";

        float w = box.width / tileWidth;
        float h = box.height / tileHeight;
        float x = box.x / tileWidth;
        float y = -(box.y / tileHeight);
        BoxCollider2D collider = colliderObj.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(w, h);
        collider.transform.position = new Vector2(x, y);
        collider.center = new Vector2(w / 2, -h / 2);
        colliderObj.transform.parent = parent;
        colliderObj.layer = LayerMask.NameToLayer("Ground");
    }

    /// <summary>
    /// Starts all tileset loads at once on the given MonoBehaviour, because CCMap is not a
    /// component. The coroutine ends after one frame, before the loads finish; onComplete runs from
    /// whichever callback brings the count up to tilesets.Count. Tile ids must be unique across
    /// tilesets, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public IEnumerator LoadTilesetTextures(Action onComplete, MonoBehaviour monoBehaviour)
    {
        Tiles = new Dictionary<int, CCTile>();
        int textureLoaded = 0;
        foreach (CCTileset tileset in tilesets)
        {
            monoBehaviour.StartCoroutine(
                tileset.Load
                    (
                        (CCTileset loadedTileset) =>
                        {
                            textureLoaded++;
                            // store all the tiles from each tilesets in the level dictionary
                            foreach (KeyValuePair<int, CCTile> loadedTile in loadedTileset.Tiles)
                            {
                                Tiles.Add(loadedTile.Key, loadedTile.Value);
                            }
                        
                            if (textureLoaded == tilesets.Count)
                            {
                                onComplete();
                            }
                        }
                    )
            );
        }
        yield return null;
    }
}
