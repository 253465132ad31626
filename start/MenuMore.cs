// The menu's other screens, opened from the main menu's buttons: the upgrades (seven slots, each opening
// its deck of choices, and the ship preview), the store (three offers bought through the billing stand-in,
// its overlays and dialog), the share screen (ship cards cycled on a tap, the screenshot into the gallery),
// and the options behind the gear (sound and music kept in PlayerPrefs) with the credits. The flight's
// pause menu gets the screen-clearing shield option (it reads the ship, so it can only sit in the flight scene).
using System.Linq;
using StandIn;
using UnityEngine;

public static partial class MenuScene
{
    /// <summary>
    /// Implements the menu builder's partial step by handing the whole Parts object to MoreBuilder.
    /// </summary>
    static partial void MoreScreens(Parts m) => MoreBuilder.Build(m);

    /// <summary>The upgrades for sale, with what each needs first (an upgrade, a sector reached); the flight's
    /// game over counts the ones the cash affords.</summary>
    public static readonly (int id, string name, int cost, string description, int dependency, int sector)[] UpgradesForSale =
    {
        (9010, "Shield Mk I", 1000, "One shield takes one hit for you. Cost 1000", -1, -1),
        (9011, "Shield Mk II", 2500, "Two shields. Cost 2500", 9010, -1),
        (9012, "Shield Mk III", 5000, "Three shields. Cost 5000", 9011, -1),
        (9013, "Shield Mk IV", 10000, "Four shields. Cost 10000", 9012, -1),
        (9014, "Shield Mk V", 20000, "Five shields. Cost 20000", 9013, -1),
        (9015, "Long Range Tank", 1500, "Starts every run with 200 fuel. Cost 1500", -1, -1),
        (9016, "Deep Space Tank", 4000, "Starts every run with 300 fuel. Cost 4000", 9015, -1),
        (9001, "Screen-Clearing Shield", 3000, "A lost shield clears the screen. Cost 3000", -1, -1),
        (9002, "Fuel Attractor", 2000, "Fuel pickups home in on the ship. Cost 2000", -1, -1),
        (9004, "Demolition Licence", 2500, "Cash for every obstacle blown up. Cost 2500", -1, -1),
        (9005, "Emergency Matter Reconstitutor", 5000, "A second chance when the heat runs out. Cost 5000", -1, -1),
        (9017, "Barrel Roll Module", 2000, "A hard tilt rolls the ship out of harm's way. Cost 2000", -1, -1),
        (9024, "Multi-Delivery Charger", 4000, "Hold to throw a volley of pizzas. Cost 4000", -1, -1),
        (9003, "Pizza Blaster", 2000, "Fires at what is ahead while the fuel lasts. Cost 2000", -1, -1),
        (9018, "Phase Shifter", 3000, "The ship shrinks and slips through obstacles while the fuel lasts. Cost 3000", -1, -1),
        (9006, "Warp to Sector Two", 3000, "Runs start in sector two. Needs sector two reached. Cost 3000", -1, 1),
        (9007, "Warp to Sector Three", 6000, "Runs start in sector three. Needs sector three reached. Cost 6000", -1, 2),
    };

    /// <summary>The helpers of these screens, kept apart from the other parts' helpers of the menu builder.</summary>
    static class MoreBuilder
    {
        /// <summary>
        /// Upgrades runs first because it hands out the gold ship's choice, which Store needs for
        /// goldCar. The three openers stack at y 150, 50 and -50 in the main menu's buttons.
        /// </summary>
        public static void Build(Parts m)
        {
            GameObject buttons = m.menuButtons;
            GameObject upgrades = Upgrades(m, out UpgradeChoicePremium goldShip);
            Opener("Upgrades", "UPGRADES", upgrades, buttons, 150f);
            Opener("Store", "STORE", Store(m, goldShip), buttons, 50f);
            Opener("Share", "SHARE", Share(m), buttons, -50f);
            Options(m, buttons);
        }

        /// <summary>A main-menu button opening the screen in the buttons' place, and the screen's back button.</summary>
        static void Opener(string name, string text, GameObject screen, GameObject buttons, float y)
        {
            // The open button activates the screen's InterfaceElement and disables the buttons
            // object. The back button does the reverse, so exactly one of the pair is shown after
            // each tap.
            Button open = Make.Button<Button>(name + "Button", buttons.transform, 0f, y);
            Make.Label(name + "Label", open.transform, text);
            open.elementToActivate = screen.GetComponent<InterfaceElement>();
            open.objectToDisable = buttons;
            Button back = Make.Button<Button>(name + "Back", screen.transform, -250f, 440f);
            Make.Label(name + "BackLabel", back.transform, "BACK");
            back.elementToActivate = buttons.GetComponent<InterfaceElement>();
            back.objectToDisable = screen;
            // Each screen starts inactive until its opener is tapped.
            screen.SetActive(false);
        }

        /// <summary>
        /// Returns the same object it deactivated, so a freshly made object can be hidden inline
        /// inside an assignment.
        /// </summary>
        static GameObject Hidden(GameObject g)
        {
            g.SetActive(false);
            return g;
        }

