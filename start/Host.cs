// The host's part of Unity for this game: it boots the "Login" scene, runs the frame loop in game
// time, takes the player's taps as typed lines and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A typed line goes through Execute and Carry to Click, Set or Swipe. Each checks what is on
/// screen now and hands its action to Engine.OnLoop, and game time is then run before Screen
/// renders the result.
/// </summary>
public static class Host
{
    /// <summary>Handlers whose button the scene holds: a click needs that button on screen and interactable.</summary>
    static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
    {
        ["Guest_Login_Panel.SendOTPClick"] = "sendOTPObj",
        ["Guest_Login_Panel.Login_VerifyOTPClick"] = "login_VerifyOTPObj",
        ["Guest_Login_Panel.Register_VerifyOTPClick"] = "register_VerifyOTPObj",
        ["Guest_Login_Panel.ResendOTPClick"] = "resendOTP",
        ["Guest_Login_Panel.SubmitClick"] = "registerAnimation",
        ["Guest_Login_Panel.CameraClick"] = "registerAnimation",
        ["Guest_Login_Panel.GalleryClick"] = "registerAnimation",
        ["Table_Selection_Panel.RegisterGoogle"] = "sendOTPObj",
        ["Table_Selection_Panel.VerifyOTP"] = "verifyOTPObj",
        ["Table_Selection_Panel.ResendOTPClick"] = "resendOTPObj",
        ["Table_Selection_Panel.ClosePaytmClick"] = "paytmAnimation",
        ["Setting_Login_Panel.GameRequestClick"] = "gameRequestObj",
        ["Setting_Login_Panel.PlayerTurnClick"] = "playerTurnObj",
        ["PrivateTable_Panel.CreateTableClick"] = "createButton",
        ["Add_Money_Panel.AddMoneyClick"] = "addMoneyObj",
        ["Add_Money_Panel.WithdrawMoneyClick"] = "withdrawObj",
        ["Table_Panel.BlindClick"] = "chaalButton",
        ["Table_Panel.ShowClick"] = "showButton",
        ["Table_Panel.PackPhotonClick"] = "packButton",
        ["Table_Panel.PlusBootClick"] = "plusButton",
        ["Table_Panel.MinusBootClick"] = "minusButton",
        ["BackTable_Panel.SwitchTableClick"] = "switchTableBT",
        ["User_Panel.SeeCardsPhotonClick"] = "seenCardsObj",
        ["User_Panel.SeatCheckMoneyClick"] = "seatHereObj",
        ["User_Panel.UserProfileClick"] = "profileObj",
    };

    /// <summary>Tile spacing of the swipe rows, as their scripts lay them out.</summary>
    static readonly Dictionary<string, float> swipeSpacing = new Dictionary<string, float> { ["SnapScrolling"] = 270f, ["Snap_Table"] = 473f };

    /// <summary>
    /// Shown after a line Carry can't place, it lists every form that Carry accepts.
    /// </summary>
    public const string Help = "lines: Component[.N].Handler [arg] | type Component.field text | slide Component.field value | " +
        "swipe Component tiles | escape | wait seconds | look | quit";

    public static void Boot()
    {
        // Engine is reset, both scene builders are registered, and Login is loaded and run for 0.1
        // of game time before any line is read.
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene("Login");

        Engine.Run(0.1f);
    }

    public static bool Quit => Engine.quit;

