// Stand-in for NGUI's UIInput: an editable text field. Its value is what was typed (the host
// types by setting value, then Submit for the return key); a changed value is shown on its
// label and runs onChange, and Submit runs onSubmit, each with UIInput.current set to the field.
// For the screen dump, text reads the value.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>
    /// The field whose onChange or onSubmit is running.
    /// </summary>
    public static UIInput current;

    /// <summary>
    /// The label that shows the value.
    /// </summary>
    public UILabel label;

    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = string.Empty;

    /// <summary>
    /// The text of the field. Setting a different text shows it and runs onChange.
    /// </summary>
    public string value
    {
        get { return mValue; }
        set
        {
            string text = value ?? string.Empty;
            if (text == mValue) return;
            mValue = text;
            if (label != null) label.text = mValue;
            Run(onChange);
        }
    }

    /// <summary>
    /// The field as the screen dump shows it.
    /// </summary>
    public string text
    {
        get { return mValue; }
    }

    /// <summary>
    /// Ends the typing as the return key does: runs onSubmit.
    /// </summary>
    public void Submit()
    {
        Run(onSubmit);
    }

    void Run(List<EventDelegate> list)
    {
        UIInput previous = current;
        current = this;
        EventDelegate.Execute(list);
        current = previous;
    }
}
