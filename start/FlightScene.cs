// The flight scene (build index 1; the flight tutorial, index 3, is the same scene with its tutorial on):
// the ship, the pools and the ground chunk, the launch pad's start screen, the HUD and the game-over screen.
using PathologicalGames;
using UnityEngine;

public static partial class FlightScene
{
    /// <summary>
    /// The ship starts at this height, and the ground's first new-chunk trigger sits 150 above it,
    /// at 350.
    /// </summary>
    public const float PadHeight = 200f;

    /// <summary>What the parts of the scene builder hand each other.</summary>
    public class Parts
    {
        /// <summary>
        /// Holds the shared scene pieces from CommonScene.Build. p.ui is taken from its center
        /// anchor.
        /// </summary>
        public CommonScene.Parts common;
        public Transform ui, hud, pad;
        public Starship ship;
        /// <summary>
        /// These are filled by Pools, which Build calls before any part that parents objects under
        /// them. Ground needs chunks.transform.
        /// </summary>
        public SpawnPool enemies, ambient, chunks, helpers, projectiles, particles, uiPool;
        public Transform ground;
        /// <summary>
        /// Copied from Build's argument so that later parts, such as Tutorial, can read which scene
        /// they are building.
        /// </summary>
        public bool tutorial;
    }

    /// <summary>
    /// The order of calls matters. Pools must come before Ground, which parents the ground under
    /// the Chunks pool. Deliveries must come after the sector-building parts. CommonScene.Finish
    /// closes the scene last.
    /// </summary>
    public static void Build(bool tutorial)
    {
        var p = new Parts { common = CommonScene.Build(false, "Sector1", "Sector2", "Sector3"), tutorial = tutorial };
        // Options later looks up a child named PauseMenu directly under this transform, so that
        // child must exist by the time Options runs.
        p.ui = p.common.center;
        p.common.gameCamera.gameObject.AddComponent<QuickFollow>();
        Pools(p);
        Ship(p);
        Ground(p);
        LaunchPad(p);
        Hud(p);
        Level(p);
        GameOver(p);
        Run(p);
        Abilities(p);
        // After the sectors exist, so that each gets its delivery chunks.
        Deliveries(p);
        Options(p);
        Tutorial(p);
        DebugTools(p);
        CommonScene.Finish(p.common);
    }

    // Each job's part of the scene is built in its own file.
    static partial void Run(Parts p);
    /// <summary>
    /// A partial method that has no implementing declaration is dropped along with its call, so
    /// Build still runs when a part is absent. Options is implemented in the menu file.
    /// </summary>
    static partial void Deliveries(Parts p);
    static partial void Abilities(Parts p);
    static partial void Options(Parts p);
    static partial void Tutorial(Parts p);
    static partial void DebugTools(Parts p);

    /// <summary>
    /// Creates an object named Pool_ plus the name, tags it "Pool", and sets poolName to the plain
    /// name. Items such as the ground find their pool by that plain name.
    /// </summary>
    static SpawnPool Pool(string name)
    {
        GameObject g = Make.Object(name == "UI" ? "Pool_UI" : "Pool_" + name);
        g.tag = "Pool";
        SpawnPool pool = g.AddComponent<SpawnPool>();
        pool.poolName = name;
        return pool;
    }

    /// <summary>
    /// Builds seven pools. The name "Chunks" must match the poolName that Ground gives the ground's
    /// PreRuntimePoolItem.
    /// </summary>
    static void Pools(Parts p)
    {
        p.enemies = Pool("Enemies"); p.ambient = Pool("Ambient"); p.chunks = Pool("Chunks");
        p.helpers = Pool("Helpers"); p.projectiles = Pool("Projectiles"); p.particles = Pool("Particles");
        p.uiPool = Pool("UI");
    }