        /// <summary>
        /// The sprite name defaults to the empty string. Only the skin items pass one.
        /// </summary>
        static UpgradeUpper.CategoryChoices Item(int id, string name, int cost, string description, string sprite = "") =>
            new UpgradeUpper.CategoryChoices { id = id, name = name, cost = cost, description = description, newSpriteName = sprite };

        /// <summary>The deck's choices of the upgrades for sale, by id.</summary>
        static UpgradeUpper.CategoryChoices[] Items(int first, int count) =>
            UpgradesForSale.SkipWhile(u => u.id != first).Take(count).Select(u => Item(u.id, u.name, u.cost, u.description)).ToArray();

        // ---- upgrades ----

        static GameObject Upgrades(Parts m, out UpgradeChoicePremium goldShip)
        {
            GameObject screen = Make.Object("UpgradesScreen", m.ui);
            screen.AddComponent<InterfaceElement>();
            Make.Label("UpgradesTitle", screen.transform, "UPGRADES", 0f, 440f);
            // The overall type makes the label report the player's total cash. The label reference
            // points at the UILabel on the same object.
            MoneyReporter cash = Make.Label("UpgradesCash", screen.transform, "", 250f, 440f).gameObject.AddComponent<MoneyReporter>();
            cash.type = MoneyReporter.TYPE.overall;
            cash.label = cash.GetComponent<UILabel>();

            UpgradeHandler handler = Make.Object("UpgradeHandler", screen.transform).AddComponent<UpgradeHandler>();
            handler.starshipSprite = Make.Sprite("ShipPreview", handler.transform, "Ship_Default", 0f, 300f);
            // One skin slot is built per entry in FlightScene.Skins, copying its id and sprite
            // prefix.
            handler.skinSlot = System.Array.ConvertAll(FlightScene.Skins, s => new UpgradeHandler.SkinSlot { id = s.id, spritePrefix = s.prefix });

            // Before a first slot is chosen the screen shows a prompt; the first slot tapped fades it out.
            GameObject intro = Make.Label("UpgradesIntro", screen.transform, "CHOOSE A SLOT TO FIT", 0f, -150f).gameObject;
            // Fades from 1 to 0 over 0.5 seconds. Make.Tween leaves it disabled, so it waits until
            // a slot plays it.
            UITweener introFade = Make.Fade(intro, 1f, 0f, 0.5f);
            // A hidden click-block sprite. Every slot gets its UIWidget as the overlay it shows
            // while a deck is open.
            GameObject overlay = Hidden(Make.Sprite("UpgradesOverlay", screen.transform, "clickBlock").gameObject);

            Transform slots = Make.Object("Slots", screen.transform, 0f, 120f).transform;
            Transform decks = Make.Object("Decks", screen.transform).transform;
            // Every slot shares the same intro, overlay and fade. Make.Fill runs after the
            // explicit assignments, so it only gives child objects to the fields still unset.
            // upperDeck is skipped because Deck assigns it right after.
            UpgradeSlot Slot(string name, string text, UpgradeSlot.TYPE type, float x)
            {
                UpgradeSlot s = Make.Button<UpgradeSlot>(name + "Slot", slots, x, 0f);
                s.type = type;
                Make.Label(name + "SlotLabel", s.transform, text);
                s.slotInUse = Make.Sprite(name + "Fitted", s.transform);
                s.genericContainer = intro;
                s.overlayWidget = overlay.GetComponent<UIWidget>();
                s.tweensToRun = new[] { introFade };
                s.centerSprites = new[] { Make.Sprite(name + "SlotCenter", s.transform) };
                s.tweenTime = 0.5f;
                Make.Fill(s, "upperDeck");
                return s;
            }

            // Items(9010, 5) walks UpgradesForSale from id 9010 and takes the next five entries in
            // array order, which are the five shield tiers. Those entries must stay contiguous and
            // in tier order.
            UpgradeUpper shields = Deck(decks, Slot("Shields", "SHIELDS", UpgradeSlot.TYPE.shields, -270f), handler, "Shields", UpgradeUpper.TYPE.shields, Items(9010, 5));
            for (int i = 0; i < 5; i++)
            {
                // Tier i has id 9010 + i and requires 9009 + i, the tier before it. For example, i
                // = 2 gives id 9012 requiring 9011. The first tier has no prerequisite (-1).
                var tier = Choice<UpgradeChoiceSequential>(shields, "Shield" + (i + 1), 9010 + i, UpgradeChoice.TYPE.shields, "MK " + (i + 1), i == 0 ? -1 : 9009 + i);
                // Owning a tier unlocks the next one: i = 0 unlocks 9011, and i = 3 unlocks 9014.
                // The fifth tier unlocks nothing and is marked lastOne.
                tier.furtherUnlocks = i < 4 ? new[] { 9011 + i } : new int[0];
                tier.lastOne = i == 4;
                // Sequential choices carry a ninth state mark, UPGRADED, on top of the eight that
                // Choice builds.
                tier.buttonUnselectedUpgraded = State(tier, "Shield" + (i + 1) + "Upgraded", "UPGRADED");
            }

            UpgradeUpper fuel = Deck(decks, Slot("Fuel", "FUEL", UpgradeSlot.TYPE.fuel, -180f), handler, "Fuel", UpgradeUpper.TYPE.fuel, Items(9015, 2));
            for (int i = 0; i < 2; i++)
            {
                // Tank 9015 has no prerequisite. Tank 9016 requires 9015 and is the last of the
                // pair.
                var tank = Choice<UpgradeChoiceSequential>(fuel, "Tank" + (i + 1), 9015 + i, UpgradeChoice.TYPE.fuel, i == 0 ? "LONG RANGE" : "DEEP SPACE", i == 0 ? -1 : 9015);
                tank.furtherUnlocks = i == 0 ? new[] { 9016 } : new int[0];
                tank.lastOne = i == 1;
                tank.buttonUnselectedUpgraded = State(tank, "Tank" + (i + 1) + "Upgraded", "UPGRADED");
            }

            // Taken in array order from 9001, these are 9001, 9002, 9004, 9005, 9017 and 9024.
            // Their order must match passiveNames below, since both are indexed by i.
            var passives = Items(9001, 6);
            string[] passiveNames = { "ClearShield", "Attractor", "Demolition", "Reconstitutor", "BarrelRoll", "Charger" };
            foreach (var (name, text, slotType, type, kind, x) in new[]
            {
                ("PassiveA", "PASSIVE A", UpgradeSlot.TYPE.passiveA, UpgradeUpper.TYPE.passiveA, UpgradeChoice.ACTIVETYPE.A, -90f),
                ("PassiveB", "PASSIVE B", UpgradeSlot.TYPE.passiveB, UpgradeUpper.TYPE.passiveB, UpgradeChoice.ACTIVETYPE.B, 0f),
            })
            {
                // Both passive decks get the same item array and the same six choices. Only the
                // choices' ACTIVETYPE (A or B) tells them apart.
                UpgradeUpper deck = Deck(decks, Slot(name, text, slotType, x), handler, name, type, passives);
                for (int i = 0; i < passives.Length; i++)
                {
                    // Tile names join the short name and the kind, for example ClearShieldA and
                    // ClearShieldB, so the two decks never share an object name.
                    UpgradeChoice c = Choice<UpgradeChoice>(deck, passiveNames[i] + kind, passives[i].id, UpgradeChoice.TYPE.passive, passives[i].name.ToUpper());
                    c.activeType = kind;
                    // A label offset to the tile's upper right, kept blank here and left for the
                    // choice to fill at run time.
                    c.otherSlotLabel = Make.Label(passiveNames[i] + kind + "OtherSlot", c.transform, "", 40f, 40f);
                }
                // The second default keeps the two slots from offering the same passive first.
                deck.backupDefault = deck.upgradeOptions[1];
            }

            // Items(9003, 2) yields 9003 and the entry after it, 9018, which matches the two
            // choices that follow in the same order.
            UpgradeUpper active = Deck(decks, Slot("Active", "ACTIVE", UpgradeSlot.TYPE.active, 90f), handler, "Active", UpgradeUpper.TYPE.active, Items(9003, 2));
            Choice<UpgradeChoice>(active, "Blaster", 9003, UpgradeChoice.TYPE.active, "PIZZA BLASTER");
            Choice<UpgradeChoice>(active, "PhaseShifter", 9018, UpgradeChoice.TYPE.active, "PHASE SHIFTER");

            // The warp deck has three items: a free No Warp with id 0, then 9006 and 9007. The
            // choices below are added in that same order.
            UpgradeUpper warp = Deck(decks, Slot("Warp", "WARP", UpgradeSlot.TYPE.warp, 180f), handler, "Warp", UpgradeUpper.TYPE.warp,
                Items(9006, 2).Prepend(Item(0, "No Warp", 0, "Every run starts from the ground.")).ToArray());
            // The no-warp tile uses its own choice type and id 0, the same id as the prepended
            // item.
            Choice<UpgradeChoiceNoWarp>(warp, "NoWarp", 0, UpgradeChoice.TYPE.warp, "NO WARP");
            string[] sectors = { "SECTOR TWO", "SECTOR THREE" };
            for (int i = 0; i < 2; i++)
                Choice<UpgradeChoice>(warp, "Warp" + (i + 1), 9006 + i, UpgradeChoice.TYPE.warp, sectors[i]);

            // Skin items carry the base sprite names Ship_Default and Ship_Gold that the deck
            // shows for each choice.
            UpgradeUpper skin = Deck(decks, Slot("Skin", "SKIN", UpgradeSlot.TYPE.skin, 270f), handler, "Skin", UpgradeUpper.TYPE.skin,
                Item(9023, "Standard Courier", 0, "The ship the company gave you.", "Ship_Default"),
                Item(9026, "The Golden Courier", 0, "Solid gold chassis. From the store.", "Ship_Gold"));
            Choice<UpgradeChoice>(skin, "StandardShip", 9023, UpgradeChoice.TYPE.skin, "STANDARD");
            // Returned through the out parameter so that Store can point goldCar at this tile.
            goldShip = Choice<UpgradeChoicePremium>(skin, "GoldShip", 9026, UpgradeChoice.TYPE.skin, "GOLDEN");
            goldShip.compatibleCodes = new[] { 4022, 4570, 4780, 4120 };
            return screen;
        }

