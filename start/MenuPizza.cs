// The menu's pizza screens: the pizza builder (a row of ingredient tiles per category, the counters, the
// preview, the ingredient info, the bonus ticker, the combo line, the list of unlocks, the buy button, the
// reveal of a new ingredient, the pizza's name), the main menu's way into it with its new-ingredient badge,
// pizza icon and cash, the pizzeria's sign (name and motto) and the pizza box naming panel.
using System;
using System.Linq;
using UnityEngine;

public static partial class MenuScene
{
    static readonly Color BonusFuel = new Color(1f, 0.5f, 0f), BonusSpeed = new Color(0f, 0.75f, 1f),
        BonusProt = new Color(0.2f, 0.8f, 0.2f), BonusCash = new Color(1f, 0.85f, 0f), BonusTip = new Color(0.9f, 0.3f, 0.9f);

    static partial void PizzaScreens(Parts m)
    {
        GameObject builder = PizzaBuilder(m);

        // The main menu: into the builder (with the count of new ingredients and the pizza as it was when
        // the menu opened), the pizzeria's sign, the pizza box, and the cash.
        Transform menu = m.menuButtons.transform;
        Button open = Make.Button<Button>("PizzaButton", menu, 0f, 250f);
        Make.Label("PizzaButtonLabel", open.transform, "BUILD PIZZA");
        open.elementToActivate = builder.GetComponent<InterfaceElement>();
        open.objectToDisable = m.menuButtons;
        NewIngredientCounter badge = Make.Child<NewIngredientCounter>("NewIngredientCounter", open.transform, 80f, 30f);
        badge.widget = Make.Sprite("NewBadge", badge.transform, "badge").gameObject;
        badge.number = Make.Label("NewCount", badge.widget.transform, "");
        PizzaIcon(open.transform);

        GameObject sign = Pizzeria(m);
        Button pizzeria = Make.Button<Button>("PizzeriaButton", menu, 0f, 350f);
        Make.Label("PizzeriaButtonLabel", pizzeria.transform, "NAME PIZZERIA");
        pizzeria.elementToActivate = sign.GetComponent<InterfaceElement>();
        pizzeria.disableThis = false;

        GameObject box = PizzaBox(m);
        Button boxButton = Make.Button<Button>("PizzaBoxButton", menu, 0f, 450f);
        Make.Label("PizzaBoxButtonLabel", boxButton.transform, "PIZZA BOX");
        boxButton.elementToActivate = box.GetComponent<InterfaceElement>();
        boxButton.disableThis = false;

        MoneyBG cash = Make.Sprite("MoneyBG", menu, "moneyBG", 200f, 520f).gameObject.AddComponent<MoneyBG>();
        cash.moneyLabel = Make.Label("MenuCash", cash.transform, "");
        Make.Tween<TweenColor>(cash.moneyLabel.gameObject);
        Make.Scale(cash.moneyLabel.gameObject, Vector3.one, new Vector3(1.2f, 1.2f, 1f));
        cash.gainColor = Color.green;
        cash.lossColor = Color.red;
    }

    // ---- the pizza builder ----

