// Replacement of NGUI (UI library): touches and the components that answer them. UICamera (on the UI
// root with its Camera) delivers the device's touches: OnPress(true), then OnPress(false) and OnClick, sent
// to the topmost object under the finger; UIButton, UIToggle and UIPlayTween answer those messages and run
// their EventDelegates. UIInput holds typed text and shows it in its label.
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    static GameObject mTouched, mPressed;

    /// <summary>Host entry: a finger goes down on (true) or up from (false) the point where the object sits.
    /// Down reaches only an active object whose collider, if it has one, is enabled; the press goes to what
    /// is topmost there (see TopmostAt): it sends OnPress(true) and selects that object's UIInput (any other
    /// selected input is deselected). Up, after a down on the same object, sends OnPress(false) to the object
    /// that took the press and then, if it is still active, OnClick.</summary>
    public static void Press(GameObject go, bool pressed)
    {
        if (pressed)
        {
            if (!CanTouch(go)) return;
            mTouched = go;
            go = mPressed = TopmostAt(go);
            if (UIInput.selection != null && UIInput.selection.gameObject != go) UIInput.selection.isSelected = false;
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            UIInput input = go.GetComponent<UIInput>();
            if (input != null && input.enabled) input.isSelected = true;
        }
        else
        {
            if (go == null || go != mTouched) return;
            go = mPressed;
            mTouched = mPressed = null;
            if (go == null || !go.activeInHierarchy) return;
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (go.activeInHierarchy) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>What a finger on the object's position touches: the active, enabled widget of highest depth
    /// whose enabled collider covers the point on the screen, or the object itself (at its widget's depth)
    /// when none lies above it.</summary>
    static GameObject TopmostAt(GameObject go)
    {
        Vector3 p = go.transform.position;
        UIWidget own = go.GetComponent<UIWidget>();
        int depth = own != null ? own.depth : 0;
        foreach (Collider c in FindObjectsOfType<Collider>())
        {
            UIWidget w = c.GetComponent<UIWidget>();
            if (!c.enabled || w == null || !w.enabled || w.depth <= depth) continue;
            Bounds b = c.WorldBounds();
            if (p.x < b.min.x || p.x > b.max.x || p.y < b.min.y || p.y > b.max.y) continue;
            go = c.gameObject;
            depth = w.depth;
        }
        return go;
    }

    /// <summary>Host entry: touches the point where the object sits and lets go (OnPress(true), OnPress(false), OnClick).</summary>
    public static void Tap(GameObject go)
    {
        if (!CanTouch(go)) return;
        Press(go, true);
        Press(go, false);
    }

    /// <summary>Whether a touch reaches the object: active, and its collider (if any) enabled.</summary>
    static bool CanTouch(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider c = go.GetComponent<Collider>();
        return c == null || c.enabled;
    }
}

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick delegates are running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (!enabled) return;
        UIButton before = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = before;
    }
}

/// <summary>A check box: a click turns its value over; onChange runs when the value changes.</summary>
public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange delegates are running.</summary>
    public static UIToggle current;

    /// <summary>The check mark: shown (alpha 1) while the value is true.</summary>
    public UIWidget activeSprite;
    public bool startsActive;
    public bool instantTween;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [NonSerialized] bool mValue, mSet;

    public bool value
    {
        get => mSet ? mValue : startsActive;
        set
        {
            bool changed = this.value != value;
            mValue = value;
            mSet = true;
            Show();
            if (!changed) return;
            UIToggle before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }

    void Awake()
    {
        if (mSet) return;
        mValue = startsActive;
        mSet = true;
        Show();
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    void Show()
    {
        if (activeSprite != null) activeSprite.alpha = mValue ? 1f : 0f;
    }
}

/// <summary>A text field. Its label shows the value, or defaultText while the value is empty and the field
/// is not selected. There is no keyboard: the host types with UIInput.Type.</summary>
public class UIInput : MonoBehaviour
{
    /// <summary>The input whose onSubmit or onChange delegates are running.</summary>
    public static UIInput current;
    /// <summary>The selected input (the one the keyboard would type into).</summary>
    public static UIInput selection;

    public UILabel label;
    public int characterLimit;
    public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText = "";
    [NonSerialized] bool mSelected;

    public string value
    {
        get => mValue;
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == mValue) return;
            mValue = v;
            ShowText();
            Run(onChange);
        }
    }

    public string defaultText
    {
        get => mDefaultText;
        set
        {
            mDefaultText = value ?? "";
            if (!mSelected && mValue.Length == 0) ShowText();
        }
    }

    public bool isSelected
    {
        get => mSelected;
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            if (value)
            {
                if (selection != null && selection != this) selection.isSelected = false;
                selection = this;
            }
            else if (selection == this) selection = null;
            ShowText();
        }
    }

    void Awake()
    {
        if (label == null)
        {
            UILabel[] labels = GetComponentsInChildren<UILabel>(true);
            if (labels.Length > 0) label = labels[0];
        }
    }

    void Start()
    {
        // The text the label holds when the input first starts is the placeholder.
        if (mDefaultText.Length == 0 && label != null) mDefaultText = label.text;
    }

    void OnDisable()
    {
        isSelected = false;
    }

    /// <summary>Runs onSubmit (with current set) and sends OnSubmit to the object.</summary>
    public void Submit()
    {
        Run(onSubmit);
        gameObject.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
    }

    void ShowText()
    {
        if (label != null) label.text = mValue.Length == 0 && !mSelected ? mDefaultText : mValue;
    }

    void Run(List<EventDelegate> list)
    {
        UIInput before = current;
        current = this;
        EventDelegate.Execute(list);
        current = before;
    }

    /// <summary>Host entry: selects the UIInput on the object, enters the text (onChange runs), submits it
    /// (onSubmit runs, OnSubmit is sent) and deselects it. False when there is no active, enabled UIInput there.</summary>
    public static bool Type(GameObject go, string text)
    {
        UIInput input = go != null ? go.GetComponent<UIInput>() : null;
        if (input == null || !input.isActiveAndEnabled) return false;
        input.isSelected = true;
        input.value = text;
        input.Submit();
        input.isSelected = false;
        return true;
    }
}