        /// <summary>A slot's deck: the detail panel (UpgradeUpper) and its row of choices, in a container of its own under Decks.</summary>
        static UpgradeUpper Deck(Transform decks, UpgradeSlot slot, UpgradeHandler handler, string name, UpgradeUpper.TYPE type, params UpgradeUpper.CategoryChoices[] items)
        {
            // Each slot's deck lives in its own container under Decks. The container is what gets
            // hidden, which takes the panel and the row of choices with it.
            GameObject container = Make.Object(name + "Deck", decks);
            UpgradeUpper u = Make.Child<UpgradeUpper>(name + "Panel", container.transform, 0f, -200f);
            u.type = type;
            u.categoryChoices = items;
            u.handlerRef = handler;
            u.upgradeSlot = slot;
            // Links the slot and the deck both ways. This is why Slot left upperDeck out of
            // Make.Fill.
            slot.upperDeck = u;
            u.nameLabel = Make.Label(name + "Name", u.transform, "", 0f, 60f);
            u.descriptionLabel = Make.Label(name + "Info", u.transform, "", 0f, 20f);
            u.sprite = Make.Sprite(name + "Picture", u.transform, "", -200f, 40f);
            u.lockSprite = Make.Sprite(name + "LockPicture", u.transform, "", -200f, 40f);
            // The buy button starts hidden. A tap calls the panel's Click method, looked up by
            // name through an NGUI EventDelegate.
            u.button = Hidden(Make.Sprite(name + "Buy", u.transform, "buyButton", 0f, -60f).gameObject);
            Make.OnClick(u.button, u, "Click");
            u.equipLabel = Make.Label(name + "BuyLabel", u.button.transform, "PURCHASE");
            // The grey too-dear button and the EQUIPPED marker sit at the same spot, (0, -60), as
            // the buy button.
            u.cannotAffordButton = Hidden(Make.Sprite(name + "TooDear", u.transform, "buyButtonGrey", 0f, -60f).gameObject);
            Make.Label(name + "TooDearLabel", u.cannotAffordButton.transform, "NOT ENOUGH CASH");
            u.equippedMarker = Hidden(Make.Label(name + "Equipped", u.transform, "EQUIPPED", 0f, -60f).gameObject);
            u.sheenEffect = Hidden(Make.Object(name + "Sheen", u.transform));
            u.iconAvailable = Hidden(Make.Sprite(name + "ForSaleIcon", u.transform, "iconAvailable", -200f, 80f).gameObject);
            u.iconUnlockEquipped = Hidden(Make.Sprite(name + "OwnedIcon", u.transform, "iconOwned", -200f, 80f).gameObject);
            // The choice tiles are parented here, and UICenterOnChild centres the row on one of
            // them.
            u.centerOnChildRef = Make.Child<UICenterOnChild>(name + "Choices", container.transform, 0f, -60f);
            // Starts empty and grows by one each time Choice is called for this deck.
            u.upgradeOptions = new UpgradeChoice[0];
            container.SetActive(false);
            return u;
        }