    /// <summary>
    /// The builder's screen. It is on for the scene's first frame, so its tiles, counters, viewers and ticker
    /// register with the MenuManager (which looks for the reveal in its Start), and hides itself after it.
    /// </summary>
    static GameObject PizzaBuilder(Parts m)
    {
        GameObject screen = Make.Object("PizzaScreen", m.ui);
        screen.AddComponent<InterfaceElement>().disableOnStart = true;
        Button back = Make.Button<Button>("PizzaBack", screen.transform, -250f, 440f);
        Make.Label("PizzaBackLabel", back.transform, "BACK");
        back.elementToActivate = m.menuButtons.GetComponent<InterfaceElement>();
        back.objectToDisable = screen;

        GameObject view = Make.Object("BuilderView", screen.transform);
        GameObject ingredients = Make.Object("Ingredients", screen.transform);
        ingredients.AddComponent<UIWidget>();

        NewPizzaBonusWriter writer = Make.Object("BonusWriter", screen.transform).AddComponent<NewPizzaBonusWriter>();
        writer.colorFuel = BonusFuel; writer.colorSpeed = BonusSpeed; writer.colorProt = BonusProt;
        writer.colorCash = BonusCash; writer.colorTip = BonusTip;
        m.menu.pizzaBonusWriter = writer;

        PizzaName(view.transform, ingredients);
        Ticker(screen.transform);
        Make.Label("ComboTagline", view.transform, "", 0f, 340f).gameObject.AddComponent<PizzaComboTagline>();
        m.menu.toppingScreenViewer = PizzaPreview(view.transform);
        IngredientInfo(view.transform, writer);

        MoneyReporter cash = Make.Label("BuilderCash", screen.transform, "", 250f, 440f).gameObject.AddComponent<MoneyReporter>();
        cash.type = MoneyReporter.TYPE.overall;
        cash.label = cash.GetComponent<UILabel>();

        // Rows in the order of the categories' type numbers in the table: crust 0, sauce 1 ... extra 6.
        string[] categories = { "Crust", "Sauce", "Cheese", "Meat", "Veggie", "Questionable", "Extra" };
        for (int i = 0; i < categories.Length; i++)
        {
            float y = 60f - 70f * i;
            var type = (IngredientSelection.TYPE)i;
            Make.Label(categories[i] + "Title", view.transform, categories[i].ToUpper(), -300f, y + 40f);
            ActiveIngredientCounter counter = Make.Label(categories[i] + "Count", view.transform, "", 300f, y + 40f).gameObject.AddComponent<ActiveIngredientCounter>();
            counter.type = (ActiveIngredientCounter.TYPE)i;
            Row(ingredients.transform, categories[i], type, y);
        }

        BuyIngredientButton buy = Make.Button<BuyIngredientButton>("BuyIngredientButton", view.transform, 0f, -440f);
        buy.label = Make.Label("BuyIngredientLabel", buy.transform, "BUY INGREDIENT $$");
        buy.cannotAffordColor = Color.gray;
        buy.ingredientSelectionContainer = ingredients;

        ListOfUnlocks unlocks = Make.Label("BuilderUnlocks", view.transform, "", 0f, -390f).gameObject.AddComponent<ListOfUnlocks>();
        unlocks.GetComponent<UILabel>().width = 600;
        unlocks.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
        RefreshUnlockList refresh = Make.Button<RefreshUnlockList>("RefreshUnlocksButton", view.transform, 250f, -440f);
        Make.Label("RefreshUnlocksLabel", refresh.transform, "REFRESH");
        refresh.listOfUnlocks = unlocks;

        Reveal(screen.transform, view, ingredients, writer);
        return screen;
    }

    /// <summary>The pizza's name: a tap opens its input, the submit commits it; the label shows the saved name.</summary>
    static void PizzaName(Transform parent, GameObject ingredients)
    {
        EditPizzaNameButton edit = Make.Button<EditPizzaNameButton>("EditPizzaNameButton", parent, 0f, 420f);
        edit.gameObject.AddComponent<BoxCollider>();
        edit.mainLabel = Make.Label("PizzaName", edit.transform, "");
        UILabel typed = Make.Label("PizzaNameInput", edit.transform, "");
        typed.enabled = false;
        edit.editInput = typed.gameObject.AddComponent<UIInput>();
        edit.editInput.label = typed;
        edit.editInput.characterLimit = edit.maxStringLength;
        edit.editInput.enabled = false;
        edit.bgSprite = Make.Sprite("PizzaNameBG", edit.transform, "inputBG");
        edit.bgSprite.enabled = false;
        edit.charsRemainingLabel = Make.Label("PizzaNameCount", edit.transform, "", 250f, 0f);
        edit.charsRemainingLabel.enabled = false;
        edit.outofCharsColor = Color.red;
        edit.scanlines = Make.Sprite("PizzaNameScanlines", edit.transform, "scanlines");
        edit.scrollWidget = ingredients.GetComponent<UIWidget>();

        PizzaNameViewer viewer = edit.mainLabel.gameObject.AddComponent<PizzaNameViewer>();
        viewer.entryInput = edit.editInput;
        edit.editInput.onSubmit.Add(new EventDelegate(edit, "Commit"));
        edit.editInput.onSubmit.Add(new EventDelegate(viewer, "ForceUpdate"));
    }

    /// <summary>The bonus ticker: a label running left over its background, followed by copies of itself.</summary>
    static void Ticker(Transform parent)
    {
        Make.Sprite("TickerBG", parent, "tickerBG", 0f, 380f).width = 640;
        UILabel text = Make.Label("BonusTicker", parent, "", -300f, 380f);
        text.pivot = UIWidget.Pivot.Left;
        AutoScroll scroll = text.gameObject.AddComponent<AutoScroll>();
        scroll.label = text;
        scroll.anchorRef = Make.Object("TickerEnd", text.transform).transform;
        scroll.bgRef = parent.Find("TickerBG").GetComponent<UISprite>();
        scroll.speed = 60f;
    }

