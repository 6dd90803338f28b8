// Stand-in for 2D Toolkit's UI (tk2dUI): the manager that sends mouse presses to the frontmost
// item, the item with its events and messages, toggles, toggle groups, scrollbars and drag items.
using System;
using System.Linq;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
    public static tk2dUIManager Instance;
    tk2dUIItem pressed;

    /// <summary>One manager at a time: a later one, such as an additive scene's, removes itself.</summary>
    void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(this); return; }
        Instance = this;
    }

    internal static tk2dUIItem ItemUnderMouse()
    {
        var c = Engine.ColliderAt(Input.mousePosition);
        return c == null ? null : c.GetComponent<tk2dUIItem>();
    }

    void Update()
    {
        // Only the left mouse button drives items, one press at a time, whereas tk2d's manager
        // also handles touches.
        if (Input.GetMouseButtonDown(0))
        {
            var item = ItemUnderMouse();
            if (item != null && item.TakesClicks)
            {
                pressed = item;
                item.Press();
            }
        }
        if (pressed != null && Input.GetMouseButtonUp(0))
        {
            var p = pressed;
            pressed = null;
            if (p) p.Release(ItemUnderMouse() == p);
        }
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";
    public string SendMessageOnUpMethodName = "";
    public string SendMessageOnClickMethodName = "";
    public string SendMessageOnReleaseMethodName = "";
    public bool isPressed;

    public event Action OnDown, OnUp, OnClick, OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnReleaseUIItem;

    /// <summary>Enabled, with an enabled collider, and not turned off by a hover-disabled item.</summary>
    public bool TakesClicks
    {
        get
        {
            var col = GetComponent<Collider>();
            var hover = GetComponent<tk2dUI.Examples.tk2dUIHoverDisabledItem>();
            return enabled && gameObject.activeInHierarchy && (col == null || col.enabled) && (hover == null || hover.Enabled);
        }
    }

    void Send(string method)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(method)) sendMessageTarget.SendMessage(method, this, SendMessageOptions.DontRequireReceiver);
    }

    internal void Press()
    {
        isPressed = true;
        OnDown?.Invoke();
        OnDownUIItem?.Invoke(this);
        Send(SendMessageOnDownMethodName);
    }

    internal void Release(bool over)
    {
        isPressed = false;
        OnRelease?.Invoke();
        OnReleaseUIItem?.Invoke(this);
        Send(SendMessageOnReleaseMethodName);
        if (!over || !this) return;
        OnUp?.Invoke();
        OnUpUIItem?.Invoke(this);
        Send(SendMessageOnUpMethodName);
        OnClick?.Invoke();
        OnClickUIItem?.Invoke(this);
        Send(SendMessageOnClickMethodName);
    }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;
    public GameObject sendMessageTarget;

    protected void DoSendMessage(string method, object param)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(method)) sendMessageTarget.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
    }

    protected static Vector3 MouseWorld()
    {
        var cam = Camera.main;
        return cam != null ? cam.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
    }
}

/// <summary>Setting IsOn fires OnToggle; a click also sends the toggle message.</summary>
public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
    public GameObject onStateGO, offStateGO;
    [SerializeField] bool isOn;
    public string SendMessageOnToggleMethodName = "";
    public event Action<tk2dUIToggleButton> OnToggle;
    internal bool isInToggleGroup;

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            if (isOn == value) return;
            isOn = value;
            SetState();
            OnToggle?.Invoke(this);
        }
    }

    void SetState()
    {
        if (onStateGO != null) onStateGO.SetActive(isOn);
        if (offStateGO != null) offStateGO.SetActive(!isOn);
    }

    void OnEnable()
    {
        if (uiItem) uiItem.OnClick += ButtonToggle;
        SetState();
    }

    void OnDisable()
    {
        if (uiItem) uiItem.OnClick -= ButtonToggle;
    }

    void ButtonToggle()
    {
        if (isOn && isInToggleGroup) return;
        isOn = !isOn;
        SetState();
        OnToggle?.Invoke(this);
        DoSendMessage(SendMessageOnToggleMethodName, this);
    }
}

public class tk2dUIToggleControl : tk2dUIToggleButton { }