        /// <summary>A choice tile in a deck's row: its title, its icon and its eight state marks (one shown at a time).</summary>
        static T Choice<T>(UpgradeUpper deck, string name, int id, UpgradeChoice.TYPE type, string title, int preReq = -1) where T : UpgradeChoice
        {
            // The x position comes from the count of tiles already in the deck: index × 120 − 240.
            // The first tile is at -240, the third at 0, the fifth at 240, and a sixth would be at
            // 360.
            T c = Make.Button<T>(name, deck.centerOnChildRef.transform, deck.upgradeOptions.Length * 120f - 240f, 0f);
            c.upgradeID = id;
            c.type = type;
            c.preReqUnlock = preReq;
            c.upgradeUpper = deck;
            Make.Label(name + "Title", c.transform, title, 0f, 30f);
            // The icon sprite name is "Icon_" plus the id, for example Icon_9010.
            c.unlockedIcon = Make.Sprite(name + "Icon", c.transform, "Icon_" + id).gameObject;
            // All eight marks are built hidden. The choice itself decides which one to show.
            c.buttonUnselectedLocked = State(c, name + "Locked", "LOCKED");
            c.buttonUnselectedAvailable = State(c, name + "Available", "FOR SALE");
            c.buttonUnselectedUnlocked = State(c, name + "Owned", "OWNED");
            c.buttonUnselectedEquipped = State(c, name + "Fitted", "EQUIPPED");
            c.buttonSelectedLocked = State(c, name + "LockedPick", "> LOCKED");
            c.buttonSelectedAvailable = State(c, name + "AvailablePick", "> FOR SALE");
            c.buttonSelectedUnlocked = State(c, name + "OwnedPick", "> OWNED");
            c.buttonSelectedEquipped = State(c, name + "FittedPick", "> EQUIPPED");
            // Appending builds a new array each time. The position above is taken before this
            // line, so it uses the count without this tile.
            deck.upgradeOptions = deck.upgradeOptions.Append(c).ToArray();
            // The first choice added to a deck becomes its default. Later choices leave the
            // default alone.
            if (deck.defaultOption == null) deck.defaultOption = c;
            return c;
        }