    /// <summary>A pizza viewer's topping lists and its layers: crust, sauce, cheese, the flat and piled toppings,
    /// and the whole-pizza pictures, one for each extra and one for the sauce drawn that way (3036). Named most
    /// telling first: the callout takes the first, then extras, meats, veggies, the odd ones, cheese, sauce, crust.</summary>
    static void ViewerLayers(PizzaToppingViewer view, string prefix, int flat, int piled)
    {
        Tables.FillViewer(view);
        view.namePriorityOrder = view.megas.Concat(view.twoDToppings).Concat(view.threeDToppings).Concat(view.cheeses)
            .Concat(view.sauces).Concat(view.crusts).Select(t => t.id).ToArray();
        view.crustLayer = Make.Child<UI2DSprite>(prefix + "Crust", view.transform);
        view.sauceLayer = Make.Child<UI2DSprite>(prefix + "Sauce", view.transform);
        view.cheeseLayer = Make.Child<UI2DSprite>(prefix + "Cheese", view.transform);
        view.twoDLayers = Make.Children<UI2DSprite>(prefix + "Flat", view.transform, flat);
        view.threeDLayers = Make.Children<UI2DSprite>(prefix + "Piled", view.transform, piled);
        foreach (PizzaToppingViewer.Topping t in view.megas.Concat(view.sauces.Where(s => s.id == 3036)))
            (t.megaSprite = Make.Child<UI2DSprite>(prefix + "Whole" + t.id, view.transform)).enabled = false;
        view.allMegaLayers = view.megas.Select(t => t.megaSprite).ToArray();
    }

    /// <summary>The pizza's picture, layer on layer, with the beam that plays when it changes; the share cards copy it.</summary>
    static PizzaToppingViewer PizzaPreview(Transform parent)
    {
        PizzaToppingViewer viewer = Make.Object("PizzaPreview", parent, -150f, 220f).AddComponent<PizzaToppingViewer>();
        viewer.panelRef = viewer.gameObject.AddComponent<UIPanel>();
        ViewerLayers(viewer, "Preview", 6, 4);

        // The art the picture loads: blank sprites named as the assets were.
        void Art(PizzaToppingViewer.Topping[] kind, string prefix)
        {
            foreach (PizzaToppingViewer.Topping t in kind)
                StandIn.Host.Resource("PizzaToppings/" + prefix + t.id, new Sprite { name = prefix + t.id });
        }
        Art(viewer.crusts, "Crust_"); Art(viewer.sauces, "Sauce_"); Art(viewer.cheeses, "Cheese_");
        Art(viewer.twoDToppings, "Topping2d_"); Art(viewer.threeDToppings, "Topping3d_");

        Transform t0 = viewer.transform;
        viewer.animFrames = new PizzaToppingViewer.Anims[3];
        for (int i = 0; i < 3; i++)
        {
            UISprite beam = Make.Sprite("Beam" + i, t0, "beam" + i);
            beam.enabled = false;
            viewer.animFrames[i] = new PizzaToppingViewer.Anims { sprites = new[] { beam } };
        }

        PizzaReferencer picture = viewer.gameObject.AddComponent<PizzaReferencer>();
        picture.crustRef = viewer.crustLayer;
        picture.sauceRef = viewer.sauceLayer;
        picture.cheeseRef = viewer.cheeseLayer;
        picture.twoDRef = viewer.twoDLayers;
        picture.threeDRef = viewer.threeDLayers;
        viewer.pizzaViewRef = picture;
        return viewer;
    }

    /// <summary>The large view of the ingredient last tapped: its name, description, bonus, or the lock.</summary>
    static void IngredientInfo(Transform parent, NewPizzaBonusWriter writer)
    {
        PizzaIngredientViewer info = Make.Object("IngredientInfo", parent, 150f, 220f).AddComponent<PizzaIngredientViewer>();
        info.nameLabel = Make.Label("InfoName", info.transform, "", 0f, 80f);
        info.descriptionLabel = Make.Label("InfoDescription", info.transform, "", 0f, 20f);
        info.descriptionLabel.width = 300;
        info.descriptionLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        info.bonusLabel = Make.Label("InfoBonus", info.transform, "", 0f, -60f);
        info.bonusLabel.width = 300;
        info.ingredientIconLarge = Make.Sprite("InfoIcon", info.transform, "", -120f, 80f);
        info.lockIconLarge = Make.Sprite("InfoLock", info.transform, "lock", -120f, 80f);
        info.descriptionBG = Make.Sprite("InfoBG", info.transform, "infoBG", 0f, -60f);
        info.writerRef = writer;
    }

