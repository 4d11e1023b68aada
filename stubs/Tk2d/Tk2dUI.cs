// Stand-in for 2D Toolkit (tk2d) UI controls: buttons, toggle buttons and groups, layouts, the
// scrollable area, the progress bar and the text input. Fields and calls only: nothing is drawn and
// there is no touch handling: the start program calls the handlers a tap would reach.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A button.</summary>
public class tk2dUIItem : MonoBehaviour
{
}

/// <summary>An entry of a layout: the object placed in it.</summary>
public class tk2dUILayoutItem
{
    public bool fixedSize;
    public GameObject gameObj;
}

public class tk2dUILayout : MonoBehaviour
{
    public List<tk2dUILayoutItem> layoutItems = new List<tk2dUILayoutItem>();
    public int ItemCount => layoutItems.Count;
}

public abstract class tk2dUILayoutContainer : tk2dUILayout
{
    /// <summary>Inserts the item (for that layout) at index and parents the layout's object under the container.</summary>
    public void AddLayoutAtIndex(tk2dUILayout layout, tk2dUILayoutItem item, int index)
    {
        item.gameObj = layout.gameObject;
        layoutItems.Insert(index, item);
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
    /// <summary>The container of the scrolled content.</summary>
    public tk2dUILayoutContainer contentContainer;

    public tk2dUILayoutContainer ContentLayoutContainer => contentContainer;
}

public class tk2dUITextInput : MonoBehaviour
{
    public tk2dTextMesh emptyDisplayLabel;
    public string emptyDisplayText = "";
    /// <summary>What the player typed; empty until then.</summary>
    public string Text { get; set; } = "";
}

public class tk2dUIToggleButton : MonoBehaviour
{
    public GameObject offStateGO, onStateGO;
    [SerializeField] private bool _isOn;

    /// <summary>A change shows the matching state object (when set).</summary>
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
        }
    }
}

/// <summary>A radio group: at most one of its toggle buttons is on.</summary>
public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    [SerializeField] private tk2dUIToggleButton[] _toggleBtns = new tk2dUIToggleButton[0];
    [SerializeField] private int _selectedIndex = -1;

    public tk2dUIToggleButton[] ToggleBtns => _toggleBtns;

    /// <summary>-1 selects nothing. Selecting turns that button on and the others off.</summary>
    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            _selectedIndex = value;
            ApplySelection();
        }
    }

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