        /// <summary>
        /// Every state mark is a hidden label 30 below the tile's centre, so the marks overlap and
        /// are meant to be shown one at a time.
        /// </summary>
        static GameObject State(Component c, string name, string text) => Hidden(Make.Label(name, c.transform, text, 0f, -30f).gameObject);

        // ---- store ----

        static GameObject Store(Parts m, UpgradeChoicePremium goldShip)
        {
            GameObject screen = Make.Object("StoreScreen", m.ui);
            screen.AddComponent<InterfaceElement>();
            Make.Label("StoreTitle", screen.transform, "STORE", 0f, 440f);
            IAPHandler store = screen.AddComponent<IAPHandler>();
            // The retrier works through the same handler that the offers and buttons use.
            screen.AddComponent<IAPRetrier>().iapHandlerRef = store;
            // The offers stack at y 250, 0 and -250. Their numbers 1, 2 and 3 become each buy
            // button's iapNum.
            store.coinDoublerElement = Offer(store, "Doubler", "SUPER TIP DOUBLER", 1, 250f);
            store.ingredientPackElement = Offer(store, "Ingredients", "SECRET INGREDIENTS PACK", 2, 0f);
            store.goldSkinElement = Offer(store, "GoldShip", "THE GOLDEN COURIER", 3, -250f);
            // Cycles ten sprite names, Icon_3081 through Icon_3090, built from the prefix and ids
            // 3081 to 3090. It pauses 1 second on each and ramps over 0.5 seconds.
            TipDoublerIcons icons = Make.Sprite("IngredientsIcon", store.ingredientPackElement.transform, "Icon_3081", -220f, 0f).gameObject.AddComponent<TipDoublerIcons>();
            icons.premiumIDs = Enumerable.Range(3081, 10).ToArray();
            icons.prefix = "Icon_";
            icons.pauseTime = 1f;
            icons.rampTime = 0.5f;

            // The restore button knows the handler directly and also calls its Restore method on a
            // tap.
            IAPRestoreButton restore = Make.Button<IAPRestoreButton>("RestoreButton", screen.transform, -150f, -400f);
            restore.iapHandlerRef = store;
            Make.Label("RestoreLabel", restore.transform, "RESTORE PURCHASES");
            Make.OnClick(restore.gameObject, store, "Restore");
            store.restorePurchaseButton = restore.GetComponent<UIWidget>();
            // A plain sprite, not a scripted button. Its only behaviour is the tap calling
            // RevokeAllAndReset on the handler.
            GameObject revoke = Make.Sprite("RevokeButton", screen.transform, "RevokeButton", 150f, -400f).gameObject;
            Make.Label("RevokeLabel", revoke.transform, "RESET PURCHASES");
            Make.OnClick(revoke, store, "RevokeAllAndReset");

            // Both overlays start hidden until the handler shows them while a purchase or restore
            // is pending.
            store.inProgressOverlay = Hidden(Make.Label("PurchaseOverlay", screen.transform, "CONTACTING THE STORE").gameObject);
            store.restoringOverlay = Hidden(Make.Label("RestoreOverlay", screen.transform, "RESTORING PURCHASES").gameObject);
            // The title and text are left blank for the handler to fill. The dialog is hidden only
            // after its children and OK button exist under it.
            store.dialogBox = Make.Sprite("StoreDialog", screen.transform, "dialog", 0f, 100f);
            store.dialogTitle = Make.Label("DialogTitle", store.dialogBox.transform, "", 0f, 60f);
            store.dialogDescription = Make.Label("DialogText", store.dialogBox.transform, "");
            QuickConfirmButton ok = Make.Button<QuickConfirmButton>("DialogOK", store.dialogBox.transform, 0f, -80f);
            // OK is given the dialog box widget, which is the widget it acts on when tapped.
            ok.widget = store.dialogBox;
            Make.Label("DialogOKLabel", ok.transform, "OK");
            Hidden(store.dialogBox.gameObject);
            store.purchaseFailTitle = "PURCHASE NOT COMPLETED";
            store.purchaseFailDescription = "THE STORE CANCELLED THE PURCHASE. NOTHING WAS CHARGED.";
            store.restoreSuccessTitle = "PURCHASES RESTORED";
            store.restoreSuccessDescription = "ANYTHING THIS ACCOUNT BOUGHT HAS BEEN RESTORED.";
            store.restoreFailTitle = "RESTORE FAILED";
            store.restoreFaileDescription = "THE STORE COULD NOT BE REACHED. TRY AGAIN LATER.";

            // The premium tiles of the pizza builder and the gold ship's choice refresh when their item is bought.
            store.premiumToppings = Host.SceneRoots().SelectMany(r => r.GetComponentsInChildren<IngredientSelection>(true)).Where(i => i.isPremium).ToArray();
            store.goldCar = goldShip;
            return screen;
        }

