// Stand-in for 2D Toolkit (tk2d) UI controls: buttons, toggle buttons and groups, layouts, the
// scrollable area, the progress bar and the text input. Fields and calls only: nothing is drawn and
// there is no touch handling; a tap is simulated with tk2dUIItem.SimulateClick.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Sends a handler name to a target by SendMessage, as tk2d controls do.</summary>
internal static class Tk2dMessage
{
    /// <summary>The sender goes along when the handler takes one parameter of the sender's type (e.g. OnClickTab(tk2dUIItem)).</summary>
    public static void Send(GameObject target, string methodName, Component sender)
    {
        if (target == null || string.IsNullOrEmpty(methodName))
            return;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var method = target.GetComponents<MonoBehaviour>().Select(b => b.GetType().GetMethod(methodName, flags)).FirstOrDefault(m => m != null);
        var parameters = method?.GetParameters();
        if (parameters?.Length == 1 && parameters[0].ParameterType.IsInstanceOfType(sender))
            target.SendMessage(methodName, sender);
        else
            target.SendMessage(methodName);
    }
}

/// <summary>A button.</summary>
public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";

    public event Action OnClick;

    /// <summary>Stand-in method: a tap on the button raises OnClick and sends the click handler to the target.</summary>
    public void SimulateClick()
    {
        OnClick?.Invoke();
        Tk2dMessage.Send(sendMessageTarget, SendMessageOnClickMethodName, this);
    }
}

/// <summary>An entry of a layout: the object placed in it.</summary>
public class tk2dUILayoutItem
{
    public bool fixedSize;
    public GameObject gameObj;
    public tk2dUILayout layout;
}

public class tk2dUILayout : MonoBehaviour
{
    public List<tk2dUILayoutItem> layoutItems = new List<tk2dUILayoutItem>();
    public int ItemCount => layoutItems.Count;
}

public abstract class tk2dUILayoutContainer : tk2dUILayout
{
    /// <summary>Inserts the item (for that layout) at index, clamped, and parents the layout's object under the container.</summary>
    public void AddLayoutAtIndex(tk2dUILayout layout, tk2dUILayoutItem item, int index)
    {
        item.layout = layout;
        item.gameObj = layout.gameObject;
        layoutItems.Insert(Math.Max(0, Math.Min(index, layoutItems.Count)), item);
        layout.transform.parent = transform;
    }
}

/// <summary>A concrete container (the items' placement is not computed).</summary>
public class tk2dUIVerticalLayoutContainer : tk2dUILayoutContainer { }

public class tk2dUIProgressBar : MonoBehaviour
{
    [SerializeField] private float _value;

    /// <summary>From 0 to 1; values outside are clamped.</summary>
    public float Value { get => _value; set => _value = Math.Max(0f, Math.Min(1f, value)); }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    /// <summary>The container of the scrolled content; when empty, the first one among the children.</summary>
    public tk2dUILayoutContainer contentContainer;

    public tk2dUILayoutContainer ContentLayoutContainer =>
        contentContainer != null ? contentContainer : (contentContainer = GetComponentInChildren<tk2dUILayoutContainer>());
}

public class tk2dUITextInput : MonoBehaviour
{
    public tk2dTextMesh emptyDisplayLabel;
    public string emptyDisplayText = "";
    [SerializeField] private string _text = "";

    public string Text { get => _text; set => _text = value ?? ""; }
}

public class tk2dUIToggleButton : MonoBehaviour
{
    public GameObject offStateGO, onStateGO, sendMessageTarget;
    public string SendMessageOnToggleMethodName = "";
    [SerializeField] private bool _isOn;

    /// <summary>A change shows the matching state object (when set) and sends the toggle handler to the target.</summary>
    public bool IsOn
    {
        get => _isOn;
        set
        {
            if (_isOn == value)
                return;
            _isOn = value;
            if (onStateGO != null) onStateGO.SetActive(value);
            if (offStateGO != null) offStateGO.SetActive(!value);
            Tk2dMessage.Send(sendMessageTarget, SendMessageOnToggleMethodName, this);
        }
    }
}

/// <summary>A radio group: at most one of its toggle buttons is on.</summary>
public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnChangeMethodName = "";
    [SerializeField] private tk2dUIToggleButton[] _toggleBtns = new tk2dUIToggleButton[0];
    [SerializeField] private int _selectedIndex = -1;

    public tk2dUIToggleButton[] ToggleBtns => _toggleBtns;

    /// <summary>-1 selects nothing. Selecting turns that button on and the others off; a change sends the change handler.</summary>
    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            bool changed = _selectedIndex != value;
            _selectedIndex = value;
            ApplySelection();
            if (changed)
                Tk2dMessage.Send(sendMessageTarget, SendMessageOnChangeMethodName, this);
        }
    }

    public tk2dUIToggleButton SelectedToggleButton =>
        _selectedIndex >= 0 && _selectedIndex < _toggleBtns.Length ? _toggleBtns[_selectedIndex] : null;

    /// <summary>The group's buttons become these; the current selection applies to them.</summary>
    public void AddNewToggleButtons(tk2dUIToggleButton[] newToggleBtns)
    {
        _toggleBtns = newToggleBtns ?? new tk2dUIToggleButton[0];
        ApplySelection();
    }

    private void ApplySelection()
    {
        for (int i = 0; i < _toggleBtns.Length; i++)
            if (_toggleBtns[i] != null)
                _toggleBtns[i].IsOn = i == _selectedIndex;
    }
}