    /// <summary>Carries out one typed line and returns the screen, then the log lines since the last one.</summary>
    public static string Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces make no empty words. A blank line has no
        // words and only renders the screen.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string refusal = null;
        try
        {
            // Only FormatException is caught. float.Parse raises it for wait, slide and swipe, and
            // Convert.ChangeType raises it for a click argument bound for a numeric parameter.
            refusal = Carry(words);
        }
        catch (FormatException)
        {
            refusal = "not a number in: " + line;
        }
        var text = new StringBuilder();
        if (refusal != null) text.AppendLine("! " + refusal);
        text.Append(Screen());
        foreach (var log in Debug.Take()) text.AppendLine("log: " + log);
        return text.ToString();
    }

    static string Carry(string[] words)
    {
        string refusal = null;
        // A "wait" with no number falls through to Click, which refuses it as an unknown line. The
        // quit branch runs no game time after handing Application.Quit to Engine.OnLoop, unlike
        // the other branches.
        if (words.Length == 0 || words[0] == "look") { }
        else if (words[0] == "wait" && words.Length > 1) Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        else if (words[0] == "escape") { Input.Press(KeyCode.Escape); Engine.Run(0.1f); }
        else if (words[0] == "quit") Engine.OnLoop(Application.Quit);
        else
        {
            // A form is chosen only when enough words follow. "type Component.field" with no text
            // sets the field to empty. A short slide or swipe, like any other first word, is tried
            // as a click.
            refusal = words[0] switch
            {
                "type" when words.Length > 1 => Set(words[1], field => ((InputField)field).text = string.Join(" ", words.Skip(2))),
                "slide" when words.Length > 2 => Set(words[1], field => ((Slider)field).value = float.Parse(words[2], CultureInfo.InvariantCulture)),
                "swipe" when words.Length > 2 => Swipe(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)),
                _ => Click(words[0], words.Skip(1).FirstOrDefault()),
            };
            // Runs even when the line was refused, so every such line advances the game by 0.1.
            Engine.Run(0.1f);
        }
        return refusal;
    }

    static bool OnScreen(GameObject go)
    {
        // An object is on screen when it is active in the hierarchy and neither it nor any
        // ancestor is scaled below 0.5 on x or y. Closed panels are scaled to zero, which hides
        // everything under them.
        if (!go.activeInHierarchy) return false;
        for (var t = go.transform; t != null; t = t.parent)
            if (t.localScale.x < 0.5f || t.localScale.y < 0.5f) return false;
        return true;
    }

    /// <summary>Finds "Type" or "Type.N" (the Nth of that type in the scene) among the scene's scripts.</summary>
    static MonoBehaviour Find(string reference)
    {
        var parts = reference.Split('.');
        // "User_Panel.2" gives the third User_Panel in Engine.FindAll order. A non-numeric suffix
        // falls back to 0, and an index past the end gives null.
        int index = parts.Length > 1 && int.TryParse(parts[1], out var i) ? i : 0;
        return Engine.FindAll<MonoBehaviour>().Where(m => m.GetType().Name == parts[0]).ElementAtOrDefault(index);
    }

    static string Click(string reference, string argument)
    {
        // The handler is the text after the last dot, so "User_Panel.2.SeeCardsPhotonClick" calls
        // SeeCardsPhotonClick on the third User_Panel.
        int dot = reference.LastIndexOf('.');
        if (dot < 0) return "unknown line; " + Help;
        var target = Find(reference.Substring(0, dot));
        var handlerName = reference.Substring(dot + 1);
        // Only public instance methods are found. A missing script gives a null target and the
        // same "no handler" reply as a missing method.
        var method = target?.GetType().GetMethod(handlerName, BindingFlags.Public | BindingFlags.Instance);
        if (method == null) return "no handler " + reference;
        if (!OnScreen(target.gameObject)) return target.name + " is not on screen";
        // For handlers listed in buttons, that field's object must also be on screen, and its
        // Button, if it has one, must be interactable.
        if (buttons.TryGetValue(target.GetType().Name + "." + handlerName, out var buttonField))
        {
            var button = target.GetType().GetField(buttonField).GetValue(target);
            // The field may hold a GameObject or a component of one.
            var go = button as GameObject ?? (button as Component)?.gameObject;
            if (go == null || !OnScreen(go)) return buttonField + " is not on screen";
            if (go.GetComponent<Button>() is Button b && !b.interactable) return buttonField + " can't be clicked now";
        }
        var parameters = method.GetParameters();
        if (parameters.Length > 0 && argument == null) return handlerName + " takes a " + parameters[0].ParameterType.Name;
        // Only the first parameter is filled. The argument is converted with the invariant
        // culture, so "2.5" becomes 2.5 for a float.
        var args = parameters.Length == 0 ? null : new[] { Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
        // The call runs through Engine.OnLoop, and Carry then runs 0.1 of game time.
        Engine.OnLoop(() => method.Invoke(target, args));
        return null;
    }

    static string Set(string reference, Action<object> set)
    {
        int dot = reference.LastIndexOf('.');
        var target = dot < 0 ? null : Find(reference.Substring(0, dot));
        // The reference works as in Click, but its last part names a public field, which must hold
        // a Component. The action casts it to InputField or Slider.
        var field = target?.GetType().GetField(reference.Substring(dot + 1));
        if (field == null) return "no field " + reference;
        if (!(field.GetValue(target) is Component widget)) return reference + " is not a widget";
        if (!OnScreen(widget.gameObject)) return reference + " is not on screen";
        Engine.OnLoop(() => set(widget));
        return null;
    }

    /// <summary>A drag of the row by whole tiles: to the left for a positive count.</summary>
    static string Swipe(string reference, float tiles)
    {
        var target = Find(reference);
        // Only scripts with a spacing entry can be swiped, and they are named by type alone, as in
        // "swipe SnapScrolling 2".
        if (target == null || !swipeSpacing.ContainsKey(target.GetType().Name)) return "no swipe row " + reference;
        if (!OnScreen(target.gameObject)) return reference + " is not on screen";
        var scrolling = target.GetType().GetMethod("Scrolling");
        var content = (RectTransform)target.transform;
        Engine.OnLoop(() => scrolling.Invoke(target, new object[] { true }));
        // The drag is split into 10 engine steps of tiles × spacing / 10. "swipe SnapScrolling 2"
        // moves the row 540 to the left in steps of 54, and a negative count moves it right.
        for (int step = 0; step < 10; step++)
        {
            // Each move reads the position when it runs, so the steps build on wherever the row is
            // at that moment.
            Engine.OnLoop(() => content.anchoredPosition = new Vector2(content.anchoredPosition.x - tiles * swipeSpacing[target.GetType().Name] / 10, content.anchoredPosition.y));
            Engine.Step();
        }
        Engine.OnLoop(() => scrolling.Invoke(target, new object[] { false }));
        // After Scrolling(false), the row's script gets a full second of game time.
        Engine.Run(1f);
        return null;
    }

    /// <summary>The open panels, each with its visible texts, inputs and the names of the images it shows.</summary>
    public static string Screen()
    {
        var text = new StringBuilder("== " + Engine.activeScene + " ==\n");
        // Each root is rendered, with nested scripts indented two spaces per level.
        foreach (var root in Engine.Roots) Render(root, 0, text);
        return text.ToString();
    }

    /// <summary>
    /// Only the first MonoBehaviour on the object is checked. It counts as a game script when it
    /// comes from outside the assembly that defines MonoBehaviour.
    /// </summary>
    static bool IsScript(GameObject go) => go.GetComponent<MonoBehaviour>() is MonoBehaviour m && m.GetType().Assembly != typeof(MonoBehaviour).Assembly;

    static void Render(GameObject go, int depth, StringBuilder text)
    {
        // Objects that are switched off or scaled below 0.5 are dropped along with everything
        // under them.
        if (!go.activeSelf || go.transform.localScale.x < 0.5f || go.transform.localScale.y < 0.5f) return;
        var items = new List<string>();
        Collect(go, items, true);
        // A line is written when there are items or when the name contains "Panel", so empty
        // panels still show.
        if (items.Count > 0 || go.name.Contains("Panel")) text.Append(new string(' ', depth * 2)).Append(go.name).Append(": ").AppendLine(string.Join(" | ", items));
        // Children are the on-screen script objects whose nearest script ancestor is this object,
        // so each script appears once, under its closest enclosing script.
        foreach (var child in Engine.Subtree(go).Skip(1).Where(c => IsScript(c) && Enclosing(c) == go && OnScreen(c))) Render(child, depth + 1, text);
    }

    static GameObject Enclosing(GameObject go)
    {
        // Walks up from the parent and returns the first script object, or the topmost ancestor if
        // it finds none. A root has no parent and gets null.
        for (var t = go.transform.parent; t != null; t = t.parent) if (IsScript(t.gameObject) || t.parent == null) return t.gameObject;
        return null;
    }

    static void Collect(GameObject go, List<string> items, bool top)
    {
        // Nested scripts are not collected here, because Render gives them a line of their own.
        if (!go.activeSelf || go.transform.localScale.x < 0.5f || go.transform.localScale.y < 0.5f || (!top && IsScript(go))) return;
        var components = go.GetComponents<Component>();
        foreach (var c in components)
        {
            switch (c)
            {
                // A Text inside an InputField is skipped, because the field's own entry shows its
                // text.
                case Text t when t.enabled && t.text.Length > 0 && !(go.transform.parent?.gameObject.GetComponent<InputField>() is InputField):
                    items.Add(go.name + ": " + t.text); break;
                case RawImage r when r.enabled && r.texture != null: items.Add(go.name + " [" + r.texture.name + "]"); break;
                // An empty field shows its placeholder text in brackets after the empty quotes.
                case InputField f: items.Add(go.name + " = \"" + f.text + "\"" + (f.text.Length == 0 ? " (" + ((Text)f.placeholder).text + ")" : "")); break;
                case Slider s: items.Add(go.name + " = " + s.value); break;
                // A partly filled Image shows its fill as a whole percentage, cut down: 0.456
                // shows as 45%.
                case Image i when i.enabled && i.fillAmount < 1f: items.Add(go.name + " " + (int)(i.fillAmount * 100) + "%"); break;
                case Button b when !b.interactable: items.Add(go.name + " (can't be clicked)"); break;
                case UniWebView w when w.shown: items.Add("web view: " + w.pageText); break;
            }
        }
        // A leaf holding only a Transform, an Animation or an interactable Button is listed by its
        // bracketed name, so clickable objects without text still appear.
        if (go.transform.childCount == 0 && components.All(c => c is Transform || c is Animation || (c is Button b && b.interactable)) && !top) items.Add("[" + go.name + "]");
        foreach (Transform child in Enumerable.Range(0, go.transform.childCount).Select(go.transform.GetChild)) Collect(child.gameObject, items, false);
    }
}