        /// <summary>One store offer: its title and text, and its three states (for sale with the buy button, bought, unavailable).</summary>
        static IAPElement Offer(IAPHandler store, string name, string title, int number, float y)
        {
            IAPElement offer = Make.Child<IAPElement>(name + "Offer", store.transform, 0f, y);
            offer.iapHandlerRef = store;
            offer.titles = new[] { Make.Label(name + "Title", offer.transform, title, 0f, 60f) };
            offer.descriptions = new[] { Make.Label(name + "Info", offer.transform, "", 0f, 20f) };
            offer.availableToPurchaseElement = Make.Child<UIWidget>(name + "ForSale", offer.transform, 0f, -40f);
            IAPButton buy = Make.Button<IAPButton>("Buy" + name, offer.availableToPurchaseElement.transform);
            buy.iapElement = offer;
            buy.iapNum = number;
            offer.price = Make.Label(name + "Price", buy.transform, "");
            offer.alreadyPuchasedElement = Make.Label(name + "Bought", offer.transform, "PURCHASED", 0f, -40f);
            offer.cannotPurchaseElement = Make.Label(name + "Unavailable", offer.transform, "NOT AVAILABLE", 0f, -40f);
            return offer;
        }

        // ---- share ----

        static GameObject Share(Parts m)
        {
            GameObject screen = Make.Object("ShareScreen", m.ui);
            screen.AddComponent<InterfaceElement>();
            Make.Label("ShareTitle", screen.transform, "SHARE YOUR PIZZERIA", 0f, 440f);
            // The background is built with its sprite disabled, and the ShareManager is given a
            // reference to it.
            UISprite shareOnlyBG = Make.Sprite("ShareOnlyBG", screen.transform, "shareBG");
            shareOnlyBG.enabled = false;

            // Tapping the card shows another design; the one last seen is the one shared.
            ShareManager cards = Make.Button<ShareManager>("ShareCard", screen.transform, 0f, 100f);
            cards.shareOnlyBG = shareOnlyBG;
            // The screen's UIPanel is stored on the ShareManager. Ad reads it from there for each
            // card's pizza viewer, so this must be set before Ad is called.
            cards.panelRef = screen.AddComponent<UIPanel>();
            // Takes the first pizza referencer found under any root. LINQ's First throws if the
            // scene holds none.
            PizzaReferencer pizza = Host.SceneRoots().SelectMany(r => r.GetComponentsInChildren<PizzaReferencer>(true)).First();
            // The bullet card gets four topping lines and the slash card two. Ad leaves both cards
            // inactive.
            PizzaAd bullet = Ad(cards.transform, "Bullet", PizzaAd.TYPE.bullet, 4, pizza);
            PizzaAd slash = Ad(cards.transform, "Slash", PizzaAd.TYPE.slashType, 2, pizza);
            PizzaAdHandler menuCard = Make.Object("CardMenu", cards.transform).AddComponent<PizzaAdHandler>();
            menuCard.pizzeriaName = Make.Label("MenuShop", menuCard.transform, "", 0f, 200f);
            menuCard.pizzeriaTagline = Make.Label("MenuTagline", menuCard.transform, "", 0f, 160f);
            menuCard.pizzaName = Make.Label("MenuPizza", menuCard.transform, "", 0f, 60f);
            menuCard.pizzaIngredients = Make.Label("MenuToppings", menuCard.transform, "", 0f, 0f);
            // The text is fixed at 460 wide, and ResizeHeight lets a long topping list grow
            // downward instead of being cut.
            menuCard.pizzaIngredients.width = 460;
            menuCard.pizzaIngredients.overflowMethod = UILabel.Overflow.ResizeHeight;
            // The cards cycle in this order: bullet, slash, then the menu card. All three start
            // hidden.
            cards.ads = new[] { bullet.gameObject, slash.gameObject, Hidden(menuCard.gameObject) };
            // Every name editor found gets both new cards added to its list. A null list is
            // treated as empty.
            foreach (EditPizzeriaNameNew namer in Host.SceneRoots().SelectMany(r => r.GetComponentsInChildren<EditPizzeriaNameNew>(true)))
                namer.ads = (namer.ads ?? new PizzaAd[0]).Concat(new[] { bullet, slash }).ToArray();

            // The screenshot component is added to the parent of the centre anchor, and the menu
            // keeps a reference to it.
            TakeScreenshot shot = m.common.center.parent.gameObject.AddComponent<TakeScreenshot>();
            m.menu.takeScreenshotRef = shot;
            // Three corners at ±250 mark a 500 by 500 square on the card.
            shot.upperLeft = Make.Child<UIWidget>("CardTopLeft", cards.transform, -250f, 250f);
            shot.upperRight = Make.Child<UIWidget>("CardTopRight", cards.transform, 250f, 250f);
            shot.lowerLeft = Make.Child<UIWidget>("CardBottomLeft", cards.transform, -250f, -250f);
            // The share controls sit 300 below the screen's centre. The ad frame starts hidden
            // over the card's position.
            shot.shareView = Make.Object("ShareControls", screen.transform, 0f, -300f);
            shot.adView = Hidden(Make.Sprite("AdFrame", screen.transform, "adFrame", 0f, 100f).gameObject);
            // The two share buttons sit 120 either side of the controls' centre, each set to its
            // own type.
            TestScreenshotButton facebook = Make.Button<TestScreenshotButton>("ShareFacebook", shot.shareView.transform, -120f, 0f);
            facebook.type = TestScreenshotButton.TYPE.facebook;
            Make.Label("FacebookLabel", facebook.transform, "FACEBOOK");
            TestScreenshotButton twitter = Make.Button<TestScreenshotButton>("ShareTwitter", shot.shareView.transform, 120f, 0f);
            twitter.type = TestScreenshotButton.TYPE.twitter;
            Make.Label("TwitterLabel", twitter.transform, "TWITTER");
            return screen;
        }