    /// <summary>One category's row of tiles in its own scroll view, standard toppings then premium ones.</summary>
    static void Row(Transform parent, string category, IngredientSelection.TYPE type, float y)
    {
        GameObject row = Make.Object("Row" + category, parent, 0f, y);
        UIPanel panel = row.AddComponent<UIPanel>();
        panel.clipping = UIDrawCall.Clipping.SoftClip;
        panel.baseClipRegion = new Vector4(0f, 0f, 600f, 110f);
        row.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Horizontal;
        row.AddComponent<UICenterOnChild>();
        var toppings = Tables.Toppings.Select(t => (t, premium: false)).Concat(Tables.Premium.Select(t => (t, premium: true)))
            .Where(p => Enum.Parse<IngredientSelection.TYPE>(p.t.toppingTypeName, true) == type).ToArray();
        for (int i = 0; i < toppings.Length; i++)
            Tile(row.transform, toppings[i].t, toppings[i].premium, type, -240f + 120f * i);
    }

    /// <summary>An ingredient tile with the widgets IngredientSelection switches: lock, shown (with the name), new badge, star, colours.</summary>
    static void Tile(Transform row, PizzaToppingAttributes.Topping topping, bool premium, IngredientSelection.TYPE type, float x)
    {
        int id = topping.toppingID;
        IngredientSelection tile = Make.Button<IngredientSelection>("Tile_" + id, row, x, 0f);
        tile.gameObject.AddComponent<UICenterOnClick>();
        tile.id = id;
        tile.type = type;
        tile.isPremium = premium;
        Transform t = tile.transform;
        tile.borderWidget = Make.Child<UIWidget>("Border", t);
        Make.Sprite("BorderEdge", tile.borderWidget.transform, "tileBorder").color = Color.gray;
        tile.farBGSprite = Make.Sprite("FarBG", t, "tileFarBG");
        tile.fullFGSprite = Make.Sprite("FullFG", t, "tileFG");
        tile.whiteBGSprite = Make.Sprite("WhiteBG", t, "white");
        tile.colorCycleSprite = Make.Sprite("ColorCycle", t, "white");
        tile.activeImage = Make.Sprite("Image", t, "ingredient_" + id);
        tile.starSprite = Make.Sprite("Star", t, "star", 35f, 35f);
        tile.lockWidget = Make.Sprite("Lock", t, "lock").gameObject;
        tile.activeWidget = Make.Object("Shown", t);
        Make.Label("Name_" + id, tile.activeWidget.transform, topping.toppingName, 0f, -40f);
        tile.newIngredientWidget = Make.Label("New_" + id, t, "NEW!", 0f, 35f).gameObject;
        tile.initialNormalView = Make.Object("InitialView", t);
        tile.middleNormalView = Make.Object("MiddleView", t);
        tile.middleNormalView.SetActive(false);
        tile.colorFuel = BonusFuel; tile.colorSpeed = BonusSpeed; tile.colorProt = BonusProt;
        tile.colorCash = BonusCash; tile.colorTip = BonusTip;
        foreach (float[] alphas in new[] { tile.colorNoBonusAlpha, tile.colorCashAlpha, tile.colorFuelAlpha, tile.colorProtAlpha, tile.colorSpeedAlpha, tile.colorTipAlpha })
        {
            alphas[0] = 0.6f; alphas[1] = 0.3f; alphas[2] = 0.8f;
        }
    }

