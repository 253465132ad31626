// The flight scene's level: the sector data of the LevelManager and the chunk and background prefabs it
// spawns.
using PathologicalGames;
using UnityEngine;

public static partial class FlightScene
{
    /// <summary>A chunk prefab: a Chunk root with its top marker and the trigger that asks for the next chunk.</summary>
    public static Chunk ChunkPrefab(string name, float height)
    {
        GameObject root = Make.Object(name);
        Chunk chunk = root.AddComponent<Chunk>();
        Make.Child<ChunkTop>("ChunkTop", root.transform, 0f, height);
        NewChunkTrigger next = Make.Child<NewChunkTrigger>("NewChunkTrigger", root.transform, CommonScene.Width / 2f, height / 2f);
        Trigger(next.gameObject, CommonScene.Width * 2f, 20f);
        Make.Prefab(root);
        return chunk;
    }

    /// <summary>A background prefab spawned into the Ambient pool.</summary>
    static Transform Backdrop(string name, float size)
    {
        tk2dSprite s = Sprite(name, null, name, size, size);
        s.gameObject.AddComponent<BackgroundObject>();
        Make.Prefab(s.gameObject);
        return s.transform;
    }

    /// <summary>The ship's skins by upgrade id, with the prefix of their sprites; the menu's preview uses them too.</summary>
    public static readonly (int id, string prefix)[] Skins = { (9023, "Ship_Default"), (9026, "Ship_Gold") };

    static void Level(Parts p)
    {
        LevelManager level = p.common.levelManager;
        level.endlessLevel = true;
        level.skinSlot = System.Array.ConvertAll(Skins, s => new LevelManager.SkinSlot { id = s.id, spritePrefix = s.prefix });
        level.completeText = new[] { new LevelManager.CompleteText { labels = new[] { "Order complete", "Delivered", "Enjoy your pizza" } } };
        level.sectors = new[]
        {
            new LevelManager.SECTOR
            {
                endTime = 0f,
                minTimeBetweenDeliveries = 20f, maxTimeBetweenDeliveries = 40f,
                chunks = new[]
                {
                    new LevelManager.ChunkHandler { name = "Open Sky", chunk = ChunkPrefab("OpenSky", CommonScene.Height), rate = 1, label = "open" },
                },
                labels = new[] { new LevelManager.LabelHandler { label = "open" } },
                bgObjectTimeRange = new Vector2(4f, 8f), bgObjectList = new[] { Backdrop("Planet", 120f) },
                nebulaTimeRange = new Vector2(8f, 16f), nebulaList = new[] { Backdrop("Nebula", 300f) },
                rareTimeRange = new Vector2(20f, 40f), rareList = new[] { Backdrop("SpaceStation", 200f) },
            },
        };
    }
}