        /// <summary>
        /// A ship card laid out by PizzaAd, with its own picture of the pizza: a share-view PizzaToppingViewer that
        /// copies the builder's pizza and lists the toppings on this card whenever the card is shown.
        /// </summary>
        static PizzaAd Ad(Transform cards, string name, PizzaAd.TYPE type, int lines, PizzaReferencer pizza)
        {
            PizzaAd ad = Make.Object("Card" + name, cards).AddComponent<PizzaAd>();
            ad.type = type;
            // Only one pizzeria-name label is given, wrapped in an array.
            ad.pizzeria = new[] { Make.Label(name + "Shop", ad.transform, "", 0f, 200f) };
            ad.tagline = Make.Label(name + "Tagline", ad.transform, "GENERIC TAGLINE", 0f, 160f);
            ad.calloutObject = Make.Object(name + "Callout", ad.transform, 0f, 100f);
            ad.calloutLabel = Make.Label(name + "CalloutName", ad.calloutObject.transform, "");
            ad.calloutSprite = Make.Sprite(name + "CalloutIcon", ad.calloutObject.transform, "", -150f, 0f);
            // Line i sits at 40 − 40i. With four lines that gives y = 40, 0, -40 and -80, each 400
            // by 20.
            ad.toppingNameLabels = new UILabel[lines];
            for (int i = 0; i < lines; i++)
            {
                ad.toppingNameLabels[i] = Make.Label(name + "Topping" + i, ad.transform, "", 0f, 40f - 40f * i);
                ad.toppingNameLabels[i].width = 400;
                ad.toppingNameLabels[i].height = 20;
            }

            // Each card has its own viewer at (150, -100), listing the toppings only on its own
            // card.
            PizzaToppingViewer view = Make.Object(name + "Pizza", ad.transform, 150f, -100f).AddComponent<PizzaToppingViewer>();
            view.shareView = true;
            view.listOfAds = new[] { ad };
            view.pizzaViewRef = pizza;
            // This needs the ShareManager on cards, with panelRef already set, so Share must add
            // both before calling Ad.
            view.panelRef = cards.GetComponent<ShareManager>().panelRef;
            // The layer counts come from the lengths of the pizza's 2D and 3D reference arrays.
            ViewerLayers(view, name, pizza.twoDRef.Length, pizza.threeDRef.Length);
            ad.gameObject.SetActive(false);
            return ad;
        }

        // ---- options and credits ----

        static void Options(Parts m, GameObject buttons)
        {
            GameObject screen = Make.Object("OptionsScreen", m.ui);
            Make.Label("OptionsTitle", screen.transform, "OPTIONS", 0f, 300f);

            // The gear steps through the frames into the options; the back button, on the frames' backdrop, steps out.
            GameObject backdrop = Hidden(Make.Sprite("OptionsBG", m.ui, "optionsBG").gameObject);
            // Four frame sprites are built disabled, and four step objects are built hidden, all
            // under the backdrop.
            UISprite[] frames = Make.Children<UISprite>("OptionsFrame", backdrop.transform, 4);
            GameObject[] steps = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                frames[i].enabled = false;
                steps[i] = Hidden(Make.Object("OptionsStep" + i, backdrop.transform));
            }
            // Both gears share the backdrop, frames and steps. They differ only in direction and
            // in which object each turns off and on.
            OptionsTransition Gear(string name, Transform parent, float x, float y, bool forward, GameObject off, GameObject on)
            {
                OptionsTransition t = Make.Button<OptionsTransition>(name, parent, x, y);
                t.forward = forward;
                t.nut = t.GetComponent<UISprite>();
                t.objectsToDisable = new[] { off };
                t.objectsToEnable = new[] { on };
                t.transitionBG = backdrop;
                t.transitionSprites = frames;
                t.transitionOptionsWidgets = steps;
                return t;
            }
            // The forward gear sits on the UI root at (270, 440). It turns the main buttons off
            // and the options screen on.
            Make.Label("OptionsGearLabel", Gear("OptionsGear", m.ui, 270f, 440f, true, buttons, screen).transform, "OPTIONS", 0f, -40f);
            // The back gear is a child of the backdrop, so it can be seen only while the backdrop
            // is active. It reverses the forward gear.
            Make.Label("OptionsBackLabel", Gear("OptionsBack", backdrop.transform, -250f, 440f, false, screen, buttons).transform, "BACK");

