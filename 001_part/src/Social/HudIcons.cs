using UnityEngine;

/// <summary>
/// A potion slot of the bottom bar: it shows the item definition bound to the quick slot with the
/// count held in the inventory, and a click asks the bottom bar (OnQuickItemIcon) to use it.
/// Data is the slot's EQUICK_SLOT.
/// </summary>
public class CQuickItemIcon2D : CIcon2D
{
    /// <summary>Item definition bound to the slot; 0 when the slot is empty.</summary>
    [System.NonSerialized] public ushort m_ItemDefID = 0;

    public void BindQuickItem(ushort ItemDefID)
    {
        m_ItemDefID = ItemDefID;
        UpdateCount();
    }

    public void UnBindQuickItem()
    {
        m_ItemDefID = 0;
        Reset();
    }

    /// <summary>Shows the bound item with the count in the inventory (greyed when none is left).</summary>
    public void UpdateCount()
    {
        if (m_ItemDefID == 0)
        {
            Reset();
            return;
        }
        uint count = Global.ItemMgr.GetItemCount_Inven(m_ItemDefID);
        SetItem(IGlobal.DataMgr.GetItemDef(m_ItemDefID), count, true);
        SetColor(count > 0 ? Color.white : Color.gray);
    }

    /// <summary>Uses one of the bound item from the inventory; false when the slot is empty or none is left.</summary>
    public bool UseItem(EQUICK_SLOT Slot)
    {
        if (m_ItemDefID == 0 || IsCoolTime())
            return false;

        CItem item = Global.ItemMgr.Find_Inven_DefID(m_ItemDefID);
        if (item == null || item.IsLock())
        {
            UpdateCount();
            return false;
        }

        return Global.ItemMgr.ItemUse(item.m_SlotPos, 1, true);
    }

    /// <summary>The click message of the icon's collider.</summary>
    void OnClick()
    {
        CBottomWindow bottom = GetComponentInParent<CBottomWindow>();
        if (bottom != null)
            bottom.OnQuickItemIcon(this);
    }
}

/// <summary>
/// An event dungeon icon of the right-top menu (CRightTopWIndow): the base icon's count label,
/// cool time, sprite, button and close mark; Data is the dungeon id.
/// </summary>
public class CEventIndunIcon : CBaseIcon
{
}

/// <summary>
/// The move stick of the bottom bar. Dragging it while pressed gives the direction the hero walks
/// (position, each axis in -1..1, read by the input manager); releasing it recentres it. While
/// locked it ignores the touch.
/// </summary>
public class UIJoystick : MonoBehaviour
{
    /// <summary>How far the thumb moves from the centre, in UI units (the full deflection).</summary>
    public float m_Radius = 80f;
    /// <summary>The thumb sprite moved with the drag.</summary>
    public Transform m_Thumb;

    Vector2 m_Drag = Vector2.zero;
    bool m_IsPress = false;
    bool m_IsLock = false;

    /// <summary>Direction and strength of the stick, each axis in -1..1; zero when released.</summary>
    public Vector2 position
    {
        get
        {
            if (!m_IsPress || m_Radius <= 0f)
                return Vector2.zero;
            return m_Drag / m_Radius;
        }
    }

    public bool IsPress { get { return m_IsPress; } }

    public bool IsLock
    {
        get { return m_IsLock; }
        set
        {
            m_IsLock = value;
            if (value)
                Release();
        }
    }

    void OnPress(bool isPressed)
    {
        if (m_IsLock)
            return;
        if (isPressed)
        {
            m_IsPress = true;
            m_Drag = Vector2.zero;
        }
        else
        {
            Release();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (m_IsLock || !m_IsPress)
            return;
        m_Drag += delta;
        if (m_Drag.magnitude > m_Radius)
            m_Drag = m_Drag.normalized * m_Radius;
        if (m_Thumb != null)
            m_Thumb.localPosition = new Vector3(m_Drag.x, m_Drag.y, 0f);
    }

    /// <summary>Lets go of the stick and recentres the thumb.</summary>
    public void Release()
    {
        m_IsPress = false;
        m_Drag = Vector2.zero;
        if (m_Thumb != null)
            m_Thumb.localPosition = Vector3.zero;
    }
}
