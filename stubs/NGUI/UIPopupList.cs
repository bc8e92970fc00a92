// Stand-in for NGUI's UIPopupList: a drop-down list of text items, each with an optional data
// object. value is the selected item's text and data its object; selecting a different item
// runs onChange with UIPopupList.current set. With no pointer, an item is chosen by setting
// value (the game or the host does). For the screen dump, text reads the value.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    /// <summary>
    /// The list whose onChange is running.
    /// </summary>
    public static UIPopupList current;

    /// <summary>
    /// The texts of the items, in order.
    /// </summary>
    public List<string> items = new List<string>();

    /// <summary>
    /// The data objects of the items, parallel to items.
    /// </summary>
    public List<object> itemData = new List<object>();

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;

    /// <summary>
    /// The selected item's text. Setting a different text selects it and runs onChange.
    /// </summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            if (mSelectedItem == null) return;
            UIPopupList previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }

    /// <summary>
    /// The data object of the selected item, or null.
    /// </summary>
    public object data
    {
        get
        {
            int index = items.IndexOf(mSelectedItem);
            return index >= 0 && index < itemData.Count ? itemData[index] : null;
        }
    }

    /// <summary>
    /// The list as the screen dump shows it.
    /// </summary>
    public string text
    {
        get { return mSelectedItem ?? string.Empty; }
    }

    /// <summary>
    /// Removes every item.
    /// </summary>
    public void Clear()
    {
        items.Clear();
        itemData.Clear();
    }

    /// <summary>
    /// Adds an item with no data.
    /// </summary>
    public void AddItem(string text)
    {
        items.Add(text);
        itemData.Add(null);
    }

    /// <summary>
    /// Adds an item with its data object.
    /// </summary>
    public void AddItem(string text, object data)
    {
        items.Add(text);
        itemData.Add(data);
    }
}