            UIToggle devMode = Make.Button<UIToggle>("DevModeToggle", screen.transform, 0f, 150f);
            Make.Label("DevModeLabel", devMode.transform, "DEVELOPER MODE", 120f, 0f);
            devMode.activeSprite = Make.Sprite("DevModeCheck", devMode.transform, "check");
            // Each change of the toggle calls Switch on the DevModeToggle added to the same
            // object.
            devMode.onChange.Add(new EventDelegate(devMode.gameObject.AddComponent<DevModeToggle>(), "Switch"));
            Make.Label("GameCenterLabel", Make.Button<ToggleGameCenterButton>("GameCenterButton", screen.transform, 0f, 50f).transform, "GAME CENTER");
            // Sound and music: a checked toggle saves 1 under its key, which the game reads as muted.
            foreach (var (name, text, key, y) in new[] { ("MuteSound", "MUTE SOUND", "sfx", -150f), ("MuteMusic", "MUTE MUSIC", "music", -250f) })
            {
                UIToggle mute = Make.Button<UIToggle>(name + "Toggle", screen.transform, 0f, y);
                Make.Label(name + "Label", mute.transform, text, 120f, 0f);
                // The check mark is an "ON" label, not a sprite, placed 60 to the toggle's left.
                mute.activeSprite = Make.Label(name + "Check", mute.transform, "ON", -60f, 0f);
                // UISavedOption stores the toggle's state under "sfx" or "music".
                mute.gameObject.AddComponent<UISavedOption>().keyName = key;
            }

            Credits credits = Make.Object("CreditsPanel", screen.transform).AddComponent<Credits>();
            credits.gameObject.AddComponent<UIPanel>();
            // Opening fades the panel in from 0 to 1 and slides it up from y -960 to its place,
            // both over 0.4 seconds. Make.Tween leaves both tweens waiting.
            credits.fullAlphaTween = Make.Fade(credits.gameObject, 0f, 1f, 0.4f);
            credits.fullPositionTween = Make.Move(credits.gameObject, new Vector3(0f, -960f, 0f), Vector3.zero, 0.4f);
            Make.Label("CreditsTitle", credits.transform, "CREDITS", 0f, 300f);
            foreach (var (name, text, method, y) in new[]
            {
                ("CreditsStudio", "THE STUDIO  @STUDIOACCOUNT", "OpenElreTra", 200f),
                ("CreditsDevOne", "CODE  @DEV_ONE", "OpenQuavivo", 120f),
                ("CreditsDevTwo", "CODE  @DEV_TWO", "OpenSylelix", 40f),
                ("CreditsArtist", "ART  @ARTIST_THREE", "OpenLannoza", -40f),
                ("CreditsFacebook", "FIND US ON FACEBOOK", "OpenZenteRa", -120f),
                ("CreditsClose", "CLOSE", "Close", -240f),
            })
            {
                // Each link's sprite name is its object name. A tap calls the Credits method named
                // in the table.
                GameObject link = Make.Sprite(name, credits.transform, name, 0f, y).gameObject;
                Make.Label(name + "Label", link.transform, text);
                Make.OnClick(link, credits, method);
            }
            Button open = Make.Button<Button>("CreditsButton", screen.transform, 0f, -50f);
            Make.Label("CreditsButtonLabel", open.transform, "CREDITS");
            // The credits button only activates the panel's InterfaceElement. Nothing is disabled,
            // so the options stay behind the panel.
            open.elementToActivate = credits.gameObject.AddComponent<InterfaceElement>();
            // The credits panel and the options screen both start hidden.
            Hidden(credits.gameObject);
            screen.SetActive(false);
        }
    }
}

public static partial class FlightScene
{
    /// <summary>The pause menu's option: the screen-clearing shield on or off for this ship, saved as chosen.</summary>
    static partial void Options(Parts p)
    {
        // The toggle is parented to a child named PauseMenu found directly under p.ui, at 240
        // below its centre. If no such child exists, Find returns null and the toggle ends up at
        // the scene root.
        UIToggle toggle = Make.Button<UIToggle>("ClearingShieldToggle", p.ui.Find("PauseMenu"), 0f, -240f);
        Make.Label("ClearingShieldLabel", toggle.transform, "SCREEN-CLEARING SHIELD", 120f, 0f);
        toggle.activeSprite = Make.Sprite("ClearingShieldCheck", toggle.transform, "check");
        // Each change of the toggle calls Switch on the ScreenClearingShieldCheckbox added beside
        // it.
        toggle.onChange.Add(new EventDelegate(toggle.gameObject.AddComponent<ScreenClearingShieldCheckbox>(), "Switch"));
    }
}