    /// <summary>The reveal of a new ingredient: the crate flashes, "YOU GOT ...", the name, then the builder again.</summary>
    static void Reveal(Transform parent, GameObject normalView, GameObject scrollView, NewPizzaBonusWriter writer)
    {
        NewIngredientAnim reveal = Make.Child<NewIngredientAnim>("NewIngredientReveal", parent);
        GameObject view = Make.Object("RevealView", reveal.transform);
        reveal.normalView = normalView;
        reveal.scrollView = scrollView;
        reveal.newIngredientView = view;
        reveal.pizzaColorRef = writer;
        reveal.activeIcon = Make.Sprite("RevealIcon", view.transform, "", 0f, 100f);
        reveal.crateColor = Make.Sprite("CrateColor", view.transform, "crate", 0f, 100f);
        reveal.crateWhite = Make.Sprite("CrateWhite", view.transform, "crateWhite", 0f, 100f);
        reveal.crateAlphaTween = Make.Fade(reveal.crateWhite.gameObject, 1f, 0f, 0.3f);
        reveal.crateScaleTween = Make.Scale(reveal.crateWhite.gameObject, Vector3.one, new Vector3(2f, 2f, 1f), 0.3f);
        reveal.zigZagMovers = new[] { Make.Move(reveal.activeIcon.gameObject, new Vector3(-20f, 100f, 0f), new Vector3(20f, 100f, 0f), 0.1f) };
        reveal.zigZagMovers[0].style = UITweener.Style.PingPong;
        reveal.staticTweens = new[] { Make.Fade(Make.Sprite("RevealStatic", view.transform, "static").gameObject, 1f, 0f, 0.3f) };
        reveal.flashText = Make.Label("RevealFlash", view.transform, "NEW INGREDIENT!", 0f, 200f).gameObject;
        reveal.flashTextTweens = new[] { Make.Fade(reveal.flashText, 1f, 0f, 0.3f) };
        reveal.youGotLabel = Make.Label("YouGot", view.transform, "", 0f, 0f);
        reveal.ingredientNameLabel = Make.Label("RevealName", view.transform, "", 0f, -60f);
        reveal.ingredientPositionMove = Make.Move(reveal.ingredientNameLabel.gameObject, new Vector3(0f, -60f, 0f), new Vector3(0f, -120f, 0f), 0.2f);
        reveal.flashBGSprite = Make.Sprite("RevealFlashBG", view.transform, "white");
        reveal.flashBGAlpha = Make.Fade(reveal.flashBGSprite.gameObject, 1f, 0f, 0.5f);
        view.SetActive(false);
    }

    /// <summary>The pizza as the menu found it, drawn from "pizza_id" sprites (on the main menu's builder button).</summary>
    static void PizzaIcon(Transform parent)
    {
        PizzaImageHandler icon = Make.Object("PizzaIcon", parent, -150f, 0f).AddComponent<PizzaImageHandler>();
        Transform t = icon.transform;
        icon.crustSprite = Make.Sprite("IconCrust", t);
        icon.sauceSprite = Make.Sprite("IconSauce", t);
        icon.cheeseSprite = Make.Sprite("IconCheese", t);
        icon.meatSprites = Make.Children<UISprite>("IconMeat", t, 3);
        icon.veggieSprites = Make.Children<UISprite>("IconVeggie", t, 3);
        icon.questionableSprites = Make.Children<UISprite>("IconOdd", t, 4);
        icon.extraSprites = Make.Children<UISprite>("IconExtra", t, 1);
    }

    // ---- the pizzeria ----

