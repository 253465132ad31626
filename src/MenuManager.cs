/*
 * Holds static references to pizza-screen UI pieces that other scripts register and read through
 * static methods and properties, plus inspector fields reached through the singleton instance. The
 * counter table is allocated in Awake, so AssignIngredientCounter and RefreshIngredientCounters
 * depend on Awake having run. NullifyReferences clears every static and these instance fields so
 * the scene's objects are no longer held here.
 */
using UnityEngine;
using System.Collections;

public class MenuManager : Singleton<MenuManager>
{
    private static UIPanel pizzaScreen_NamePanel;
    public PizzaToppingViewer toppingScreenViewer;
    public PizzaToppingViewer shareScreenViewer;
    public NewPizzaBonusWriter pizzaBonusWriter;
    public TakeScreenshot takeScreenshotRef;
    private static ActiveIngredientCounter[] pizzaScreen_ActiveIngredientCounters;
    private static NewIngredientAnim newIngredient;
    private static Vector3 pizzaCreatorDefaultScrollPositionLocal;
    private static Vector3 pizzaCreatorDefaultScrollPositionGlobal;
    private static AutoScroll pizzaCreatorAutoScrollRef;
    private static IngredientSelection[] ingredientSelectionListNew;
    public static PizzaIngredientViewer pizzaIngredientViewer = null;

    public static bool hasFullyLoaded;

    public float starShipPctFromTop = 0.2f;
    public float starShipYOffset = 326.0f;
    public bool useHardOffset = true;

    void Awake()
    {
        // Seven slots, so AssignIngredientCounter accepts ids 0 to 6; any other id throws
        // IndexOutOfRangeException.
        pizzaScreen_ActiveIngredientCounters = new ActiveIngredientCounter[7];
    }

    void Start()
    {
        // Looked up once at Start, so NewIngredient returns null before then or when no
        // NewIngredientAnim exists in the scene.
        newIngredient = FindObjectOfType(typeof(NewIngredientAnim)) as NewIngredientAnim;
    }

    /// <summary>
    /// Sets hasFullyLoaded after one second of scaled game time, so a zero timeScale holds it back.
    /// </summary>
    IEnumerator FullyLoadedTimer()
    {
        yield return new WaitForSeconds(1.0f);
        hasFullyLoaded = true;
    }

    void Update()
    {
    }

    public static void NullifyReferences()
    {
        pizzaScreen_NamePanel = null;

        for (int i = 0; i < pizzaScreen_ActiveIngredientCounters.Length; i++)
        {
            pizzaScreen_ActiveIngredientCounters[i] = null;
        }
        pizzaScreen_ActiveIngredientCounters = null;

        pizzaCreatorDefaultScrollPositionLocal = Vector3.zero;
        pizzaCreatorDefaultScrollPositionGlobal = Vector3.zero;
        pizzaCreatorAutoScrollRef = null;

        if (ingredientSelectionListNew != null)
        {
            for (int i = 0; i < ingredientSelectionListNew.Length; i++)
            {
                ingredientSelectionListNew[i] = null;
            }
        }
        ingredientSelectionListNew = null;


        pizzaIngredientViewer = null;
        newIngredient = null;
        // These go through the Instance accessor, so they stay ahead of the last line, which
        // clears the singleton's instance.
        Singleton<MenuManager>.Instance.takeScreenshotRef = null;
        Singleton<MenuManager>.Instance.pizzaBonusWriter = null;
        Singleton<MenuManager>.Instance.shareScreenViewer = null;
        Singleton<MenuManager>.Instance.toppingScreenViewer = null;
        Singleton<MenuManager>.instance = null;
    }


    /// <summary>
    /// Grows the array by exactly one on every call by copying into a new array: with three stored
    /// selections, target is 3, a four-slot array is made and the new selection lands at index 3.
    /// Duplicates are not checked.
    /// </summary>
    public static void AddListSelection(IngredientSelection selection)
    {
        if (ingredientSelectionListNew != null)
        {
            int target = ingredientSelectionListNew.Length;
            IngredientSelection[] templist = ingredientSelectionListNew;
            ingredientSelectionListNew = null;
            ingredientSelectionListNew = new IngredientSelection[target + 1];
            for (int i = 0; i < templist.Length; i++)
            {
                ingredientSelectionListNew[i] = templist[i];
            }
            ingredientSelectionListNew[target] = selection;
            templist = null;
        }
        else
        {
            ingredientSelectionListNew = new IngredientSelection[1];
            ingredientSelectionListNew[0] = selection;
        }
    }

    public static void AssignIngredientCounter(ActiveIngredientCounter counter, int id)
    {
        pizzaScreen_ActiveIngredientCounters[id] = counter;
    }

    /// <summary>
    /// Calls Refresh on each slot in order, so all seven slots must have been filled through
    /// AssignIngredientCounter first.
    /// </summary>
    public static void RefreshIngredientCounters()
    {
        foreach (ActiveIngredientCounter entry in pizzaScreen_ActiveIngredientCounters)
        {
            entry.Refresh();
        }
    }

    public static void SpendMoney(int moneySpent)
    {
    }

    /// <summary>
    /// Reaches the writer through the singleton, so pizzaBonusWriter must still be set;
    /// NullifyReferences clears it.
    /// </summary>
    public static void RefreshBonusTicker()
    {
        Singleton<MenuManager>.Instance.pizzaBonusWriter.Refresh();
    }

    public static Vector3 PizzaCreatorDefaultScrollPositionLocal
    {
        get { return pizzaCreatorDefaultScrollPositionLocal; }
        set { pizzaCreatorDefaultScrollPositionLocal = value; }
    }

    public static Vector3 PizzaCreatorDefaultScrollPositionGlobal
    {
        get { return pizzaCreatorDefaultScrollPositionGlobal; }
        set { pizzaCreatorDefaultScrollPositionGlobal = value; }
    }

    public static AutoScroll PizzaCreatorAutoScrollRef
    {
        get { return pizzaCreatorAutoScrollRef; }
        set { pizzaCreatorAutoScrollRef = value; }
    }

    public static NewIngredientAnim NewIngredient
    {
        get { return newIngredient; }
    }

    public static UIPanel PizzaScreen_NamePanel
    {
        get { return pizzaScreen_NamePanel;}
        set { pizzaScreen_NamePanel = value; }
    }

    /// <summary>
    /// Read-only: entries arrive only through AddListSelection, and the array is null before the
    /// first add and after NullifyReferences.
    /// </summary>
    public static IngredientSelection[] IngredientSelectionListNew
    {
        get { return ingredientSelectionListNew; }
    }
}
