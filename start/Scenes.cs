// The two scenes, "Login" and "Table", built in code as Unity would load them: the objects, their
// scripts and the values the Inspector would hold, read from what the scripts use. Missing art is
// a blank placeholder texture with a name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Builders are registered by name so that Engine.LoadScene can build either scene, as
        // Host.Boot does with "Login".
        Engine.RegisterScene("Login", BuildLogin);
        Engine.RegisterScene("Table", BuildTable);
    }

    /// <summary>
    /// Fill creates objects only for these component types, and any other widget field stays null.
    /// </summary>
    static readonly Type[] widgets = { typeof(Text), typeof(RawImage), typeof(Image), typeof(Button), typeof(InputField), typeof(Slider), typeof(ScrollRect), typeof(Animation), typeof(AudioSource) };

    /// <summary>
    /// Each texture is a new 1×1 Texture2D known only by its name, which Host prints in brackets
    /// for RawImages.
    /// </summary>
    static Texture Art(string name) => new Texture2D(1, 1) { name = name };
    static Texture[] Art(params string[] names) => names.Select(Art).ToArray();
    /// <summary>
    /// Numbers count from 1, so Pictures("guest avatar", 6) gives "guest avatar 1" to "guest avatar
    /// 6".
    /// </summary>
    static Texture2D[] Pictures(string prefix, int count) => Enumerable.Range(1, count).Select(i => (Texture2D)Art(prefix + " " + i)).ToArray();

    static T Add<T>(string name, Transform parent) where T : Component => new GameObject(name, parent).AddComponent<T>();

    /// <summary>
    /// At scale zero the panel stays active but fails Host's OnScreen and Render checks, as does
    /// everything under it.
    /// </summary>
    static T Closed<T>(T panel) where T : Component { panel.transform.localScale = Vector3.zero; return panel; }

    /// <summary>
    /// Gives each empty widget field of a script an object of its own, named after the field: under
    /// the script's object, or under the object of the field that the layout names.
    /// </summary>
    static T Fill<T>(T script, params (string field, string parent)[] layout) where T : Component
    {
        // Only still-null fields declared by game scripts are filled, so values set before the
        // call are kept. String fields get string.Empty.
        var fields = script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Where(f => f.DeclaringType.Assembly != typeof(MonoBehaviour).Assembly && f.GetValue(script) == null).ToList();
        foreach (var f in fields.Where(f => f.FieldType == typeof(string))) f.SetValue(script, string.Empty);
        // Fields with no layout entry come first, because false sorts before true. A parent named
        // in the layout, such as profileObj or userTurnAnimation, therefore exists before its
        // children are made.
        foreach (var f in fields.OrderBy(f => layout.Any(l => l.field == f.Name)))
        {
            var under = layout.FirstOrDefault(l => l.field == f.Name).parent;
            // The field named as the parent is read from the script, and it may hold a GameObject
            // or a component.
            var holder = under == null ? script : script.GetType().GetField(under).GetValue(script);
            var parent = holder is GameObject go ? go.transform : ((Component)holder).transform;
            if (f.FieldType == typeof(GameObject)) f.SetValue(script, new GameObject(f.Name, parent));
            else if (f.FieldType == typeof(RectTransform)) f.SetValue(script, script.transform);
            else if (widgets.Contains(f.FieldType))
            {
                var widget = new GameObject(f.Name, parent).AddComponent(f.FieldType);
                // The placeholder is a Text child, which Host prints when the field is empty.
                if (widget is InputField input) input.placeholder = Add<Text>("placeholder", widget.transform);
                if (widget is Animation) widget.gameObject.AddComponent<RawImage>();
                f.SetValue(script, widget);
            }
        }
        return script;
    }

    static Animation Clips(Animation animation, string open, string close, Transform target = null)
    {
        target ??= animation.transform;
        // The open clip sets the target's scale to one and the close clip sets it to zero. The
        // target starts closed, and it defaults to the animation's own object.
        animation.AddClip(open, () => target.localScale = Vector3.one);
        animation.AddClip(close, () => target.localScale = Vector3.zero);
        target.localScale = Vector3.zero;
        return animation;
    }

    /// <summary>A button object whose label the script counts down on (GetComponentInChildren Text).</summary>
    static GameObject LabelledButton(string name, Transform parent)
    {
        var go = new GameObject(name, parent);
        go.AddComponent<Button>();
        // The label and the button object both start off, so neither shows until the game enables
        // them.
        Add<Text>("countdown", go.transform).enabled = false;
        go.SetActive(false);
        return go;
    }

    static void BuildLogin()
    {
        // SoundManager, UserProfile and GoogleLogin are roots outside the Canvas.
        Fill(Add<SoundManager>("SoundManager", null));
        Add<UserProfile>("UserProfile", null);
        Add<GoogleLogin>("GoogleLogin", null);
        var canvas = new GameObject("Canvas").transform;
        var game = Add<GameManager>("GameManager", canvas);
        game.loadingObj = new GameObject("loadingObj", canvas);
        game.loadingObj.SetActive(false);
        game.webView = Add<UniWebView>("UniWebView", canvas);
        game.connectTable = Add<ConnectTable>("ConnectTable", canvas);
        // Every still-empty GameManager field of a MonoBehaviour type gets its own closed object,
        // named after the type. SnapScrolling is left out because it is built later inside the
        // guest scroll view.
        foreach (var f in typeof(GameManager).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(game) == null && typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(SnapScrolling)))
            f.SetValue(game, Closed((Component)new GameObject(f.FieldType.Name, canvas).AddComponent(f.FieldType)));
        // Only the loading panel starts open.
        game.loading_Panel.transform.localScale = Vector3.one;

        Fill(game.loading_Panel).circleTexture = Art("loading 1", "loading 2", "loading 3", "loading 4");
        Fill(game.login_Panel);
        var guest = game.guest_Login_Panel;
        guest.paytmAnimation = Clips(Add<Animation>("paytmAnimation", guest.transform), "PaytmOpen", "PaytmClose");
        guest.registerAnimation = Clips(Add<Animation>("registerAnimation", guest.transform), "RegisterOpen", "RegisterClose");
        // Set before Fill, which skips fields that aren't null, so this labelled button stays in
        // place.
        guest.resendOTP = LabelledButton("resendOTP", guest.paytmAnimation.transform);
        // Every listed field is placed under one of the two Animation objects, so each stays
        // hidden while its animation is closed.
        Fill(guest, ("paytmInputNumber", "paytmAnimation"), ("errorPaytmMobileNoText", "paytmAnimation"), ("sendOTPObj", "paytmAnimation"),
            ("login_VerifyOTPObj", "paytmAnimation"), ("register_VerifyOTPObj", "paytmAnimation"), ("paytmRegisteredTitle", "paytmAnimation"),
            ("guestInputName", "registerAnimation"), ("guestInputNumber", "registerAnimation"), ("errorUserNameText", "registerAnimation"),
            ("errorMobileNoText", "registerAnimation"), ("errorText", "registerAnimation"), ("guestProfilePic", "registerAnimation"), ("scrollRect", "registerAnimation"));
        guest.loginTexture = Art("login tab selected", "login tab");
        guest.registerTexture = Art("register tab selected", "register tab");
        guest.paytmInputNumber.placeholder.GetComponent<Text>().text = "ENTER NUMBER";
        guest.login_VerifyOTPObj.SetActive(false);
        guest.register_VerifyOTPObj.SetActive(false);
        Add<Text>("title", guest.paytmRegisteredTitle.transform).text = "LOGIN WITH YOUR REGISTERED NUMBER";

        // SnapScrolling is the scroll view's content: the scroll rect points back at its
        // transform, and Host swipes that transform by 270 per tile.
        var snap = game.snapScrolling = Add<SnapScrolling>("guest avatars", guest.scrollRect.transform);
        snap.guestTexture = Pictures("guest avatar", 6);
        // totalButtons equals the number of avatar textures, six here.
        snap.totalButtons = snap.guestTexture.Length;
        snap.snapSpeed = snap.scaleSpeed = 10f;
        snap.scrollRect = guest.scrollRect;
        guest.scrollRect.content = (RectTransform)snap.transform;
        guest.guestProfilePic.texture = snap.guestTexture[0];
        snap.buttonPrefab = Engine.Prefab(new GameObject("avatar"));
        snap.buttonPrefab.AddComponent<RawImage>();

        var tables = game.table_Selection_Panel;
        tables.paytmAnimation = Clips(Add<Animation>("paytmAnimation", tables.transform), "PaytmOpen", "PaytmClose");
        tables.resendOTPObj = LabelledButton("resendOTPObj", tables.paytmAnimation.transform);
        Fill(tables, ("errorPaytmMobileNoText", "paytmAnimation"), ("paytmInputNumber", "paytmAnimation"), ("sendOTPObj", "paytmAnimation"), ("verifyOTPObj", "paytmAnimation"));
        tables.paytmInputNumber.placeholder.GetComponent<Text>().text = "ENTER NUMBER";
        tables.verifyOTPObj.SetActive(false);
        // One RawImage per icon tab, in this order, each with the same "selected" texture.
        tables.iconBg = new[] { "shop", "settings", "policy", "legality", "terms" }.Select(n => Add<RawImage>(n + " selected", tables.transform)).ToArray();
        foreach (var bg in tables.iconBg) bg.texture = Art("selected");

        // Both on/off switches sit inside their rows, and the rows start inactive.
        var settings = Fill(game.setting_Login_Panel, ("gameRequestOnOff", "gameRequestObj"), ("playerTurnOnOff", "playerTurnObj"));
        settings.on_offTexture = Art("switch off", "switch on");
        settings.gameRequestObj.SetActive(false);
        settings.playerTurnObj.SetActive(false);

        Fill(game.exit_Panel);
        Fill(game.messagePanel);
        Fill(game.roomSummary_Panel);
        var privateTable = Fill(game.privateTable_Panel);
        privateTable.tableBootValue = new[] { 10, 50, 100, 500, 1000 };
        // The range matches the array: with five boot values maxValue is 4, so positions 0 to 4
        // index tableBootValue. Each change calls OnValueChanged.
        privateTable.bootSlider.maxValue = privateTable.tableBootValue.Length - 1;
        privateTable.bootSlider.onValueChanged.AddListener(value => privateTable.OnValueChanged());
        var info = Fill(game.userInfo_Panel);
        info.fbTexture = Art("google off", "google on");
        info.guestTexture = Art("guest off", "guest on");
        info.registeredTexture = Art("number not registered", "number registered");

        var select = game.select_Table_Panel;
        var snapTable = select.snap_Table = Add<Snap_Table>("tables", select.transform);
        // Snap_Table starts disabled, and its content is the "tables" object, which Host swipes by
        // 473 per tile.
        snapTable.enabled = false;
        snapTable.scrollRect = Add<ScrollRect>("scrollRect", select.transform);
        snapTable.scrollRect.content = (RectTransform)snapTable.transform;
        snapTable.snapSpeed = snapTable.scaleSpeed = 10f;
        snapTable.tableTextures = Art("table", "table selected", "table");
        // The prefab is a RawImage object with a "boot" Text child and a "glow" image that starts
        // disabled.
        var tablePrefab = Engine.Prefab(new GameObject("table"));
        tablePrefab.AddComponent<RawImage>();
        Add<Text>("boot", tablePrefab.transform);
        Add<RawImage>("glow", tablePrefab.transform).enabled = false;
        snapTable.buttonPrefab = tablePrefab;

        Fill(game.addMoney_Panel);
        Fill(game.add_Withdraw_Panel);
        Fill(game.gameInfo_Panel).scrollRect.enabled = false;
        game.invite_Friends_Panel.texture = (Texture2D)Art("invite picture");
        Fill(game.smallLoading_Panel);
        Fill(game.join_Table_Panel);
    }

    static readonly string[] ranks = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

    static void BuildTable()
    {
        var canvas = new GameObject("Canvas").transform;
        var cards = Add<CardManager>("CardManager", canvas);
        // Index 0 is the back. Indexes 1 to 52 are the faces, suit by suit in the order ♠♥♦♣ and A
        // to K within each suit, followed by three jokers, 56 in all. For example, index 1 is "A♠"
        // and index 14 is "A♥".
        cards.cardTextures = Art(new[] { "back" }.Concat("♠♥♦♣".SelectMany(suit => ranks.Select(rank => rank + suit))).Concat(new[] { "joker", "joker", "joker" }).ToArray());
        cards.guestTexture = Pictures("guest avatar", 6);
        cards.user_Panels = new User_Panel[5];
        // Five seats, matching the five entries of UserProfile.currentSeats. Clip names count from
        // 1, so seat 0 uses "User_1" and "Card_1".
        for (int seat = 0; seat < 5; seat++)
        {
            var user = cards.user_Panels[seat] = Add<User_Panel>("Seat " + seat, canvas);
            user.gameObject.AddComponent<RawImage>();
            user.animationClipNameIfWinforTableCoin = "User_" + (seat + 1);
            user.animationClipNameforThrowCard = "Card_" + (seat + 1);
            user.username_Price = Add<Animation>("username_Price", new GameObject("namePrice", user.transform).transform);
            user.username_Price.gameObject.AddComponent<RawImage>();
            // Seats 0 to 3 get a prefab here so Fill skips the field, and it is set back to null
            // after Fill. Only seat 4 gets a seenCardsObj object.
            if (seat != 4) user.seenCardsObj = Engine.Prefab(new GameObject("none"));
            Fill(user, ("profilePic", "profileObj"), ("userNameTxt", "profileObj"), ("moneyText", "profileObj"), ("userStatusText", "profileObj"),
                ("bootAmountText", "profileObj"), ("packed_TimeOUT_StatusText", "profileObj"), ("timerFillAmount", "profileObj"), ("borderCicle", "profileObj"), ("crownWinner", "profileObj"));
            if (seat != 4) user.seenCardsObj = null;
            user.threeCards = Enumerable.Range(1, 3).Select(i => Add<RawImage>("card " + i, user.profileObj.transform)).ToArray();
            // dObj is the object Fill made. Event 11 in PlayerCore turns it on only for the seat
            // at turnNo.
            user.dObj.AddComponent<Animation>();
            user.seatHereObj.SetActive(false);
        }
        var table = cards.table_Panel = Add<Table_Panel>("Table_Panel", canvas);
        table.userTurnAnimation = Add<Animation>("userTurnAnimation", table.transform);
        var turn = (RectTransform)table.userTurnAnimation.transform;
        // These clips also move the pivot, to (0.5, 0.5) when opening and (0.5, 3) when closing.
        // Playing TurnClose at once leaves the panel closed.
        table.userTurnAnimation.AddClip("TurnOpen", () => { turn.pivot = new Vector2(0.5f, 0.5f); turn.localScale = Vector3.one; });
        table.userTurnAnimation.AddClip("TurnClose", () => { turn.pivot = new Vector2(0.5f, 3f); turn.localScale = Vector3.zero; });
        table.userTurnAnimation.Play("TurnClose");
        // The turn buttons sit inside userTurnAnimation, so they stay hidden while it is closed.
        // Host checks these objects before BlindClick, ShowClick and the other turn handlers.
        Fill(table, ("plusButton", "userTurnAnimation"), ("minusButton", "userTurnAnimation"), ("showButton", "userTurnAnimation"), ("chaalButton", "userTurnAnimation"),
            ("packButton", "userTurnAnimation"), ("showImage", "userTurnAnimation"), ("blindImage", "userTurnAnimation"), ("bootMoneyText", "userTurnAnimation"),
            ("totalTableMoneyTxt", "tableMoneyObj"), ("winText", "tableMsgObj"), ("userTotalMoneyText", "userMoneyObj"));
        table.timer = 10f;
        table.showTextures = Art("side show", "show");
        table.blindTextures = Art("blind", "chaal");
        table.shareTexture = (Texture2D)Art("invite picture");
        // Both coin animations come from Fill above, and each gets an "amount" Text child.
        Add<Text>("amount", table.tableCoinAnimation.transform);
        Add<Text>("amount", table.tableCommissionCoinAnimation.transform);
        table.userMoneyObj.SetActive(false);

        var core = Add<PlayerCore>("PlayerCore", canvas);
        // TurnManager and a disabled ConnectTable share PlayerCore's object, and PlayerCore
        // forwards join results to that ConnectTable.
        core.turnManager = core.gameObject.AddComponent<TurnManager>();
        core.connectTable = core.gameObject.AddComponent<ConnectTable>();
        core.connectTable.enabled = false;

        // AI_Player gets ten names and ten bot pictures.
        var ai = cards.aI_Player = Add<AI_Player>("AI_Player", canvas);
        ai.aiPlayerName = new[] { "Aarav", "Vivaan", "Aditya", "Vihaan", "Arjun", "Sai", "Reyansh", "Ayaan", "Krishna", "Ishaan" };
        ai.profilePics = Pictures("bot avatar", 10);

        var throwCard = cards.throwCard_Panel = Add<ThrowCard_Panel>("ThrowCard_Panel", canvas);
        throwCard.rectTransform = (RectTransform)throwCard.transform;
        throwCard.cardImage = Enumerable.Range(1, 4).Select(i => Add<RawImage>("card " + i, throwCard.transform)).ToArray();
        Clips(throwCard.gameObject.AddComponent<Animation>(), "Open", "Close");

        // Each remaining MonoBehaviour field of CardManager gets a closed, filled object named
        // after the field, where the Login scene names its objects after the type.
        foreach (var f in typeof(CardManager).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(cards) == null && typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)))
            f.SetValue(cards, Fill(Closed((Component)new GameObject(f.Name, canvas).AddComponent(f.FieldType))));
        cards.setting_Panel.on_offTexture = Art("switch off", "switch on");
        cards.waitformomentPanel.titleText.text = "Please Wait";
        cards.waitformomentPanel.messageText.text = "Please wait for a moment !";
        cards.enoughBalancePanel.titleText.text = "Balance";
        cards.enoughBalancePanel.messageText.text = "You don't have enough balance to sit at this table !";
    }
}