    /// <summary>
    /// The pizzeria's sign: opening it puts the name into editing (the main menu steps aside); the typed name
    /// is committed on submit, the motto changes on a tap, and confirming closes the sign.
    /// </summary>
    static GameObject Pizzeria(Parts m)
    {
        GameObject panel = Make.Object("PizzeriaPanel", m.ui);
        panel.AddComponent<InterfaceElement>();
        UISprite overlay = Make.Sprite("PizzeriaOverlay", panel.transform, "black");
        overlay.alpha = 0.8f;

        EditPizzeriaNameNew sign = Make.Button<EditPizzeriaNameNew>("ShopNameEdit", panel.transform, 0f, 200f);
        sign.gameObject.AddComponent<BoxCollider>();
        Make.OnClick(sign.gameObject, sign, "ClickAction");
        sign.fullObject = panel;
        sign.overlaySprite = overlay;
        sign.scaleTween = Make.Scale(sign.gameObject, new Vector3(0.1f, 0.1f, 1f), Vector3.one, 0.3f);
        sign.editInput = Make.Child<UIInput>("ShopNameInput", sign.transform);
        sign.mainLabel = Make.Label("ShopName", sign.editInput.transform, "");
        sign.editInput.label = sign.mainLabel;
        sign.editInput.characterLimit = sign.maxStringLength;
        sign.editInput.enabled = false;
        sign.editInput.onSubmit.Add(new EventDelegate(sign, "MakeReselectable"));
        sign.mottoLabel = Make.Label("ShopMotto", panel.transform, "", 0f, 140f);
        sign.charsRemainingLabel = Make.Label("ShopNameCount", panel.transform, "", 250f, 200f);
        sign.outofCharsColor = Color.red;
        // While the name is edited the block covers the rest of the screen; the sign's own controls lie above it.
        sign.clickPrevention = Make.Block(Make.Object("PizzeriaClickBlock", panel.transform), m.ui, 10);
        sign.clickPrevention.enabled = false;
        sign.GetComponent<UIWidget>().depth = 11;
        sign.specialToDisable = new[] { m.menuButtons };
        sign.ads = new PizzaAd[0];
        sign.mottoStrings = new[] { "Hot pies at light speed", "Delivered before it cools", "Out of this world slices", "Every crust a comet" };

        UIButton motto = Make.OnClick(Make.Sprite("NewMottoButton", panel.transform, "NewMottoButton", 0f, 60f).gameObject, sign, "NewMotto");
        Make.Label("NewMottoLabel", motto.transform, "NEW MOTTO");
        UIButton confirm = Make.OnClick(Make.Sprite("ShopConfirmButton", panel.transform, "ShopConfirmButton", 0f, -40f).gameObject, sign, "FinalConfirm");
        Make.Label("ShopConfirmLabel", confirm.transform, "DONE");
        motto.GetComponent<UIWidget>().depth = confirm.GetComponent<UIWidget>().depth = 11;
        panel.SetActive(false);
        return panel;
    }

    /// <summary>
    /// The pizza box: a name field (a random default name and tagline until the shop has one) checked on submit,
    /// and the submit button that saves both and closes the box.
    /// </summary>
    static GameObject PizzaBox(Parts m)
    {
        GameObject panel = Make.Object("PizzaBoxPanel", m.ui, 0f, -150f);
        panel.AddComponent<InterfaceElement>();
        UIInput field = Make.Button<UIInput>("ShopBoxField", panel.transform, 0f, 60f);
        UILabel name = Make.Label("ShopBoxName", field.transform, "");
        field.label = name;
        // The box names the shop, as the sign does.
        field.characterLimit = m.ui.GetComponentsInChildren<EditPizzeriaNameNew>(true)[0].maxStringLength;
        PizzariaNameHandler handler = field.gameObject.AddComponent<PizzariaNameHandler>();
        handler.pizzaBoxLabel = name;
        handler.pizzaBoxTaglineLabel = Make.Label("ShopBoxTagline", panel.transform, "", 0f, 20f);
        handler.defaultShopNames = new[] { "Mama Nebula's", "The Crust Frontier", "Pie in the Sky", "Orbit Oven" };
        handler.tagLineList = new[] { "Hot pies at light speed", "Delivered before it cools", "Out of this world slices" };
        handler.helperMessages = new[]
        {
            Make.Label("ShopBoxOK", panel.transform, "LOOKS DELICIOUS!", 0f, -20f),
            Make.Label("ShopBoxTooShort", panel.transform, "AT LEAST 3 CHARACTERS", 0f, -20f),
            Make.Label("ShopBoxNoLetters", panel.transform, "USE SOME LETTERS OR NUMBERS", 0f, -20f),
            Make.Label("ShopBoxLeadingSpace", panel.transform, "NO SPACE AT THE START", 0f, -20f),
        };
        foreach (UILabel l in handler.helperMessages) l.enabled = false;
        field.onSubmit.Add(new EventDelegate(handler, "OnTextSubmit"));

        PizzaNameSubmitHandler submit = Make.Button<PizzaNameSubmitHandler>("ShopBoxSubmit", panel.transform, 0f, -80f);
        Make.Label("ShopBoxSubmitLabel", submit.transform, "PRINT THE BOXES");
        submit.pizzariaNameHandler = handler;
        handler.submitButton = Make.OnClick(submit.gameObject, submit, "OnSubmit");
        handler.submitButton_disabled = Make.Sprite("ShopBoxSubmitOff", panel.transform, "buttonOff", 0f, -80f).gameObject;
        Make.Label("ShopBoxSubmitOffLabel", handler.submitButton_disabled.transform, "FIX THE NAME FIRST");
        handler.submitButton_disabled.SetActive(false);
        panel.SetActive(false);
        return panel;
    }
}