    /// <summary>A world object with a blank tk2d sprite of the given size.</summary>
    public static tk2dSprite Sprite(string name, Transform parent, string spriteName, float width, float height, float x = 0f, float y = 0f)
    {
        // The size is written into the shared Collection definition of that sprite name. It
        // therefore applies to every sprite drawn from that definition, not just this one.
        tk2dSprite s = Make.Object(name, parent, x, y).AddComponent<tk2dSprite>();
        s.Collection = Collection;
        Collection.GetSpriteDefinition(Collection.GetSpriteIdByName(spriteName)).size = new Vector2(width, height);
        s.SetSprite(spriteName);
        return s;
    }
    /// <summary>
    /// One collection named "Game" is shared by every Sprite call, so size changes made through it
    /// are global.
    /// </summary>
    public static readonly tk2dSpriteCollectionData Collection = new tk2dSpriteCollectionData("Game");

    public static BoxCollider Trigger(GameObject g, float width, float height)
    {
        BoxCollider c = g.AddComponent<BoxCollider>();
        c.isTrigger = true;
        // The box is a trigger with the given width and height and a fixed depth of 50 along z.
        c.size = new Vector3(width, height, 50f);
        return c;
    }

    static void Ship(Parts p)
    {
        // Placed at half the screen width and at PadHeight, with a 60 by 90 frame.
        tk2dSprite sprite = Sprite("Starship", null, "Ship_Default00", 60f, 90f, CommonScene.Width / 2f, PadHeight);
        GameObject ship = sprite.gameObject;
        // Sprite only resized the frame it was given. The other default frames and the gold frames
        // get the same 60 by 90 size so that switching frames or skins keeps the ship's size.
        foreach (string frame in new[] { "Ship_Default01", "Ship_Default02", "Ship_Gold00", "Ship_Gold01", "Ship_Gold02" })
            Collection.GetSpriteDefinition(Collection.GetSpriteIdByName(frame)).size = new Vector2(60f, 90f);
        // The 50 by 80 trigger is smaller than the 60 by 90 sprite, so contacts register a little
        // inside the drawn edge.
        Trigger(ship, 50f, 80f);
        ship.AddComponent<TiltControl>();
        p.ship = ship.AddComponent<Starship>();

        // The cannon sits 40 above the ship's centre. Its leftSide marker is 30 to the cannon's
        // left.
        DeliveryCannon cannon = Make.Child<DeliveryCannon>("DeliveryCannon", ship.transform, 0f, 40f);
        cannon.leftSide = Make.Object("LeftSide", cannon.transform, -30f).transform;
        // Only one delivery action exists: ID 1, enabled, using 25 energy per shot.
        cannon.deliveryActions = new[] { new DeliveryCannon.DeliveryAction { name = "Pizza", ID = 1, enabled = true, energyUsePerShot = 25f } };
    }

    static void Ground(Parts p)
    {
        GameObject ground = Make.Object("GroundChunk", p.chunks.transform);
        ground.AddComponent<Chunk>();
        // poolName "Chunks" ties this object to the pool built in Pools. despawnOnStart false
        // keeps the ground in the scene when play starts.
        PreRuntimePoolItem item = ground.AddComponent<PreRuntimePoolItem>();
        item.poolName = "Chunks";
        item.despawnOnStart = false;
        // The chunk's top marker is placed one screen height above the ground object's origin.
        ChunkTop top = Make.Child<ChunkTop>("ChunkTop", ground.transform, 0f, CommonScene.Height);
        // At half the screen width and PadHeight + 150 = 350. The trigger is twice the screen
        // width wide, so it spans the play area horizontally.
        InitialNewChunkTrigger start = Make.Child<InitialNewChunkTrigger>("InitialNewChunkTrigger", ground.transform, CommonScene.Width / 2f, PadHeight + 150f);
        Trigger(start.gameObject, CommonScene.Width * 2f, 20f);
        // Gives the trigger the top of this first chunk, from which the next chunk is placed.
        start.initialChunkTop = top;
        p.ground = ground.transform;
    }
}
