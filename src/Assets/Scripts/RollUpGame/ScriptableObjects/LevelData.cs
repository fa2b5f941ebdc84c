/*
 * Serializable layouts: a level lists target object ids and named objects whose placed copies
 * carry position, scale, Euler rotation and exp. A map lists named tiles placed the same way,
 * without exp.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public string levelName;

    public List<string> listIdObjectTarget = new List<string>();
    public List<ObjectData> objects = new List<ObjectData>();
}

[System.Serializable]
public class ObjectData
{
    public string name;
    public List<PostionObject> posObject = new List<PostionObject>();
}

[System.Serializable]
public class PostionObject
{
    public Vector3 position;
    public Vector3 scale;
    public Vector3 rotation;
    public int exp;
}

[System.Serializable]
public class MapData
{
    public string nameMap;
    public List<TileData> tiles = new List<TileData>();
}

[System.Serializable]
public class TileData
{
    public string name;
    public List<PostionTile> posObject = new List<PostionTile>();
}

[System.Serializable]
public class PostionTile
{
    public Vector3 position;
    public Vector3 scale;
    public Vector3 rotation;
}
