// What every scene holds, menu and flight alike: the GameManager with its tables, the level loader, the
// game camera, the UI root with its camera and anchors, the level, music and tutorial managers, the sound
// library and the load panel.
using UnityEngine;

public static class CommonScene
{
    /// <summary>The 2D Toolkit camera sits at the lower left corner of what it shows, 626.6 x 940 units.</summary>
    public const float Width = 626.6f, Height = 940f;

    public class Parts
    {
        public GameObject gameManager;
        public Camera gameCamera;
        public Transform uiRoot, center;
        public LevelManager levelManager;
        public MusicManager music;
        public TutorialManager tutorial;
    }

    public static Parts Build(bool menuScene, params string[] music)
    {
        var p = new Parts();
        p.gameManager = Make.Object("GameManager");
        p.gameManager.AddComponent<GameManager>();
        Tables.AddTo(p.gameManager);
        p.gameManager.AddComponent<PrecheckDevice>().mainCollectionData = FlightScene.Collection;
        Make.Object("LevelLoader").AddComponent<LevelLoader>();

        GameObject cam = Make.Object("tk2dCamera", null, 0f, 0f, -70f);
        cam.tag = "MainCamera";
        cam.AddComponent<tk2dCamera>();
        p.gameCamera = cam.GetComponent<Camera>();
        p.gameCamera.orthographicSize = Height / 2f;

        // The UI lies far off to the side of the world, so its colliders never meet the world's.
        p.uiRoot = Make.Object("UI Root", null, 100000f).transform;
        GameObject uiCam = Make.Object("Camera", p.uiRoot);
        uiCam.AddComponent<Camera>().orthographicSize = 480f;
        uiCam.AddComponent<UICamera>();
        p.center = Make.Object("Anchor (Center)", uiCam.transform).transform;

        p.levelManager = Make.Object("LevelManager").AddComponent<LevelManager>();
        p.levelManager.menuScene = menuScene;
        p.levelManager.sectors = new[] { new LevelManager.SECTOR() };

        GameObject musicObject = Make.Object("MusicManager");
        musicObject.AddComponent<AudioSource>();
        p.music = musicObject.AddComponent<MusicManager>();
        p.music.menuScene = menuScene;
        p.music.clips = new MusicManager.MusicClip[music.Length];
        for (int i = 0; i < music.Length; i++)
        {
            p.music.clips[i] = new MusicManager.MusicClip { clipName = music[i], sector = menuScene ? -1 : i + 1 };
            StandIn.Host.Resource("Audio/Music/" + music[i], new AudioClip { name = music[i], length = 90f });
        }

        p.tutorial = Make.Object("TutorialManager").AddComponent<TutorialManager>();

        MasterAudio audio = Make.Object("MasterAudio").AddComponent<MasterAudio>();
        foreach (string bus in new[] { "sfx", "UI", "proj", "destroy" }) audio.AddBus(bus);

        LevelLoadPanel panel = Make.Object("LevelLoadPanel", p.center).AddComponent<LevelLoadPanel>();
        panel.cover = Make.Sprite("LoadCover", panel.transform, "black");
        // Under the cover, so they show only while it fades in: a flipbook and a stepping "LOADING...".
        SequentialEnable flipbook = Make.Object("LoadingFlipbook", panel.cover.transform).AddComponent<SequentialEnable>();
        flipbook.spriteList = new[] { Make.Sprite("Loading0", flipbook.transform, "loading0"), Make.Sprite("Loading1", flipbook.transform, "loading1"), Make.Sprite("Loading2", flipbook.transform, "loading2") };
        Make.Label("LoadingDots", panel.cover.transform, "LOADING").gameObject.AddComponent<StepLabel>().sequence = new[] { "LOADING", "LOADING.", "LOADING..", "LOADING..." };
        return p;
    }

    /// <summary>The scene's other root objects are what the GameManager tears down before a level change.</summary>
    public static void Finish(Parts p)
    {
        p.gameManager.GetComponent<GameManager>().topLevelObjects = System.Array.FindAll(StandIn.Host.SceneRoots(),
            g => g != p.gameManager && g.GetComponent<LevelLoader>() == null);
    }
}
