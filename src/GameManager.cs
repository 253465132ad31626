/*
 * Keeps the game's player progress and its references to the current scene in static fields of one
 * MonoBehaviour singleton, so they outlive scene loads. Awake measures the screen and loads every
 * saved value with ES2, writing the default whenever a key is missing. It then runs
 * LevelLoadActions, which finds the cameras, starship, UI and spawn pools in the scene and applies
 * abilities, upgrades and pizza topping bonuses to them. Scene changes pass through LoadLevel,
 * FinalLoad and LoadDelayOne, which clear those references, free memory, hand the id to
 * LevelLoader and destroy this object. Setters and helpers write each changed value straight back
 * to storage, and the Soomla store callbacks rebuild the purchase state after a restore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Only one instance stays active: Awake disables any extra copy, and OnLevelWasLoaded destroys any
/// object that is not the current instance. Most members are static, so other code reads them
/// without going through Instance.
/// </summary>
public class GameManager : Singleton<GameManager> {

    /// <summary>
    /// Becomes true at the end of the first LevelLoadActions and stays true, because static fields
    /// survive scene loads. It decides whether the title panel is shown and which ChangeLevelButton
    /// preparation runs.
    /// </summary>
    private static bool firstLoaded = false;
    /// <summary>
    /// Set by Awake after it has run LevelLoadActions and cleared by LoadLevel, so OnLevelWasLoaded
    /// does not repeat the same setup for that scene.
    /// </summary>
    private static bool alreadyRunThisLevel = false;

    /// <summary>
    /// Reference resolution that Awake divides the real screen size by to get Scale.
    /// </summary>
    private const int defaultWidth = 640;
    private const int defaultHeight = 960;
    /// <summary>
    /// World width the layout is built for; LevelLoadActions divides the camera's real visible
    /// width by it to get RealXScale.
    /// </summary>
    private const float defaultXUnits = 626.6f;
    private const float defaultYUnits = 940;

    public static bool reverseDelivery = false;

    public enum GAMESTATES
    {
        dummyLoadLevel,
        loadLevel,
        inMenuLevel,
        onGround,
        onGroundOptions,
        flyingNormal,
        flyingDelivery,
        flyingPause,
        gameOver,
        levelComplete
    }
    /// <summary>
    /// Starts true and is only cleared, by Awake, when the height-to-width ratio falls outside 1.48
    /// to 1.52.
    /// </summary>
    private static bool targetAspectRatio = true;
    private static float destroyYOffset = 420;

    /// <summary>
    /// Each of the two micropause kinds has a flag and a start time in real seconds, and Update
    /// checks both every frame.
    /// </summary>
    private static bool micropaused = false;
    private static bool emrMicropaused = false;
    private static float micropauseStart;
    private static float emrMicropauseStart;
    /// <summary>
    /// Makes Sector3MusicCheck run once per level; LoadLevel clears it again.
    /// </summary>
    private static bool sector3MusicChecked = false;

    /// <summary>
    /// Length of each micropause in real seconds. Update compares it against realtimeSinceStartup
    /// because Time.timeScale stays at 0 while the micropause runs.
    /// </summary>
    public float micropauseTime = 0.1f;
    public float emrMicropauseTime = 0.5f;

    /// <summary>
    /// Read by OnApplicationPause, Update and the micropause methods; the flyingPause state blocks
    /// a new micropause and ends a running one.
    /// </summary>
    public static GAMESTATES GameState = GAMESTATES.onGround;


    /// <summary>
    /// Hidden from the inspector. When true on a device build, Awake caps the frame rate at 30 with
    /// vSync on every second blank and leaves NewGen false.
    /// </summary>
    [HideInInspector]
    public bool oldGenApk;

    /// <summary>
    /// When false, Micropause and EMRMicropause do nothing.
    /// </summary>
    public bool allowMicropause = true;
    public bool titleEnabled = true;

    /// <summary>
    /// Player cash, saved under the "cash" key; Update clamps it to 2,100,000,000 each frame.
    /// </summary>
    private static int userMoneyStatic = 0;

    // DEBUG
    public int debugSlotOne = -1;
    /// <summary>
    /// Together with debugSlotOne, an inspector slot for a passive ability id that
    /// LoadSavedVariables switches on in addition to the equipped ones; -1 matches no id.
    /// </summary>
    public int debugSlotTwo = -1;

    // Soomla
    private static bool hasCheckedScrap = false;
    /// <summary>
    /// Set by the OnSoomlaStoreInitialized callback. Start subscribes to the store events and
    /// initializes the store only while this is false, and never in the editor.
    /// </summary>
    private static bool hasInitializedSoomla;
    
    private static string shopName = "Generico's";
    private static string shopTagline = "Generic tagline";
    private static int activeStarshipAbility = 0;
    /// <summary>
    /// The two equipped passive ability ids. LoadSavedVariables reads them, and SetPassive writes
    /// one slot and saves.
    /// </summary>
    private static int[] passiveAbilities = new int[2];
    private static int skinSlot = 9023;
    /// <summary>
    /// Unlocked ability ids, filled from the front, with 0 marking a free slot. AddToAbilityUnlocks
    /// takes the first 0, and the shield and fuel scans read every entry.
    /// </summary>
    private static int[] abilityUnlock = new int[32];
    private static int[] skullsUnlocked = new int[6];
    private static int[] skullsInUse = new int[6];

    private static bool[] sectorUnlocks = new bool[2];
    /// <summary>
    /// Saved through its setter; LevelLoadActions passes SectorSkipActive + 1 to StartMusic in
    /// gameplay scenes.
    /// </summary>
    private static int sectorSkipActive = 0;

 
    private static int highScore = 0;
    private static int ingredientCost = 0;
    /// <summary>
    /// Read from PlayerPrefs in Awake before any load or save, because it is passed with every key
    /// to ExtensionsClass.ToFile.
    /// </summary>
    private static string gravy;

    /// <summary>
    /// One progress value per slot, 13 in all. GetSetAchievementValue bounds-checks the slot and
    /// adds to it, and CheckToppingFinalProgress reads slot 3.
    /// </summary>
    public static float[] achievementUnlock = new float[13]; 

    public  GameObject gameStartPanel;
    /// <summary>
    /// LoadDelayOne destroys each entry during a scene change, skipping nulls, and then drops the
    /// array.
    /// </summary>
    public GameObject[] topLevelObjects;
    /// <summary>
    /// LoadDelayOne activates this object for one rendered frame before the scene is torn down,
    /// then drops the reference.
    /// </summary>
    [HideInInspector]
    public GameObject fakeUI;


    private static int sectorReached = 0;

    //pizza definitions

    private static int activeSauce = 3003; //TomatoSauce
    private static int activeCheese = 3060; //MozzarellaCheese
    private static int activeCrust = 3063; //BreadCrust
    private static int[] activeMeats = new int[] { 3001, 0, 0 }; //Pepperoni
    private static int[] activeVeggies = new int[3]; //no veggies
    private static int[] activeQuestionables = new int[4]; //none
    private static int activeExtra = 0; //none
    private static int activeComboBonus = 401; //bonus combo

    private static string pizzaName = "The Classic";

    /// <summary>
    /// Purchase state code, saved under "activePurchases". RestoreFinal moves it from code to code,
    /// and LoadSavedVariables turns the doubler on for four of its values.
    /// </summary>
    private static int activePurchases = 4010; //No Purchases Made

    /// <summary>
    /// Stays 0 unless passive 9002 is equipped or in a debug slot; in that case LoadSavedVariables
    /// sets it to defaultAttractorRange.
    /// </summary>
    private static float attractorRange = 0;
    private static float defaultAttractorRange = 250;
    /// <summary>
    /// Starting fuel when no fuel upgrade is unlocked. The two upgrade values replace it when
    /// ability 9015 or 9016 appears in abilityUnlock.
    /// </summary>
    public float defaultFuelLevel = 100;
    public float firstFuelUpgrade = 200;
    public float secondFuelUpgrade = 300;
    private static float startingFuel = 0;
    /// <summary>
    /// Highest shield tier, from 0 to 5, found among the unlocked abilities. It only rises, since
    /// neither scan resets it.
    /// </summary>
    private static int shieldLevel = 0;
    private static bool shieldClearScreen = false;
    private static bool demolitionLicense = false;
    private static bool emergencyMatterReconstitutor = false;
    private static bool barrelRollModule = false;
    private static bool multiDeliveryCharger = false;

    // pizza boost variables

    private static float pizzaBoost_fuelBoost = 0;
    /// <summary>
    /// With pizzaBoost_fuelBoost above, these are topping and combo totals that are zeroed and then
    /// rebuilt by UpdateBonuses. LoadSavedVariables uses the fuel, delivery power and starting
    /// speed totals as fractions, so 0.1 means 10%.
    /// </summary>
    private static float pizzaBoost_deliveryPower = 0;
    private static float pizzaBoost_startingSpeed = 0;
    private static float pizzaBoost_damageProtection = 0;
    private static float pizzaBoost_deliveryCash = 0;
    /// <summary>
    /// Counts entries with bonus type 507, one for each matching topping or combo, whatever their
    /// bonus amount.
    /// </summary>
    private static int pizzaBoost_massiveTipStack = 0;
    public float massiveTipChancePerStack = .03f; //in percent chance
    public float massiveTipMultiplier = 10f; //value to multiply with deliveryValue on successful proc
    public int massiveTipDiminishingReturnPoint = 4;

    //scene preferences
    public static int[] possibleCrateUnlocks;
    public static int[] savedCrateUnlocks;
    private static bool[] levelsUnlocked = new bool[4]; 

    // DOUBLER ACTIVE (IN-APP MULTIPLIER)
    private static bool doublerActive = false;

    // tracked money (for high scores)
    private static int trackedMoney = 0;

    private static bool useNewGenChunks = false;
    /// <summary>
    /// True only on non-editor builds without oldGenApk, as decided in Awake.
    /// </summary>
    private static bool newGen = false;

    /// <summary>
    /// Holds 0, 1 or 2, set together with startingFuel by the fuel upgrade scan.
    /// </summary>
    private static int fuelUpgradeLevel = 0;

    //Soomla

    private static int billingSupported = -1;
    private static bool errorInStore = false;

    /// <summary>
    /// Protected, so only Unity or a derived class creates instances.
    /// </summary>
    protected GameManager()
    {
    }

    //start of the singleton / garbage collection changes

    private void Awake()
    {
        // Any GameManager beyond the first disables itself and skips all setup, leaving the
        // existing instance in charge.
        GameManager[] objs = FindObjectsOfType(typeof(GameManager)) as GameManager[];
        if (objs.Length > 1)
        {
            enabled = false;
            return;
        }

        // Assigned before the setup below, because this method and the methods it calls go through
        // Instance and instance.
        instance = this;

        // The editor and new-generation builds run at 60 fps with vSync on every blank. oldGenApk
        // builds run at 30 fps with vSync on every second blank.
        if (Application.isEditor)
        {
            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 1;

            newGen = false;
        }
        else if (Instance.oldGenApk)
        {
           
            Application.targetFrameRate = 30;
            QualitySettings.vSyncCount = 2;

            newGen = false;
        }
        else
        {
            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 1;

            newGen = true;
        }

        // For example, a 1080x1920 screen gives a Scale of (1.6875, 2.0) against the 640x960
        // reference.
        screenDimensions = new Vector2(Screen.width, Screen.height);
        scale = new Vector2(screenDimensions.x / defaultWidth, screenDimensions.y / defaultHeight);
        
        // A 640x960 screen gives a ratio of 1.5 and keeps targetAspectRatio. A 1080x1920 screen
        // gives about 1.78 and clears it.
        if (screenDimensions.y / screenDimensions.x >= 1.52f || screenDimensions.y / screenDimensions.x <= 1.48f)
        {
            targetAspectRatio = false;
        }

        // Order matters here. AttributeReferences sizes the ingredient arrays from the topping
        // list, and gravy must be read before InitializeLoadData builds any file path, because
        // loading may call UnlockDefaultIngredients and AssignEmptyList on those arrays.
        AttributeReferences();
        gravy = PlayerPrefs.GetString("gravy");
        
        InitializeLoadData();
        // ------------------------------------------------------------------------------

        LevelLoadActions(1); //occurs after menuManager init for obvious reasons
        // Marks this scene as set up, so OnLevelWasLoaded skips LevelLoadActions for it.
        alreadyRunThisLevel = true;

        Resources.UnloadUnusedAssets();
    }

    private void Start()
    {
        // hasInitializedSoomla is static and set only by the store's initialized callback, so once
        // the store is up, later GameManagers skip the subscription.
        if (!hasInitializedSoomla && !Application.isEditor)
        {
            // etc.  Hook onto events that you're   interested in.
            Soomla.Store.StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;

            Soomla.Store.StoreEvents.OnBillingSupported += OnBillingSupported;
            Soomla.Store.StoreEvents.OnBillingNotSupported += OnBillingNotSupported;

            Soomla.Store.StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;

            Soomla.Store.StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
            Soomla.Store.StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;

            // The store is initialized only after the handlers are attached, so they are already
            // listening when its events fire.
            Soomla.Store.SoomlaStore.Initialize(new AndroidPurchaseHandler());
        }
    }

    public static void OnSoomlaStoreInitialized()
    {
        hasInitializedSoomla = true; //store init'ed
    }

    public static void OnBillingSupported()
    {
        billingSupported = 1;
        
    }

    public static void OnBillingNotSupported()
    {
        billingSupported = 0;
    }

    /// <summary>
    /// Only the flag is kept, for ErrorInStore; the message is discarded.
    /// </summary>
    public static void OnUnexpectedErrorInStore(string message)
    {
        errorInStore = true;
    }

    public static void OnRestoreTransactionsStarted()
    {
    }

    /// <summary>
    /// Only a successful restore rebuilds the purchase state from the store inventory.
    /// </summary>
    public static void OnRestoreTransactionsFinished(bool success)
    {
        if (success)
        {
            RestoreFinal();
        }
    }

    // call this when restore is done.

    private static void ApplyNum(int num)
    {
        // Goes through the ActivePurchases setter, so each step is saved at once.
        ActivePurchases = num;
    }

    /// <summary>
    /// Reads three item balances into flags, then makes three passes. Each pass moves
    /// ActivePurchases one step from its current code using the first matching flag, then clears
    /// the first flag still set, in the order restoreIonHiLow, restoreIonMidLow,
    /// restoreIonHiMidLow. With all three items owned and a start at 4010, the code goes 4010,
    /// 4056, 4151, 4120, and 9026 is added to abilityUnlock on the last step. A code with no case,
    /// or no matching flag, stays as it is.
    /// </summary>
    private static void RestoreFinal()
    {
        bool restoreIonHiLow = false;
        bool restoreIonMidLow = false;
        bool restoreIonHiMidLow = false;

        //doubler's active
        if (Soomla.Store.StoreInventory.GetItemBalance("SCI_PITS_IAP_001") >= 1)
        {
            restoreIonHiLow = true;
            // The doubler is switched on here at once; LoadSavedVariables switches it on again
            // from the saved code on the next level load.
            doublerActive = true;
        }

        // hi mid low is active
        if (Soomla.Store.StoreInventory.GetItemBalance("SCI_PITS_IAP_002") >= 1)
        {
            restoreIonMidLow = true;
        }

        // hi low is active
        if (Soomla.Store.StoreInventory.GetItemBalance("SCI_PITS_IAP_003") >= 1)
        {
            restoreIonHiMidLow = true;    
        }

        // Three passes, because at most three steps separate 4010 from 4120.
        for (int i = 0; i < 3; i++ ) //max of 3 levels
        {
            switch (ActivePurchases)
            {
                case 4010: //No IAP
                    if (restoreIonHiLow)
                    {
                        ApplyNum(4056);
                    }
                    else if (restoreIonMidLow)
                    {
                        ApplyNum(4079);
                    }
                    else if (restoreIonHiMidLow)
                    {
                        // Every branch that acts on restoreIonHiMidLow also adds ability 9026 to
                        // the unlock list.
                        AddToAbilityUnlocks(9026);
                        ApplyNum(4022);
                    }
                    break;

                case 4056: //Doubler Active
                    if (restoreIonMidLow)
                    {
                        ApplyNum(4151);
                    }
                    else if (restoreIonHiMidLow)
                    {
                        AddToAbilityUnlocks(9026);
                        ApplyNum(4570);
                    }

                    break;

                case 4079: //HighMidLow Active
                    if (restoreIonHiLow)
                    {
                        ApplyNum(4151);
                    }
                    else if (restoreIonHiMidLow)
                    {
                        AddToAbilityUnlocks(9026);
                        ApplyNum(4780);
                    }
                    break;

                case 4022: //HiLow Active
                    if (restoreIonHiLow)
                    {
                        ApplyNum(4570);
                    }
                    else if (restoreIonMidLow)
                    {
                        ApplyNum(4780);
                    }
                    break;

                case 4151: //Doubler + HighMidLow
                    if (restoreIonHiMidLow)
                    {
                        AddToAbilityUnlocks(9026);
                        ApplyNum(4120);
                    }
                    break;

                case 4570: //Doubler + HiLow
                    if (restoreIonMidLow)
                    {
                        ApplyNum(4120);
                    }
                    break;

                case 4780: //HighMidLow + HiLow
                    if (restoreIonHiLow)
                    {
                        ApplyNum(4120);
                    }
                    break;
            }

            // The first flag still set is dropped after every pass, even when the switch acted on
            // a different flag. For example, from 4056 with restoreIonHiLow and restoreIonMidLow
            // set, pass one moves to 4151 through restoreIonMidLow but clears restoreIonHiLow.
            if (restoreIonHiLow)
            {
                restoreIonHiLow = false;
            }
            else if (restoreIonMidLow)
            {
                restoreIonMidLow = false;
            }
            else if (restoreIonHiMidLow)
            {
                restoreIonHiMidLow = false;
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////////////

    private static float ingredientPct = 0;

    /// <summary>
    /// The screen size is measured in Awake and the main camera's world bounds in LevelLoadActions;
    /// the accessors below expose them.
    /// </summary>
    private static Vector2 screenDimensions;
    private static Vector2 scale;
    private static Vector2 realBoundsOrigin;
    private static Vector2 realBoundsTopRight;
    private static float realXScale;
    private static float exactMidPoint;
    private static float unitsOnScreen;

    private static Camera uiCamera;
    private static Vector3 uiCameraPosition;
    private static Camera farBGCam;
    private static Camera midBGCam;

    private static ChangeLevelButton changeLevelButton;
    private static GameOverManager gameOverManagerRef;
    private static MusicManager musicManagerRef;

    private static Camera mainCamera;
    private static QuickFollow quickFollow;

    /// <summary>
    /// Scene references found by LevelLoadActions and cleared by NullifyReferences. Update
    /// refreshes starShipPosition and starShipHeight each frame while a starship exists.
    /// </summary>
    private static Starship starShip;
    private static GameObject starShipObject;
    private static float starShipHeight;
    private static Vector3 starShipPosition;
    private static DeliveryCannon deliveryCannon;

    private static LevelLoadPanel levelLoadPanelRef;
    private static InfoBox infoBox;
    private static PauseButton pauseButtonRef;
    private static QuickLevelStartHandler quickStartRef;

    /// <summary>
    /// Found by name only in gameplay scenes, so in menu scenes they stay null.
    /// </summary>
    private static PathologicalGames.SpawnPool enemyPoolRef;
    private static PathologicalGames.SpawnPool ambientPoolRef;
    private static PathologicalGames.SpawnPool chunkPoolRef;
    private static PathologicalGames.SpawnPool helperPoolRef;
    private static PathologicalGames.SpawnPool projectilePoolRef;
    private static PathologicalGames.SpawnPool particlePoolRef;

    /// <summary>
    /// Set only in menu scenes. PlaySound falls back to it when there is no starship.
    /// </summary>
    private static Transform audioListenerRef;

    /// <summary>
    /// Number of random toppings that UnlockDefaultIngredients grants on a fresh save or after a
    /// reset.
    /// </summary>
    public int randIngredientsToGive = 10;
    private static PizzaBonuses pizzaBonuses;
    private static PizzaToppingAttributes pizzaToppingAttributes;
    private static PizzaToppingAttributesPremium pizzaToppingAttributesPremium;
    private static PizzaToppingCategories pizzaToppingCategories;
    private static PizzaToppingCombos pizzaToppingCombos;

    /// <summary>
    /// Caches the bonus, topping and combo components, which must sit on this GameObject. It then
    /// sizes the three ingredient arrays to the number of regular toppings. ingredientPct is one
    /// topping's share in percent plus 0.01; for example, 50 toppings give 2.01.
    /// </summary>
    private void AttributeReferences()
    {
        pizzaBonuses = GetComponent<PizzaBonuses>();
        pizzaToppingAttributes = GetComponent<PizzaToppingAttributes>();
        pizzaToppingAttributesPremium = GetComponent<PizzaToppingAttributesPremium>();
        pizzaToppingCategories = GetComponent<PizzaToppingCategories>();
        pizzaToppingCombos = GetComponent<PizzaToppingCombos>();
        ingredientUnlock = new int[pizzaToppingAttributes.toppings.Length];
        newUnlockIngredients = new int[ingredientUnlock.Length];
        ingredientPct = (1f / ingredientUnlock.Length * 100f) + .01f;
        lockedIngredients = new int[ingredientUnlock.Length];
    }

    private static int[] ingredientUnlock; // an array where the index of where the ingredient was unlocked reflects it's position in the pizza tool (0 no SAUCE, 1 no CHEESE...)
    /// <summary>
    /// Ids shown as newly unlocked, with 0 marking a free slot.
    /// </summary>
    private static int[] newUnlockIngredients;
    private static int[] lockedIngredients; //used to keep track of which offerings we have not unlocked yet (IN PROGRESS)

    /// <summary>
    /// Each value follows one pattern: a saved copy, if present, replaces the static field;
    /// otherwise the field's default is saved so the next run finds it. A saved array replaces the
    /// default with whatever length was stored. ingredientUnlock is the exception: when missing it
    /// is built by UnlockDefaultIngredients, and when present AssignEmptyList rebuilds the locked
    /// list from it.
    /// </summary>
    private void InitializeLoadData()
    {
        //cash on hand

        if (ES2.Exists(ExtensionsClass.Exists("cash")))
        {
            userMoneyStatic = ES2.Load<int>(ExtensionsClass.ToFile("cash", gravy));
        }
        else
        {
            ES2.Save(userMoneyStatic, ExtensionsClass.ToFile("cash", gravy));
        }

        //shop variables

        if (ES2.Exists(ExtensionsClass.Exists("shopName")))
        {
            shopName = ES2.Load<string>(ExtensionsClass.ToFile("shopName", gravy));
        }
        else
        {
            ES2.Save(shopName, ExtensionsClass.ToFile("shopName", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("shopTagline")))
        {
            shopTagline = ES2.Load<string>(ExtensionsClass.ToFile("shopTagline", gravy));
        }
        else
        {
            ES2.Save(shopTagline, ExtensionsClass.ToFile("shopTagline", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("abilitySlot")))
        {
            activeStarshipAbility = ES2.Load<int>(ExtensionsClass.ToFile("abilitySlot", gravy));
        }
        else
        {
            ES2.Save(activeStarshipAbility, ExtensionsClass.ToFile("abilitySlot", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("passiveAbilities")))
        {
            passiveAbilities = ES2.LoadArray<int>(ExtensionsClass.ToFile("passiveAbilities", gravy));
        }
        else
        {
            ES2.Save(passiveAbilities, ExtensionsClass.ToFile("passiveAbilities", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("sectorUnlocks")))
        {
            sectorUnlocks = ES2.LoadArray<bool>(ExtensionsClass.ToFile("sectorUnlocks", gravy));
        }
        else
        {
            ES2.Save(sectorUnlocks, ExtensionsClass.ToFile("sectorUnlocks", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("sectorSkipActive")))
        {
            sectorSkipActive = ES2.Load<int>(ExtensionsClass.ToFile("sectorSkipActive", gravy));
        }
        else
        {
            ES2.Save(sectorSkipActive, ExtensionsClass.ToFile("sectorSkipActive", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("skinSlot")))
        {
            skinSlot = ES2.Load<int>(ExtensionsClass.ToFile("skinSlot", gravy));
        }
        else
        {
            ES2.Save(skinSlot, ExtensionsClass.ToFile("skinSlot", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("abilityUnlock")))
        {
            abilityUnlock = ES2.LoadArray<int>(ExtensionsClass.ToFile("abilityUnlock", gravy));
        }
        else
        {
            // A fresh ability list starts with 9023 in its first slot, the same id that skinSlot
            // starts with.
            abilityUnlock[0] = 9023;
            ES2.Save(abilityUnlock, ExtensionsClass.ToFile("abilityUnlock", gravy));
        }

        // This flag comes from PlayerPrefs rather than ES2, and any non-zero value counts as
        // checked.
        if (PlayerPrefs.GetInt("ScrapTutorial") != 0)
        {
            hasCheckedScrap = true;
        }
       
        if (ES2.Exists(ExtensionsClass.Exists("skullsUnlocked")))
        {
            skullsUnlocked = ES2.LoadArray<int>(ExtensionsClass.ToFile("skullsUnlocked", gravy));
        }
        else
        {
            ES2.Save(skullsUnlocked, ExtensionsClass.ToFile("skullsUnlocked", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("skullsInUse")))
        {
            skullsInUse = ES2.LoadArray<int>(ExtensionsClass.ToFile("skullsInUse", gravy));
        }
        else
        {
            ES2.Save(skullsInUse, ExtensionsClass.ToFile("skullsInUse", gravy));
        }

        //topping variables

        if (ES2.Exists(ExtensionsClass.Exists("ingredientUnlock")))
        {
            ingredientUnlock = ES2.LoadArray<int>(ExtensionsClass.ToFile("ingredientUnlock", gravy));
            // The locked list is not saved but derived: AssignEmptyList fills it with every
            // regular topping missing from the loaded unlocks.
            AssignEmptyList();
        }
        else
        {
            // On a fresh save this also grants the random toppings and saves the list.
            UnlockDefaultIngredients();   
        }

        if (ES2.Exists(ExtensionsClass.Exists("newUnlockIngredients")))
        {
            newUnlockIngredients = ES2.LoadArray<int>(ExtensionsClass.ToFile("newUnlockIngredients", gravy));
        }
        else
        {
           ES2.Save(newUnlockIngredients, ExtensionsClass.ToFile("newUnlockIngredients", gravy));
        }

        if(ES2.Exists(ExtensionsClass.Exists("activeSauce")))
        {
            activeSauce = ES2.Load<int>(ExtensionsClass.ToFile("activeSauce", gravy));
        }
        else
        {
            ES2.Save(activeSauce, ExtensionsClass.ToFile("activeSauce", gravy));
        }

        if(ES2.Exists(ExtensionsClass.Exists("activeCheese")))
        {
            activeCheese = ES2.Load<int>(ExtensionsClass.ToFile("activeCheese", gravy));
        }
        else
        {
            ES2.Save(activeCheese, ExtensionsClass.ToFile("activeCheese", gravy));
        }

        if(ES2.Exists(ExtensionsClass.Exists("activeCrust")))
        {
            activeCrust = ES2.Load<int>(ExtensionsClass.ToFile("activeCrust", gravy));
        }
        else
        {
            ES2.Save(activeCrust, ExtensionsClass.ToFile("activeCrust", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("activeMeats")))
        {
            activeMeats = ES2.LoadArray<int>(ExtensionsClass.ToFile("activeMeats", gravy));
        }
        else
        {
            ES2.Save(activeMeats, ExtensionsClass.ToFile("activeMeats", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("activeVeggies")))
        {
            activeVeggies = ES2.LoadArray<int>(ExtensionsClass.ToFile("activeVeggies", gravy));
        }
        else
        {
            ES2.Save(activeVeggies, ExtensionsClass.ToFile("activeVeggies", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("activeQuestionables")))
        {
            activeQuestionables = ES2.LoadArray<int>(ExtensionsClass.ToFile("activeQuestionables", gravy));
        }
        else
        {
            ES2.Save(activeQuestionables, ExtensionsClass.ToFile("activeQuestionables", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("activeExtra")))
        {
            activeExtra = ES2.Load<int>(ExtensionsClass.ToFile("activeExtra", gravy));
        }
        else
        {
            ES2.Save(activeExtra, ExtensionsClass.ToFile("activeExtra", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("activeComboBonus")))
        {
            activeComboBonus = ES2.Load<int>(ExtensionsClass.ToFile("activeComboBonus", gravy));
        }
        else
        {
            ES2.Save(activeComboBonus, ExtensionsClass.ToFile("activeComboBonus", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("pizzaName")))
        {
            pizzaName = ES2.Load<string>(ExtensionsClass.ToFile("pizzaName", gravy));
        }
        else
        {
            ES2.Save(pizzaName, ExtensionsClass.ToFile("pizzaName", gravy));
        }

        //varibles for soomla

        if (ES2.Exists(ExtensionsClass.Exists("activePurchases")))
        {
            activePurchases = ES2.Load<int>(ExtensionsClass.ToFile("activePurchases", gravy));
        }
        else
        {
            ES2.Save(activePurchases, ExtensionsClass.ToFile("activePurchases", gravy));
        }

        //high score

        if (ES2.Exists(ExtensionsClass.Exists("highScore")))
        {
            highScore = ES2.Load<int>(ExtensionsClass.ToFile("highScore", gravy));
        }
        else
        {
            ES2.Save(highScore, ExtensionsClass.ToFile("highScore", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("ingredientCost")))
        {
            ingredientCost = ES2.Load<int>(ExtensionsClass.ToFile("ingredientCost", gravy));
        }
        else
        {
            ES2.Save(ingredientCost, ExtensionsClass.ToFile("ingredientCost", gravy));
        }

        if (ES2.Exists(ExtensionsClass.Exists("achievementUnlock")))
        {
            achievementUnlock = ES2.LoadArray<float>(ExtensionsClass.ToFile("achievementUnlock", gravy));
        }
        else
        {
            ES2.Save(achievementUnlock, ExtensionsClass.ToFile("achievementUnlock", gravy));
        }

        //sector reached var

        if (ES2.Exists(ExtensionsClass.Exists("sectorReached")))
        {
            sectorReached = ES2.Load<int>(ExtensionsClass.ToFile("sectorReached", gravy));
        }
        else
        {
            ES2.Save(sectorReached, ExtensionsClass.ToFile("sectorReached", gravy));
        }
    }

    /// <summary>
    /// Any running flash is stopped first, so a new call restarts the timer instead of letting an
    /// earlier coroutine hide the sprite early. Both calls use the string form, which StopCoroutine
    /// needs to stop a coroutine by name.
    /// </summary>
    public static void FlashScreen(float time)
    {
        Instance.StopCoroutine("ScreenFlashCoroutine");
        Instance.StartCoroutine("ScreenFlashCoroutine", time);
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the flash stays up longer during a micropause.
    /// screenFlashElement exists only after LevelLoadActions has run in a gameplay scene.
    /// </summary>
    IEnumerator ScreenFlashCoroutine(float time)
    {
        screenFlashElement.alpha = 1f;
        yield return new WaitForSeconds(time);
        screenFlashElement.alpha = 0f;
    }

    /// <summary>
    /// Initializes the store again with a new purchase handler, without the event subscription that
    /// Start performs.
    /// </summary>
    public static void InitializeStore()
    {
        Soomla.Store.SoomlaStore.Initialize(new AndroidPurchaseHandler());
    }
    
    /////////////
    
    void OnLevelWasLoaded(int level)
    {
        if (instance != this) //if instance is something else, destroy me so there can only be one. Singletons yo
        {
            Destroy(gameObject);
            return;
        }

        // Skipped for the scene whose setup Awake already ran.
        if (!alreadyRunThisLevel)
        {
            LevelLoadActions(level);
        }
    }

    /// <summary>
    /// Outside the editor, losing focus is handled as a pause and regaining it as a resume.
    /// </summary>
    void OnApplicationFocus(bool focusState)
    {
        if (!Application.isEditor)
        {
            OnApplicationPause(!focusState);
        }
    }

    void OnApplicationPause(bool pauseState)
    {
        if (pauseState == true)   //application has paused, save variables
        {
            // Only during flight does it press the pause button, so the game stays paused when the
            // player returns; in other states the save below is all that happens.
            if (GameState == GAMESTATES.flyingNormal || GameState == GAMESTATES.flyingDelivery)
            {
                if (pauseButtonRef != null)
                {
                    pauseButtonRef.OnClick();
                }
            }

            // Writes PlayerPrefs to disk before the app may be suspended; ES2 values are saved as
            // they change.
            PlayerPrefs.Save();
        }
    }

    public static void PauseImageEffect(bool on)
    {
    }

    /// <summary>
    /// Run through CheckAudioDelay after a level loads. The four sound effect buses always share
    /// one mute state, while music is muted through the playlists rather than a bus.
    /// </summary>
    private void CheckAudioSettings()
    {
        int musicMuted = PlayerPrefs.GetInt("music");
        int sfxMuted = PlayerPrefs.GetInt("sfx");

        // In the stored setting, 1 means muted. The same holds for music below.
        if (sfxMuted == 1) //mute all sound effects
        {
            MasterAudio.MuteBus("sfx");
            MasterAudio.MuteBus("UI");
            MasterAudio.MuteBus("proj");
            MasterAudio.MuteBus("destroy");
        }
        else
        {
            MasterAudio.UnmuteBus("sfx");
            MasterAudio.UnmuteBus("UI");
            MasterAudio.UnmuteBus("proj");
            MasterAudio.UnmuteBus("destroy");
        }

        if (musicMuted == 1) //mute music
        {
            MasterAudio.PlaylistsMuted = true; //mute playlists
        }
        else
        {
            MasterAudio.PlaylistsMuted = false; //unmute playlists
        }
    }

    /////

    public static void NullifyReferences()
    {
        // Static fields survive scene loads, so these scene objects would stay referenced after
        // their scene is gone. LoadDelayOne calls this before unloading assets and collecting
        // garbage so they can be freed. Player progress is left untouched.
        masterAudio = null;

        mainCamera = null;
        audioListenerRef = null;
        quickFollow = null;

        uiCamera = null;
        uiCameraPosition = Vector3.zero;

        starShip = null;
        starShipObject = null;
        starShipPosition = Vector3.zero;
        starShipHeight = 0;

        deliveryCannon = null;
        levelLoadPanelRef = null;
        levelManagerRef = null;
        musicManagerRef = null;
        tutorialManagerRef = null;

        // gameStartPanel is an instance field, so it is reached through Instance.
        Instance.gameStartPanel = null;
        changeLevelButton = null;

        enemyPoolRef = null;
        infoBox = null;
        ambientPoolRef = null;
        chunkPoolRef = null;
        helperPoolRef = null;
        projectilePoolRef = null;
        particlePoolRef = null;

        quickStartRef = null;

        gameOverManagerRef = null;

        screenFlashElement = null;

        centerUIAnchor = null;

        pauseButtonRef = null;
    }

    ////

    private static MasterAudio masterAudio;

    public static MasterAudio masterAudioRef
    {
        get { return masterAudio; }
    }

    /// <summary>
    /// Runs once per scene, from Awake or OnLevelWasLoaded. It needs an object named tk2dCamera, a
    /// UICamera and a LevelManager. Gameplay scenes also need PauseButtonFinal, ScreenFlashElement,
    /// Anchor (Center), the six Pool_ objects and a QuickLevelStartHandler; when one is missing,
    /// GameObject.Find returns null and the chained GetComponent call throws.
    /// </summary>
    private void LevelLoadActions(int DebugLevelNum)
    {
        masterAudio = FindObjectOfType<MasterAudio>();

        //call a load sound check
        Instance.StartCoroutine("CheckAudioDelay");

        //get top level preference variables that need to exist no matter the level that we just loaded in
        mainCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        quickFollow = mainCamera.GetComponent<QuickFollow>();

        // The UI camera's position is cached at load time; later moves of the camera do not update
        // UICameraPosition.
        uiCamera = FindObjectOfType<UICamera>().camera;
        uiCameraPosition = uiCamera.transform.position;

        // A MenuTransitioner, when present, is switched on even if the scene saved it inactive.
        GameObject menuTransitioner = GameObject.Find("MenuTransitioner");
        if (menuTransitioner != null)
        {
            if (!menuTransitioner.activeSelf)
            {
                menuTransitioner.SetActive(true);
            }
        }


        // World coordinates of the screen's bottom-left and top-right corners, as the main camera
        // sees them.
        Vector3 originCalc = mainCamera.ScreenToWorldPoint(Vector3.zero);
        realBoundsOrigin = new Vector2(originCalc.x, originCalc.y);

        originCalc = mainCamera.ScreenToWorldPoint(new Vector3(screenDimensions.x, screenDimensions.y, 0));
        realBoundsTopRight = new Vector2(originCalc.x, originCalc.y);

        // For example, edges at -300 and 326.6 give RealXScale = 626.6 / 626.6 = 1 and
        // ExactMidPoint = 163.3 - 150 = 13.3.
        realXScale = (realBoundsTopRight.x - realBoundsOrigin.x) / defaultXUnits;
        exactMidPoint = (realBoundsTopRight.x / 2) + (realBoundsOrigin.x / 2);

        // The visible width is the span between the two edges, e.g. -300 and 326.6 give 626.6.
        if (realBoundsOrigin.x < 0)
        {
            unitsOnScreen = realBoundsTopRight.x - realBoundsOrigin.x;
        }
        else
        {
            unitsOnScreen = realBoundsTopRight.x - realBoundsOrigin.x;
        }

        //starship object point

        starShipObject = GameObject.Find("Starship");
        // A scene without a Starship object leaves the starship and cannon references null.
        if (starShipObject != null)
        {
            starShip = starShipObject.GetComponent<Starship>();
            starShipHeight = starShipObject.transform.position.y;

            //deliver cannon child
            deliveryCannon = StarShipObject.GetComponentInChildren<DeliveryCannon>();
        }

        //levelLoadPanel located here

        levelLoadPanelRef = FindObjectOfType(typeof(LevelLoadPanel)) as LevelLoadPanel;

        levelManagerRef = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        // The AudioListener is cached only in menu scenes, where PlaySound uses it as the fallback
        // position.
        if (levelManagerRef.menuScene)
        {
            audioListenerRef = (FindObjectOfType(typeof(AudioListener)) as AudioListener).transform;
        }

        levelManagerRef.GameManagerRef = this;

        musicManagerRef = FindObjectOfType(typeof(MusicManager)) as MusicManager;

        tutorialManagerRef = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;

        //fetch game start panel
        if (Instance.gameStartPanel == null)
        {
            // Looked up by name only when the field is empty.
            Instance.gameStartPanel = GameObject.Find("GameStartPanel");
        }

        changeLevelButton = FindObjectOfType<ChangeLevelButton>();

        //adjust if first load
        if (!firstLoaded)
        {
            // On the very first scene the title panel follows titleEnabled and ChangeLevelButton
            // plays its first-load tween; every later scene hides the panel.
            if (Instance.gameStartPanel != null)
            {
                if (Instance.titleEnabled)
                {
                    gameStartPanel.SetActive(true);
                }
                else
                {
                    gameStartPanel.SetActive(false);
                }
            }

            if (changeLevelButton != null)
            {
                changeLevelButton.InitialLoadTween();
            }
        }
        else
        {
            if (Instance.gameStartPanel != null)
            {
                gameStartPanel.SetActive(false);
            }
        }

        //non-menu level specific optimizations----------------------------------------

        if (!levelManagerRef.menuScene)
        {
            // These lookups run only in gameplay scenes; in menu scenes the references stay null.
            pauseButtonRef = GameObject.Find("PauseButtonFinal").GetComponent<PauseButton>();

            quickStartRef = FindObjectOfType(typeof(QuickLevelStartHandler)) as QuickLevelStartHandler;
            // After the first scene the quick start element stays enabled at start, because its
            // InterfaceElement is told not to disable it.
            if(firstLoaded)
            {
                quickStartRef.gameObject.GetComponent<InterfaceElement>().disableOnStart = false;
            }

            if (!quickStartRef.gameObject.activeSelf)
            {
                quickStartRef.gameObject.SetActive(true);
            }
            gameOverManagerRef = FindObjectOfType(typeof(GameOverManager)) as GameOverManager;
            
            screenFlashElement = GameObject.Find("ScreenFlashElement").GetComponent<UISprite>();

            centerUIAnchor = GameObject.Find("Anchor (Center)").transform;

            // The current scene index is saved under levelToLoad for gameplay scenes only.
            ES2.Save(Application.loadedLevel, ExtensionsClass.ToFile("levelToLoad", gravy));

            StartMusic(sectorSkipActive + 1);
        }
        ///////////////////////////////////////////////////////////////////////////////

        //reinit first loaded on a new scene - this should effect the game load / level selector panel only; otherwise var was already set

        if (firstLoaded && changeLevelButton != null)
        {
            // firstLoaded still holds its previous value here, so this preparation runs only for
            // scenes after the first; the flag is set true on the next line.
            changeLevelButton.SubsequentLoadPrepare();
        }

        firstLoaded = true;

        //get pools if not a menuLevel
        if (!levelManagerRef.menuScene)
        {

            enemyPoolRef = GameObject.Find("Pool_Enemies").GetComponent<PathologicalGames.SpawnPool>();
            ambientPoolRef = GameObject.Find("Pool_Ambient").GetComponent<PathologicalGames.SpawnPool>();
            chunkPoolRef = GameObject.Find("Pool_Chunks").GetComponent<PathologicalGames.SpawnPool>();
            helperPoolRef = GameObject.Find("Pool_Helpers").GetComponent<PathologicalGames.SpawnPool>();
            projectilePoolRef = GameObject.Find("Pool_Projectiles").GetComponent<PathologicalGames.SpawnPool>();
            particlePoolRef = GameObject.Find("Pool_Particles").GetComponent<PathologicalGames.SpawnPool>();

        }

        // Runs last because it writes the upgrade and pizza effects into the starship and cannon
        // found above.
        LoadSavedVariables(levelManagerRef.menuScene);

        // The cached time reads 0 until Update copies Time.time.
        timeTime = 0f;
    }

    /// <summary>
    /// Entry point for a scene change. It clears the per-scene flags, then either hands the id to
    /// the level load panel's transition or, when there is no panel, goes straight to FinalLoad.
    /// </summary>
    public static void LoadLevel(int id)
    {
        alreadyRunThisLevel = false;
        sector3MusicChecked = false;

        if (levelLoadPanelRef != null)
        {
            levelLoadPanelRef.RunIn(id);
        }
        else
        {
            FinalLoad(id);
        }
    }

    /// <summary>
    /// Releases inactive UI draw calls and starts LoadDelayOne on Instance, so a live instance must
    /// exist.
    /// </summary>
    public static void FinalLoad(int id)
    {
        UIDrawCall.ReleaseInactive();

        Instance.StartCoroutine("LoadDelayOne", id);
    }

    /// <summary>
    /// Tears the scene down over several frames before handing the id to LevelLoader. It shows and
    /// renders the fake UI, destroys the top-level objects, clears the static references, releases
    /// draw calls, unloads unused assets, forces a garbage collection and removes PrecheckDevice.
    /// Each yield lets one frame pass, because Destroy takes effect only at the end of the frame.
    /// Finally instance is cleared and this GameObject is destroyed at once.
    /// </summary>
    IEnumerator LoadDelayOne(int id)
    {
        // MenuManager's references are cleared only when leaving a menu scene.
        if (levelManagerRef.menuScene)
        {
            MenuManager.NullifyReferences();
        }
       
        if (fakeUI != null)
        {
            fakeUI.SetActive(true);
        }

        fakeUI = null;

        yield return null; //render one frame for fake UI to render

        //destroy top level objects
        if (topLevelObjects != null)
        {
            for (int i = 0; i < topLevelObjects.Length;i++ )
            {
                if (topLevelObjects[i] != null)
                {
                    Destroy(topLevelObjects[i]);
                }
            }
            topLevelObjects = null;
        }

        yield return null;

        //set our references to active level items to null
        NullifyReferences();

        UIDrawCall.ReleaseInactive();

        yield return null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        yield return null;

        PrecheckDevice pd = Instance.GetComponent<PrecheckDevice>();
        if (pd != null)
        {
            Destroy(pd);
            pd = null;
        }

        // FindObjectOfType returns null when the scene has no LevelLoader, and the Load call then
        // fails.
        LevelLoader ll = FindObjectOfType<LevelLoader>();
        ll.Load(id);
        ll = null;

        // The singleton is cleared before its object is destroyed, so Instance no longer points at
        // it.
        instance = null;
        DestroyImmediate(this.gameObject);
    }

    IEnumerator CheckAudioDelay()
    {
        //wait until after update so the level can "register" master audio
        yield return new WaitForEndOfFrame();
        CheckAudioSettings();
    }

    /// <summary>
    /// Clears the instance, waits for the end of the frame and loads the scene directly through
    /// Application.LoadLevel, without the teardown steps of LoadDelayOne.
    /// </summary>
    IEnumerator LoadDelay(int id)
    {
        instance = null;
        yield return new WaitForEndOfFrame();
        Application.LoadLevel(id);
    }

    /// <summary>
    /// Adds bonuses into the pizzaBoost fields without clearing them first, so every caller zeroes
    /// them beforehand. The active combo's bonus, taken from the first combo whose comboId matches,
    /// is applied once; then every regular and premium topping is checked against the current
    /// pizza.
    /// </summary>
    private void UpdateBonuses()
    {
        if (activeComboBonus != 0)
        {
            foreach (PizzaToppingCombos.Combos combo in pizzaToppingCombos.combos)
            {
                if (activeComboBonus == combo.comboId)
                {
                    ApplyBonusType(combo.bonusType, combo.bonusAmount);
                    break;
                }
            }
        }

        foreach (PizzaToppingAttributes.Topping t in pizzaToppingAttributes.toppings)
        {
            CheckBonuses(t);
        }

        foreach (PizzaToppingAttributes.Topping t in pizzaToppingAttributesPremium.toppings)
        {
            CheckBonuses(t);
        }
    }

    /// <summary>
    /// A topping's bonus is applied once for each meat, veggie or questionable slot it fills, so
    /// the same meat in two slots counts twice. A match on sauce, cheese, crust or extra counts
    /// once in total.
    /// </summary>
    private void CheckBonuses(PizzaToppingAttributes.Topping t)
    {
        if (t.toppingID == activeSauce || t.toppingID == activeCheese || t.toppingID == activeCrust || t.toppingID == activeExtra)
        {
            ApplyBonusType(t.bonusID, t.bonusAmount);
        }

        foreach (int i in activeMeats)
        {
            if (t.toppingID == i)
            {
                ApplyBonusType(t.bonusID, t.bonusAmount);
            }
        }

        foreach (int i in activeVeggies)
        {
            if (t.toppingID == i)
            {
                ApplyBonusType(t.bonusID, t.bonusAmount);
            }
        }

        foreach (int i in activeQuestionables)
        {
            if (t.toppingID == i)
            {
                ApplyBonusType(t.bonusID, t.bonusAmount);
            }
        }
    }

    //if we have this variable, then we should load it here (because the level is loaded, it's alright to do this now)

    private void LoadSavedVariables(bool menuLevel)
    {
        //default values--------------
        shieldClearScreen = false;
        // The passive flags, attractor range and starting fuel are rebuilt from scratch on every
        // load. shieldLevel and doublerActive are only raised or switched on here.
        attractorRange = 0;

        demolitionLicense = false;

        emergencyMatterReconstitutor = false;

        barrelRollModule = false;

        multiDeliveryCharger = false;

        startingFuel = 0;

        // Each equipped passive id turns on one effect; ids that match none of these are ignored.
        foreach (int i in passiveAbilities)
        {
            if (i == 9001)
            {
                shieldClearScreen = true;
            }
            else if (i == 9002)
            {
                attractorRange = defaultAttractorRange;
            }
            else if (i == 9004)
            {
                demolitionLicense = true;
            }
            else if (i == 9005)
            {
                emergencyMatterReconstitutor = true;
            }
            else if (i == 9017)
            {
                barrelRollModule = true;
            }
            else if (i == 9024)
            {
                multiDeliveryCharger = true;
            }
        }

        //debug fire----
        if (instance.debugSlotOne == 9001 || instance.debugSlotTwo == 9001)
        {
            shieldClearScreen = true;
        }
        // As with the check above, each debug slot turns on the same effect as if its id were
        // equipped, on top of the saved passives.
        if (instance.debugSlotOne == 9002 || instance.debugSlotTwo == 9002)
        {
            attractorRange = defaultAttractorRange;
        }

        if (instance.debugSlotOne == 9004 || instance.debugSlotTwo == 9004)
        {
            demolitionLicense = true;
        }

        if (instance.debugSlotOne == 9005 || instance.debugSlotTwo == 9005)
        {
            emergencyMatterReconstitutor = true;
        }

        if (instance.debugSlotOne == 9017 || instance.debugSlotTwo == 9017)
        {
            barrelRollModule = true;
        }

        if (instance.debugSlotOne == 9024 || instance.debugSlotTwo == 9024)
        {
            multiDeliveryCharger = true;
        }


        // Every branch requires shieldLevel to be below its tier, so the highest tier present wins
        // whatever the order; for example, {9012, 9010} leaves 3. Fuel works the same way: 9016
        // gives secondFuelUpgrade even when 9015 comes after it.
        foreach (int i in abilityUnlock)
        {
            if (shieldLevel < 1 && i == 9010)
            {
                shieldLevel = 1;
            }
            else if (shieldLevel < 2 && i == 9011)
            {
                shieldLevel = 2;
            }
            else if (shieldLevel < 3 && i == 9012)
            {
                shieldLevel = 3;
            }
            else if (shieldLevel < 4 && i == 9013)
            {
                shieldLevel = 4;
            }
            else if (shieldLevel < 5 && i == 9014)
            {
                shieldLevel = 5;
            }

            if (startingFuel < firstFuelUpgrade && i == 9015)
            {
                startingFuel = firstFuelUpgrade;
                fuelUpgradeLevel = 1;
            }
            else if (startingFuel < secondFuelUpgrade && i == 9016)
            {
                startingFuel = secondFuelUpgrade;
                fuelUpgradeLevel = 2;
            }
        }

        // With no fuel upgrade, startingFuel is still 0 from the reset above, so the default level
        // applies.
        if (startingFuel < 1)
        {
            startingFuel = defaultFuelLevel;
        }

        // Four purchase codes switch the doubler on; nothing here switches it off.
        if (activePurchases == 4056 || activePurchases == 4151 || activePurchases == 4570 || activePurchases == 4120)
        {
            doublerActive = true;
        }

        //pizza--------
        pizzaBoost_deliveryCash = 0;
        // The totals are zeroed before UpdateBonuses, because it only adds.
        pizzaBoost_massiveTipStack = 0;
        pizzaBoost_damageProtection = 0;
        pizzaBoost_fuelBoost = 0;
        pizzaBoost_startingSpeed = 0;
        pizzaBoost_deliveryPower = 0;
        UpdateBonuses();

        /////

        startingFuel += startingFuel * pizzaBoost_fuelBoost;
        // The boosts are applied once all totals are known. For example, 300 fuel with a fuel
        // boost of 0.1 becomes 330, and cannon energy 50 with a delivery power of 0.2 becomes 60.
        if (Cannon != null)
        {
            Cannon.energy = Cannon.energy + Cannon.energy * pizzaBoost_deliveryPower;
        }
        if (starShip != null)
        {
            // Starting vertical speeds shrink by the boost fraction, so 10 with 0.2 becomes 8; the
            // shield time grows by the protection amount directly.
            for (int i = 0; i < starShip.startingVertSpeed.Length; i++)
            {
                starShip.startingVertSpeed[i] = starShip.startingVertSpeed[i] - starShip.startingVertSpeed[i] * pizzaBoost_startingSpeed;
            }
            starShip.shieldedTime = starShip.shieldedTime + pizzaBoost_damageProtection;
            // The static StarShip accessor returns the same starShip checked above.
            StarShip.shieldAmount = shieldLevel;
            StarShip.screenClearingShield = shieldClearScreen;
        }            
    }

    /// <summary>
    /// Repeats the shield and fuel scan from LoadSavedVariables without resetting anything first,
    /// so the values only rise. It applies neither the pizza fuel boost nor the default fuel, so a
    /// newly unlocked upgrade replaces a boosted value with the plain upgrade amount.
    /// </summary>
    public static void RefreshShieldAndFuelUnlockStatus()
    {
        foreach (int i in abilityUnlock)
        {
            if (shieldLevel < 1 && i == 9010)
            {
                shieldLevel = 1;
            }
            else if (shieldLevel < 2 && i == 9011)
            {
                shieldLevel = 2;
            }
            else if (shieldLevel < 3 && i == 9012)
            {
                shieldLevel = 3;
            }
            else if (shieldLevel < 4 && i == 9013)
            {
                shieldLevel = 4;
            }
            else if (shieldLevel < 5 && i == 9014)
            {
                shieldLevel = 5;
            }

            if (startingFuel < Instance.firstFuelUpgrade && i == 9015)
            {
                startingFuel = Instance.firstFuelUpgrade;
                fuelUpgradeLevel = 1;
            }
            else if (startingFuel < Instance.secondFuelUpgrade && i == 9016)
            {
                startingFuel = Instance.secondFuelUpgrade;
                fuelUpgradeLevel = 2;
            }
        }

    }

    public static void CheckForPizzaComboBonus()
    {
        // The pizza's combo is the first one whose toppings (its non-zero ids) are all on the pizza; 0 when none is.
        List<int> onPizza = new List<int> { activeSauce, activeCheese, activeCrust, activeExtra };
        onPizza.AddRange(activeMeats);
        onPizza.AddRange(activeVeggies);
        onPizza.AddRange(activeQuestionables);
        // Reset first, so a pizza that matches no combo ends at 0. Combos are tried in list order,
        // so an earlier match wins, and a combo made of six zeros would match any pizza.
        activeComboBonus = 0;
        foreach (PizzaToppingCombos.Combos c in pizzaToppingCombos.combos)
        {
            // For example, ids (3001, 3003, 0, 0, 0, 0) match when 3001 and 3003 both appear
            // anywhere on the pizza.
            int[] ids = { c.id1, c.id2, c.id3, c.id4, c.id5, c.id6 };
            if (System.Array.TrueForAll(ids, id => id == 0 || onPizza.Contains(id)))
            {
                activeComboBonus = c.comboId;
                break;
            }
        }
        ES2.Save(activeComboBonus, ExtensionsClass.ToFile("activeComboBonus", gravy));

        // The boosts are recomputed right away, so the PizzaBoost accessors match the new toppings
        // and combo without waiting for a level load.
        pizzaBoost_fuelBoost = 0;
        pizzaBoost_deliveryPower = 0;
        pizzaBoost_startingSpeed = 0;
        pizzaBoost_damageProtection = 0;
        pizzaBoost_deliveryCash = 0;
        pizzaBoost_massiveTipStack = 0;
        Instance.UpdateBonuses();
    }

    /// <summary>
    /// Types 502 to 506 add amount to their own total; type 507 adds one tip stack and ignores
    /// amount; any other type changes nothing.
    /// </summary>
    private void ApplyBonusType(int type, float amount)
    {
        switch (type)
        {
            case 502:
                pizzaBoost_fuelBoost += amount;
                break;

            case 503:
                pizzaBoost_deliveryPower += amount;
                break;

            case 504:
                pizzaBoost_startingSpeed += amount;
                break;

            case 505:
                pizzaBoost_damageProtection += amount;
                break;

            case 506:
                pizzaBoost_deliveryCash += amount;
                break;

            case 507:
                pizzaBoost_massiveTipStack++;
                break;
        }
    }

    // Update bump
    void Update () {

        // Timing uses realtimeSinceStartup because scaled time does not advance while timeScale is
        // 0. If the game is paused meanwhile, the micropause simply ends and timeScale is left to
        // the pause.
        if (micropaused)
        {
            if (GameState == GAMESTATES.flyingPause)
            {
                //there won't be a micropause if the game is paused
                micropaused = false;
            }
            else if (Time.realtimeSinceStartup > micropauseStart + micropauseTime)
            {
                Time.timeScale = 1f;
                micropaused = false;
            }
        }

        if (emrMicropaused)
        {
            if (GameState == GAMESTATES.flyingPause)
            {
                //there won't be a micropause if the game is paused
                emrMicropaused = false;
            }
            else if (Time.realtimeSinceStartup > emrMicropauseStart + emrMicropauseTime)
            {
                Time.timeScale = 1f;
                emrMicropaused = false;
            }
        }

        // Cached once per frame for TimeTime.
        timeTime = Time.time;

        if (starShip != null)
        {
            // Guarded by starShip but reads starShipObject; LevelLoadActions assigns the two
            // together.
            starShipPosition = starShipObject.transform.position;
            starShipHeight = starShipPosition.y;
        }

        // Caps cash at 2,100,000,000, about 47 million below int.MaxValue; the cap is applied once
        // per frame, after any gains made in that frame.
        if (userMoneyStatic > 2100000000)
        {
            userMoneyStatic = 2100000000;
        }
	}

    ////

    public static void CameraShake(float duration, float magnitude)
    {
        quickFollow.TriggerShake(duration, magnitude);
    }

    

    //////////

    public static void GainMoney(int moneyToGain, bool dontTrackMoney = false)
    {
        // The doubler doubles every gain, so 75 becomes 150. The rounded result goes to cash and,
        // unless dontTrackMoney is set, to the tracked total; cash is saved on every call.
        float multiplier = 1f;

        if (doublerActive)
        {
            multiplier = 2;
        }

        int finalGain = Mathf.RoundToInt((float)moneyToGain *multiplier);
        
        userMoneyStatic += finalGain;

        if (!dontTrackMoney)
        {
            trackedMoney += finalGain;
        }

        ES2.Save(userMoneyStatic, ExtensionsClass.ToFile("cash", gravy));
    }

    public static void LoseMoney(int moneyToLose, bool dontTrackMoney = false)
    {
        // Losses are never doubled. Cash and tracked money each clamp at 0, so 50 cash minus 80
        // leaves 0.
        userMoneyStatic -= moneyToLose;

        if (userMoneyStatic < 0)
        {
            userMoneyStatic = 0;
        }

        if (!dontTrackMoney)
        {
            trackedMoney -= moneyToLose;

            if (trackedMoney < 0)
            {
                trackedMoney = 0;
            }
        }
       
        ES2.Save(userMoneyStatic, ExtensionsClass.ToFile("cash", gravy));
    }

    //////////

    public static string PizzaName
    {
        get
        {
            return pizzaName;
        }
        set
        {
            pizzaName = value;
            ES2.Save(pizzaName, ExtensionsClass.ToFile("pizzaName", gravy));
        }
    }

    public static void ResetTrackedMoney()
    {
        trackedMoney = 0;
    }

    /// <summary>
    /// Freezes game time until Update sees micropauseTime real seconds pass. A second call during a
    /// running micropause restarts its timer, and nothing happens while paused or when
    /// allowMicropause is off.
    /// </summary>
    public static void Micropause()
    {
        if (instance.allowMicropause && GameState != GAMESTATES.flyingPause)
        {
            micropaused = true;
            micropauseStart = Time.realtimeSinceStartup;
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// Works like Micropause with its own flag and emrMicropauseTime; whichever of the two ends
    /// first sets timeScale back to 1.
    /// </summary>
    public static void EMRMicropause()
    {
        if (instance.allowMicropause && GameState != GAMESTATES.flyingPause)
        {
            emrMicropaused = true;
            emrMicropauseStart = Time.realtimeSinceStartup;
            Time.timeScale = 0f;
        }
    }

    private void RealMicropause()
    {
    }

    /// <summary>
    /// Only a tracked total strictly above the high score, outside a tutorial scene, replaces the
    /// score and saves it. It needs the TutorialManager that LevelLoadActions found.
    /// </summary>
    public static bool HighScoreCheck()
    {
        if (trackedMoney > highScore && !tutorialManagerRef.tutorialScene)
        {
            highScore = trackedMoney;
            ES2.Save(highScore, ExtensionsClass.ToFile("highScore", gravy));
            return true;
        }
        else
        {
            return false;
        }
    }

    //static get accessors

    public static Camera MainCamera
    {
        get { return mainCamera; }
    }

    public static Camera UICamera
    {
        get { return uiCamera; }
    }

    public static Vector3 UICameraPosition
    {
        get { return uiCameraPosition; }
    }

    public static Starship StarShip
    {
        get { return starShip; }
    }

    public static GameObject StarShipObject
    {
        get { return starShipObject; }
    }

    public static DeliveryCannon Cannon
    {
        get { return deliveryCannon; }
    }

    public static Vector3 StarShipPosition
    {
        get { return starShipPosition; }
    }

    public static float StarShipHeight
    {
        get { return starShipHeight; }
    }

    public static MusicManager MusicManagerRef
    {
        get { return musicManagerRef; }
    }

    public static Vector2 ScreenDimensions
    {
        get { return screenDimensions; }
    }

    public static Vector2 Scale
    {
        get { return scale; }
    }

    public static Vector2 RealBoundsOrigin
    {
        get { return realBoundsOrigin; }
    }

    public static Vector2 RealBoundsTopRight
    {
        get { return realBoundsTopRight; }
    }

    public static float RealXScale
    {
        get { return realXScale; }
    }

    public static float ExactMidPoint
    {
        get { return exactMidPoint; }
    }

    public static float UnitsOnScreen
    {
        get { return unitsOnScreen; }
    }

    public static bool TargetAspectRatio
    {
        get { return targetAspectRatio; }
    }

    private static float timeTime;

    public static float TimeTime
    {
        get { return timeTime; }
    }

    /// <summary>
    /// Unlike GainMoney and LoseMoney, this setter neither saves the value nor touches
    /// trackedMoney.
    /// </summary>
    public static int UserMoney
    {
        get { return userMoneyStatic; }
        set { userMoneyStatic = value; }
    }

    public static float DestroyYOffset
    {
        get { return destroyYOffset; }
    }

    public static int DefaultHeight
    {
        get { return defaultHeight; }
    }

    private static LevelManager levelManagerRef;

    public static LevelManager LevelManagerRef
    {
        get { return levelManagerRef; }
    }

    private static TutorialManager tutorialManagerRef;

    public static TutorialManager TutorialManagerRef
    {
        get { return tutorialManagerRef; }
    }

    public static float AttractorRange
    {
        get 
        {
            return attractorRange;
        }
    }

    public static int ActiveStarshipAbility {
        get
        {
            return activeStarshipAbility;
        }
        set {
            activeStarshipAbility = value;
            ES2.Save(activeStarshipAbility, ExtensionsClass.ToFile("abilitySlot", gravy));
        }
    }

    public static bool HasInitializedSoomla
    {
        get
        {
            return hasInitializedSoomla;
        }
    }

    public static int BillingSupported
    {
        get
        {
            return billingSupported;
        }
    }

    public static bool ErrorInStore
    {
        get
        {
            return errorInStore;
        }
    }

    public static bool NewGen
    {
        get
        {
            return newGen;
        }
    }


    public static bool UseNewGenChunks
    {
        get
        {
            return useNewGenChunks;
        }
    }

    public static float StartingFuel
    {
        get
        {
            return startingFuel;
        }
    }

    public static int ShieldLevel
    {
        get
        {
            return shieldLevel;
        }
    }

    private static Transform centerUIAnchor;

    public static Transform CenterUIAnchor
    {
        get
        {
            return centerUIAnchor;
        }
    }

    private static UISprite screenFlashElement;

    public static UISprite ScreenFlashElement
    {
        get 
        {
            return screenFlashElement;
        }
    }

    public static string Gravy
    {
        get
        {
            return gravy;
        }
    }

    public static PathologicalGames.SpawnPool EnemyPool
    {
        get { return enemyPoolRef; }
    }

    public static PathologicalGames.SpawnPool ChunkPool
    {
        get { return chunkPoolRef; }
    }

    public static PathologicalGames.SpawnPool ProjectilePoolRef
    {
        get { return projectilePoolRef; }
    }

    public static int TrackedMoney
    {
        get { return trackedMoney; }
    }

    public static QuickFollow FollowCam
    {
        get { return quickFollow; }
    }

    /// <summary>
    /// These setters change only the runtime flag; LoadSavedVariables rebuilds the flags from the
    /// passives on the next level load.
    /// </summary>
    public static bool DemolitionLicense
    {
        get
        {
            return demolitionLicense;
        }
        set
        {
            demolitionLicense = value;
        }
    }

    public static bool EmergencyMatterReconstitutor
    {
        get
        {
            return emergencyMatterReconstitutor;
        }
        set
        {
            emergencyMatterReconstitutor = value;
        }
    }

    public static bool BarrelRollModule
    {
        get
        {
            return barrelRollModule;
        }
        set
        {
            barrelRollModule = value;
        }
    }

    public static bool MultiDeliveryCharger
    {
        get
        {
            return multiDeliveryCharger;
        }
        set
        {
            multiDeliveryCharger = value;
        }
    }

    public static bool[] LevelsUnlocked
    {
        get
        {
            return levelsUnlocked;
        }
    }

    public static bool DoublerActive
    {
        get
        {
            return doublerActive;
        }
    }

    ////////////

    private static bool FirstLoaded
    {
        get
        {
            return firstLoaded;
        }
    }

    public static int SectorSkipActive
    {
        get 
        {
            return sectorSkipActive;
        }
        set
        {
            sectorSkipActive = value;
            ES2.Save(sectorSkipActive, ExtensionsClass.ToFile("sectorSkipActive", gravy));
        }
    }

    public static int IngredientCost
    {
        get
        {
            return ingredientCost;
        }
        set
        {
            ingredientCost = value;
            ES2.Save(ingredientCost, ExtensionsClass.ToFile("ingredientCost", gravy));
        }
    }

    private static float anchorDist = 0;

    public static float AnchorDist
    {
        get
        {
            return anchorDist;
        }
        set
        {
            anchorDist = value;
        }
    }

    ///IAP

    public static int ActivePurchases
    {
        get
        {
            return activePurchases;
        }
        set
        {
            activePurchases = value;
            ES2.Save(activePurchases, ExtensionsClass.ToFile("activePurchases", gravy));
        }
    }

    public static InfoBox InfoBoxRef
    {
        get 
        {
            return infoBox;
        }
        set
        {
            infoBox = value;
        }
    }

    public static int FuelUpgradeLevel
    {
        get
        {
            return fuelUpgradeLevel;
        }
    }

    public static int HighScore
    {
        get
        {
            return highScore;
        }
    }

    /// <summary>
    /// Returns the live array, so changes made through it are not saved until something such as
    /// AddToAbilityUnlocks saves the array.
    /// </summary>
    public static int[] AbilityUnlock
    {
        get 
        {
            return abilityUnlock;
        }
    }

    public static int SkinSlot
    {
        get
        {
            return skinSlot;
        }
        set
        {
            skinSlot = value;
            ES2.Save(skinSlot, ExtensionsClass.ToFile("skinSlot", gravy));
        }
    }

    public static GameOverManager GameOverManagerRef
    {
        get
        {
            return gameOverManagerRef;
        }
    }

    public static float PizzaBoost_FuelBoost
    {
        get
        {
            return pizzaBoost_fuelBoost;
        }
    }

    public static float PizzaBoost_DeliveryPower
    {
        get
        {
            return pizzaBoost_deliveryPower;
        }
    }

    public static float PizzaBoost_StartingSpeed
    {
        get
        {
            return pizzaBoost_startingSpeed;
        }
    }

    public static float PizzaBoost_DamageProtection
    {
        get
        {
            return pizzaBoost_damageProtection;
        }
    }

    public static float PizzaBoost_DeliveryCash
    {
        get
        {
            return pizzaBoost_deliveryCash;
        }
    }

    public static int PizzaBoost_MassiveTipStack
    {
        get
        {
            return pizzaBoost_massiveTipStack;
        }
    }

    public static int ActiveSauce
    {
        get
        {
            return activeSauce;
        }
    }

    public static int ActiveCheese
    {
        get
        {
            return activeCheese;
        }
    }

    public static int ActiveCrust
    {
        get
        {
            return activeCrust;
        }
    }

    public static int[] ActiveMeats
    {
        get
        {
            return activeMeats;
        }
    }

    public static int[] ActiveVeggies
    {
        get
        {
            return activeVeggies;
        }
    }

    public static int[] ActiveQuestionables
    {
        get
        {
            return activeQuestionables;
        }
    }

    public static int ActiveExtra
    {
        get
        {
            return activeExtra;
        }
    }

    public static int ActiveComboBonus
    {
        get
        {
            return activeComboBonus;
        }
    }

  
    public static float IngredientPct
    {
        get
        {
            return ingredientPct;
        }
    }

    public static bool HasCheckedScrap
    {
        get
        {
            return hasCheckedScrap;
        }
        set
        {
            hasCheckedScrap = value;
        }
    }

    public static PizzaBonuses PizzaBonusesRef
    {
        get
        {
            return pizzaBonuses;
        }
    }

    public static PizzaToppingAttributes PizzaToppings
    {
        get
        {
            return pizzaToppingAttributes;
        }
    }

    public static PizzaToppingAttributesPremium PremiumToppings
    {
        get
        {
            return pizzaToppingAttributesPremium;
        }
    }

    public static PizzaToppingCategories PizzaToppingCategoryRef
    {
        get
        {
            return pizzaToppingCategories;
        }
    }

    public static PizzaToppingCombos PizzCombos
    {
        get
        {
            return pizzaToppingCombos;
        }
    }

    public static int SectorReached
    {
        get
        {
            return sectorReached;
        }
        set
        {
            sectorReached = value;
            ES2.Save(sectorReached, ExtensionsClass.ToFile("sectorReached", gravy));
        }
    }

    public static int[] IngredientUnlock
    {
        get
        {
            return ingredientUnlock;
        }
    }

    public static int[] NewUnlockIngredients
    {
        get
        {
            return newUnlockIngredients;
        }
    }

    public static int[] LockedIngredients
    {
        get
        {
            return lockedIngredients;
        }
    }

    public static int[] PassiveAbilities
    {
        get
        {
            return passiveAbilities;
        }
    }

    public static QuickLevelStartHandler QuickStartRef
    {
        get
        {
            return quickStartRef;
        }
    }

    /// <summary>
    /// Returns -1 for a slot outside the array. With set true it adds valueToAdd to the slot rather
    /// than replacing it, saves all values and returns the new total, so 40 plus 5 returns 45; with
    /// set false it only reads.
    /// </summary>
    public static float GetSetAchievementValue(int slot, float valueToAdd = 0, bool set = false)
    {
        if (slot < 0 || slot > achievementUnlock.Length - 1)
        {
            return -1;
        }
        else
        {
            if (set)
            {
                achievementUnlock[slot] += valueToAdd;
                ES2.Save(achievementUnlock, ExtensionsClass.ToFile("achievementUnlock", gravy));
            }

            return achievementUnlock[slot];
        }
    }

    public static float[] AchievementUnlock
    {
        get
        {
            return achievementUnlock;
        }
    }

    /// <summary>
    /// slot must lie within passiveAbilities, which holds two slots by default; LoadSavedVariables
    /// reads the new id on the next level load.
    /// </summary>
    public static void SetPassive(int id, int slot)
    {
        passiveAbilities[slot] = id;
        ES2.Save(passiveAbilities, ExtensionsClass.ToFile("passiveAbilities", gravy));
    }

    /// <summary>
    /// Compares a single ingredientUnlock slot, picked by index, and pos must lie inside the array.
    /// </summary>
    public static bool IsIngredientMatch(int pos, int id)
    {
        if (ingredientUnlock[pos] == id)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    ////////////

    // shop variables

    public static string ShopName
    {
        get
        {
            return shopName;
        }

        set
        {
            ES2.Save(value, ExtensionsClass.ToFile("shopName", gravy));
            shopName = value;
        }
    }

    public static string ShopTagline
    {
        get
        {
            return shopTagline;
        }
        set
        {
            ES2.Save(value, ExtensionsClass.ToFile("shopTagline", gravy));
            shopTagline = value;
        }
    }

    //////////////////////////////////

    public static bool CoinFlip()
    {
        // Integer Random.Range excludes its upper bound, so the result is 1 or 2 and true comes up
        // half the time.
        int coinFlip = Random.Range(1, 3);

        if (coinFlip == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //////////////////

    public static void ResetIngredientsToDefault()
    {
        // All slots, and the locked list, are cleared so that the default list starts from an
        // empty array before defaults and random ingredients are added.
        for (int i = 0; i < ingredientUnlock.Length; i++)
        {
            ingredientUnlock[i] = 0;
        }
        System.Array.Clear(lockedIngredients, 0, lockedIngredients.Length);

        Instance.UnlockDefaultIngredients();
    }

    /////////////////

    private void UnlockDefaultIngredients()
    {
        // Six fixed toppings fill the first slots, so ingredientUnlock needs at least six entries.
        // AssignEmptyList then lists every other regular topping as locked, which gives
        // PurchaseTopping something to pick from.
        ingredientUnlock[0] = 3001; //Pepperoni
        ingredientUnlock[1] = 3002; //Italian Sausage
        ingredientUnlock[2] = 3003; //Tomato Sauce
        ingredientUnlock[3] = 3060; //Mozzarella
        ingredientUnlock[4] = 3063; //Bread Crust
        ingredientUnlock[5] = 3077; //Happy Meal Toy

        AssignEmptyList();

        // Each free topping is drawn at random from the locked list at no cost and kept off the
        // new-unlock list. Once nothing is left locked, PurchaseTopping returns null and adds
        // nothing.
        if (Instance.randIngredientsToGive > 0)
        {
            for (int i = 0; i < Instance.randIngredientsToGive; i++)
            {
                PurchaseTopping(0, true);
            }
        }

        // Saved again at the end, so the defaults are stored even when no random topping was
        // granted.
        ES2.Save(ingredientUnlock, ExtensionsClass.ToFile("ingredientUnlock", gravy));
    }

    /// <summary>
    /// Moves the level's top chunk point, the starship and every active pooled object down by the
    /// same 150000 units, so their positions relative to each other stay the same. The given
    /// transform then becomes the next chunk, and the camera is updated to the ship's new position.
    /// </summary>
    public static void MegaReset(Transform nextChunk)
    {
        levelManagerRef.TopChunkPoint -= 150000f;
        starShip.YHeight -= 150000f;
        StarShip.transform.position = new Vector3(StarShipPosition.x, StarShipPosition.y - 150000f, StarShipPosition.z);

        ResetPool(projectilePoolRef);
        ResetPool(enemyPoolRef);
        ResetPool(ambientPoolRef);
        ResetPool(chunkPoolRef);
        ResetPool(helperPoolRef);
        ResetPool(particlePoolRef);

        levelManagerRef.NextChunk = nextChunk;

        quickFollow.CameraUpdate();
    }

    /// <summary>
    /// GetComponentsInChildren returns the pool's own transform and all its active descendants;
    /// only direct children are moved, because deeper ones follow their parent. Inactive pooled
    /// objects are not returned and stay where they are.
    /// </summary>
    private static void ResetPool(PathologicalGames.SpawnPool p)
    {
        Transform[] objList = p.GetComponentsInChildren<Transform>();

        if (objList == null || objList.Length == 0)
        {
            return;
        }

        for (int i = 0; i < objList.Length;i++)
        {
            if (objList[i].parent == p.transform)
            {
                objList[i].localPosition = new Vector3(objList[i].position.x, objList[i].position.y - 150000f, objList[i].position.z);
            }
        }
    }

    /////////////////////////////////////////////

	public static void AddToAbilityUnlocks(int id)
    {
        // Puts the id in the first 0 slot without checking for duplicates. With every slot full
        // the id is dropped, and the array is saved either way.
        for (int i = 0; i < abilityUnlock.Length;i++)
        {
            if (abilityUnlock[i] == 0)
            {
                abilityUnlock[i] = id;
                break;
            }
        }

        ES2.Save(abilityUnlock, ExtensionsClass.ToFile("abilityUnlock", gravy));
    }

    /// <summary>
    /// Adds every regular topping absent from ingredientUnlock to the first free slot of
    /// lockedIngredients. It does not check the locked list for existing copies, so that list is
    /// expected to start empty, and premium toppings are never added.
    /// </summary>
    private static void AssignEmptyList()
    {
        foreach (PizzaToppingAttributes.Topping t in pizzaToppingAttributes.toppings)
        {
            bool alreadyPresent = false;
            foreach (int iUnlock in ingredientUnlock)
            {
                if (iUnlock == t.toppingID)
                {
                    alreadyPresent = true;
                    break;
                }
            }
            if (!alreadyPresent)
            {
                //place in first zero
                for (int i = 0; i < lockedIngredients.Length; i++)
                {
                    if (lockedIngredients[i] == 0)
                    {
                        lockedIngredients[i] = t.toppingID;
                        break; //placed
                    }
                }
            }
        }
    }
    //this can be accessed anywhere, allow it
    public static void AddToNewUnlockList(int ID)
    {
        // The id goes into the first free slot. Duplicates are allowed, and when the list is full
        // the call changes nothing and saves nothing.
        for (int i = 0; i < newUnlockIngredients.Length; i++)
        {
            if (newUnlockIngredients[i] == 0)
            {
                newUnlockIngredients[i] = ID;
                ES2.Save(newUnlockIngredients, ExtensionsClass.ToFile("newUnlockIngredients", gravy));
                return;
            }
        }
    }

    public static void RemoveFromNewUnlockList(int ID)
    {
        // Clears only the first slot that holds the id.
        for (int i = 0; i < newUnlockIngredients.Length; i++)
        {
            if (newUnlockIngredients[i] == ID)
            {
                newUnlockIngredients[i] = 0;
                ES2.Save(newUnlockIngredients, ExtensionsClass.ToFile("newUnlockIngredients", gravy));
                return;
            }
        }
    }

    /////////////////////////////////////////////

    public static void PlaySound(string id, Transform location = null, bool follow = true, float volume = 1)
    {
        // Without a location, the sound follows the starship in gameplay and the menu's
        // AudioListener elsewhere. follow chooses between tracking the transform and playing at
        // its current spot.
        if (location == null)
        {
            if (starShip != null)
            {
                location = starShip.transform;
            }
            else
            {
                location = audioListenerRef;
            }
        }
        if (follow)
        {
             MasterAudio.PlaySound3DFollowTransformAndForget(id, location, volume);
        }
        else
        {
            MasterAudio.PlaySound3DAtTransformAndForget(id, location, volume);
        }
    }

    /// <summary>
    /// Falls back only to the starship, so a scene without one must pass a location. The play
    /// result is returned so the caller can keep control of the sound.
    /// </summary>
    public static PlaySoundResult PlaySoundAndSave(string id, Transform location = null, bool follow = true, float volume = 1)
    {
        if (location == null)
        {
            location = starShip.transform;
        }
        if (follow)
        {
            return MasterAudio.PlaySound3DFollowTransform(id, location, volume);
        }
        else
        {
            return MasterAudio.PlaySound3DAtTransform(id, location, volume);
        }
    }

    //////////////////////////////////////

    public static void ChangeSectorMusic(int newSector)
    {
    }

    public static void StartMusic(int sector)
    {
    }

    /// <summary>
    /// Waits one frame, then triggers the sector's clip: sector 2 plays "Sector2", and sector 1 or
    /// lower plays "Sector1_Sub". All playlists then fade to half volume over one second.
    /// </summary>
    IEnumerator IStartMusic(int sector)
    {
        yield return null;

        if (sector == 3)
        {
            Sector3MusicCheck();
        }

        if (sector > 1)
        {
            MasterAudio.TriggerPlaylistClip("PlaylistController", "Sector" + sector.ToString());
        }
        else
        {
            MasterAudio.TriggerPlaylistClip("PlaylistController", "Sector1_Sub");
        }
        
        MasterAudio.FadeAllPlaylistsToVolume(.5f, 1f);
    }

    /// <summary>
    /// Once per level load, it sets every clip of "MusicList" to play once and turns on
    /// auto-advance for the first playlist controller, so the tracks follow one another instead of
    /// repeating.
    /// </summary>
    private static void Sector3MusicCheck()
    {
        if (sector3MusicChecked)
        {
            return;
        }

        sector3MusicChecked = true;

        MasterAudio.Playlist sub = MasterAudio.GrabPlaylist("MusicList");
        if (sub != null && sub.MusicSettings.Count > 0)
        {
            foreach (MusicSetting clip in sub.MusicSettings)
            {
                clip.isLoop = false;
            }
        }

        PlaylistController c = PlaylistController.Instances[0];
        if (c != null)
        {
            c.isAutoAdvance = true;
        }
    }

    public static void StopMusic()
    {
        MasterAudio.FadeAllPlaylistsToVolume(0f, 1f);
    }

    /////////////////////////////////////////////////////

    public static void SetActiveIngredient(int ID, IngredientSelection.TYPE type, int position = 0)
    {
        // Writes and saves one slot of the pizza. position indexes the meat, veggie or
        // questionable arrays (3, 3 and 4 slots by default) and is ignored for the other types.
        // The combo and boosts are not recomputed here; CheckForPizzaComboBonus does that.
        switch (type)
        {
            case IngredientSelection.TYPE.crust:
                activeCrust = ID;
                ES2.Save(activeCrust, ExtensionsClass.ToFile("activeCrust", gravy));
                break;

            case IngredientSelection.TYPE.cheese:
                activeCheese = ID;
                ES2.Save(activeCheese, ExtensionsClass.ToFile("activeCheese", gravy));
                break;

            case IngredientSelection.TYPE.sauce:
                activeSauce = ID;
                ES2.Save(activeSauce, ExtensionsClass.ToFile("activeSauce", gravy));
                break;

            case IngredientSelection.TYPE.meat:
                activeMeats[position] = ID;
                ES2.Save(activeMeats, ExtensionsClass.ToFile("activeMeats", gravy));
                break;

            case IngredientSelection.TYPE.veggie:
                activeVeggies[position] = ID;
                ES2.Save(activeVeggies, ExtensionsClass.ToFile("activeVeggies", gravy));
                break;

            case IngredientSelection.TYPE.questionable:
                activeQuestionables[position] = ID;
                ES2.Save(activeQuestionables, ExtensionsClass.ToFile("activeQuestionables", gravy));
                break;

            case IngredientSelection.TYPE.extra:
                activeExtra = ID;
                ES2.Save(activeExtra, ExtensionsClass.ToFile("activeExtra", gravy));
                break;
                
        }
    }

    /// <summary>
    /// Only ids from the regular topping list are accepted, and an id already unlocked is left
    /// alone. Otherwise the id leaves the locked list, takes the first free unlock slot and is
    /// saved, and unless skipNewList is set it is marked as new. With no free slot nothing is
    /// stored.
    /// </summary>
    public static void SaveNewIngredient(int ingredientID, bool skipNewList = false)
    {
        foreach (PizzaToppingAttributes.Topping t in pizzaToppingAttributes.toppings)
        {
            if (t.toppingID == ingredientID)
            {
                foreach(int i in ingredientUnlock)
                {
                    if (i == ingredientID)
                    {
                        return;
                    }
                }

                //remove ingredient from empty list
                RemoveFromEmptyList(ingredientID);

                //save it if we don't have it already
                for (int i = 0; i < ingredientUnlock.Length; i++ )
                {
                    if (ingredientUnlock[i] == 0)
                    {
                        ingredientUnlock[i] = ingredientID;
                        ES2.Save(ingredientUnlock, ExtensionsClass.ToFile("ingredientUnlock", gravy));
                        if (!skipNewList)
                        {
                            AddToNewUnlockList(ingredientID);
                        }
                        return;
                    }
                }               
            }
        }
    }

    /// <summary>
    /// True only while achievement slot 3 is above 90 and below 100 and no topping is left locked;
    /// for example, 95 with an empty locked list returns true.
    /// </summary>
    public static bool CheckToppingFinalProgress()
    {
        if (achievementUnlock[3] > 90f && achievementUnlock[3] < 100f) //100% achievement no longer counts here
        {
            foreach (int i in lockedIngredients)
            {
                if (i > 0) //reminder that locked ingredient of some kind remains
                {
                    return false;
                }
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clears only the first matching slot, leaving a 0 that counts as free.
    /// </summary>
    private static void RemoveFromEmptyList(int ingredientID)
    {
        for(int i = 0; i < lockedIngredients.Length; i++)
        {
            if (ingredientID == lockedIngredients[i])
            {
                lockedIngredients[i] = 0;
                return;
            }
        }
    }

    /// <summary>
    /// Collects the positive ids from lockedIngredients into a buffer, picks one with integer
    /// Random.Range (upper bound excluded), charges cost if it is positive and unlocks the pick.
    /// For example, locked {3005, 0, 3010} gives the buffer {3005, 3010} and an index of 0 or 1.
    /// Returns null when nothing is locked or when the picked id is not in the regular topping
    /// list.
    /// </summary>
    public static PizzaToppingAttributes.Topping PurchaseTopping(int cost, bool skipNewList = false)
    {
        int maxAvailable = 0;

        foreach(int i in lockedIngredients)
        {
            if (i > 0) //not empty
            {
                maxAvailable += 1;
            }
        }

        if (maxAvailable == 0) //no ingredients to unlock, attempt to close the store
        {
            return null;
        }

        int[] bufferIngredients = new int[maxAvailable];
        maxAvailable = 0; //re-use as array slot for filling buffer

        foreach (int i in lockedIngredients)
        {
            if (i > 0)
            {
                bufferIngredients[maxAvailable] = i;
                maxAvailable += 1;
            }
        }

        maxAvailable = Random.Range(0, bufferIngredients.Length);

        //final acquire

        for (int i = 0; i < pizzaToppingAttributes.toppings.Length; i++)
        {
            if (pizzaToppingAttributes.toppings[i].toppingID == bufferIngredients[maxAvailable])
            {
                if (cost > 0)
                {
                    // The charge goes through LoseMoney, so it also lowers the tracked money used
                    // for the high score.
                    LoseMoney(cost);
                }
                SaveNewIngredient(bufferIngredients[maxAvailable], skipNewList);
                return pizzaToppingAttributes.toppings[i];
            }
        }
        
        return null;
    }
}
