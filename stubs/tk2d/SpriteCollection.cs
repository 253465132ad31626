// Replacement of 2D Toolkit (tk2d): sprite collections and their sprite definitions. There is no art: a
// collection makes a blank definition (of a nominal size) for each sprite name asked for, so a sprite id
// and its name always stay paired. No rendering.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>One sprite of a collection: its name and its size in world units at scale 1.</summary>
[Serializable]
public class tk2dSpriteDefinition
{
    public string name = "";
    public Vector2 size = new Vector2(64f, 64f);

    public tk2dSpriteDefinition() { }
    public tk2dSpriteDefinition(string name) { this.name = name ?? ""; }

    /// <summary>The sprite's bounds around its own centre, unscaled.</summary>
    public Bounds GetBounds() => new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0f));
}

/// <summary>The sprites of one atlas, by id (their index) and by name. A scene builder makes one with
/// <c>new tk2dSpriteCollectionData("Name")</c> and may give sizes with <c>GetSpriteDefinition(GetSpriteIdByName(name)).size</c>.</summary>
public class tk2dSpriteCollectionData : Object
{
    public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    static tk2dSpriteCollectionData blank;
    /// <summary>The collection of sprites that were given none.</summary>
    internal static tk2dSpriteCollectionData Blank => blank ?? (blank = new tk2dSpriteCollectionData("Blank"));

    public tk2dSpriteCollectionData(string name) { this.name = name; }

    /// <summary>The id of the sprite with that name; a name not seen before gets a new blank sprite.</summary>
    public int GetSpriteIdByName(string spriteName)
    {
        spriteName = spriteName ?? "";
        for (int i = 0; i < spriteDefinitions.Count; i++)
            if (spriteDefinitions[i].name == spriteName) return i;
        spriteDefinitions.Add(new tk2dSpriteDefinition(spriteName));
        return spriteDefinitions.Count - 1;
    }

    /// <summary>The sprite with that id; an id with no sprite gives a blank, unnamed one.</summary>
    public tk2dSpriteDefinition GetSpriteDefinition(int spriteId) =>
        spriteId >= 0 && spriteId < spriteDefinitions.Count ? spriteDefinitions[spriteId] : new tk2dSpriteDefinition();
}