/// <summary>One button of the group on at a time.</summary>
public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    [SerializeField] tk2dUIToggleButton[] toggleBtns = new tk2dUIToggleButton[0];
    [SerializeField] int selectedIndex;
    bool setting;

    public tk2dUIToggleButton[] ToggleBtns { get { return toggleBtns; } set { toggleBtns = value; } }
    public tk2dUIToggleButton SelectedToggleButton { get { return selectedIndex >= 0 && selectedIndex < toggleBtns.Length ? toggleBtns[selectedIndex] : null; } }

    public int SelectedIndex
    {
        get { return selectedIndex; }
        set { selectedIndex = value; Apply(); }
    }

    void Awake()
    {
        foreach (var b in toggleBtns)
        {
            b.isInToggleGroup = true;
            b.OnToggle += ButtonToggle;
        }
        Apply();
    }

    void Apply()
    {
        setting = true;
        for (int i = 0; i < toggleBtns.Length; i++) toggleBtns[i].IsOn = i == selectedIndex;
        setting = false;
    }

    /// <summary>
    /// Only the selection is updated. tk2d's group also raises its change event and sends its
    /// change message, and this stub does neither.
    /// </summary>
    void ButtonToggle(tk2dUIToggleButton b)
    {
        if (setting || !b.IsOn) return;
        selectedIndex = Array.IndexOf(toggleBtns, b);
        Apply();
    }
}

/// <summary>Value from 0 to 1 along the bar; dragging the thumb sets it.</summary>
public class tk2dUIScrollbar : tk2dUIBaseItemControl
{
    public tk2dUIItem thumbBtn;
    public Transform thumbTransform;
    public float scrollBarLength = 200;
    [SerializeField] float value;
    public event Action<tk2dUIScrollbar> OnScroll;
    bool dragging;

    public float Value
    {
        get { return value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == this.value) return;
            this.value = v;
            if (thumbTransform != null) thumbTransform.localPosition = new Vector3(v * scrollBarLength, thumbTransform.localPosition.y, thumbTransform.localPosition.z);
            OnScroll?.Invoke(this);
        }
    }

    void OnEnable()
    {
        if (thumbBtn) { thumbBtn.OnDown += Down; thumbBtn.OnRelease += Up; }
    }

    void OnDisable()
    {
        if (thumbBtn) { thumbBtn.OnDown -= Down; thumbBtn.OnRelease -= Up; }
        dragging = false;
    }

    void Down() { dragging = true; }
    void Up() { dragging = false; }

    void Update()
    {
        // Only the x axis counts, measured from the bar's origin, and only while the thumb is
        // held. tk2d's scrollbar can also run vertically.
        if (dragging) Value = transform.InverseTransformPoint(MouseWorld()).x / scrollBarLength;
    }
}

/// <summary>Follows the mouse while its item is held.</summary>
public class tk2dUIDragItem : tk2dUIBaseItemControl
{
    protected bool isBtnActive;
    Vector3 offset;

    void OnEnable()
    {
        if (uiItem) { uiItem.OnDown += ButtonDown; uiItem.OnRelease += ButtonRelease; }
    }

    void OnDisable()
    {
        if (uiItem) { uiItem.OnDown -= ButtonDown; uiItem.OnRelease -= ButtonRelease; }
        if (isBtnActive) ButtonRelease();
    }

    protected virtual void ButtonDown()
    {
        isBtnActive = true;
        offset = transform.position - MouseWorld();
    }

    public virtual void ButtonRelease() { isBtnActive = false; }

    protected virtual void UpdatePosition(Vector3 p) { transform.position = new Vector3(p.x, p.y, transform.position.z); }

    void Update()
    {
        if (isBtnActive) UpdatePosition(MouseWorld() + offset);
    }
}

namespace tk2dUI.Examples
{
    /// <summary>Enabled false: the button on this object takes no clicks.</summary>
    public class tk2dUIHoverDisabledItem : MonoBehaviour
    {
        [SerializeField] bool isEnabled = true;
        public bool Enabled { get { return isEnabled; } set { isEnabled = value; } }
    }
}

/// <summary>The same item, as the scripts that do not import tk2dUI.Examples name it.</summary>
public class tk2dUIHoverDisabledItem : tk2dUI.Examples.tk2dUIHoverDisabledItem { }
