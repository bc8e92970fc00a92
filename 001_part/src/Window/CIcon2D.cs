using UnityEngine;
using System;

/// <summary>Fixed icon sprites of the common atlas.</summary>
public enum EICON_SPRITE_ID : uint
{
    EICON_SPRITE_ID_NONE = 0,
    EICON_SPRITE_ID_EXP_LARGE = 9001,     // the experience reward
}

/// <summary>
/// Plays a sound through IGlobal.SoundAction when the object is pressed or clicked (the game's
/// own sound trigger for NGUI buttons).
/// </summary>
public class UIABPlaySound : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        Custom,
        OnEnable,
        OnDisable,
    }

    public uint m_SoundId = 0;
    public Trigger trigger = Trigger.OnClick;

    public void Play()
    {
        if (m_SoundId != 0 && IGlobal.SoundAction != null)
            IGlobal.SoundAction.PlaySFX(m_SoundId);
    }

    void OnEnable()
    {
        if (trigger == Trigger.OnEnable)
            Play();
    }

    void OnDisable()
    {
        if (trigger == Trigger.OnDisable)
            Play();
    }

    void OnPress(bool isPressed)
    {
        if ((trigger == Trigger.OnPress && isPressed) || (trigger == Trigger.OnRelease && !isPressed))
            Play();
    }

    void OnClick()
    {
        if (trigger == Trigger.OnClick)
            Play();
    }

    void OnHover(bool isOver)
    {
        if ((trigger == Trigger.OnMouseOver && isOver) || (trigger == Trigger.OnMouseOut && !isOver))
            Play();
    }
}

/// <summary>
/// The base of the 2D icons (item, booty, point, skill): a background sprite, the icon sprite, a
/// selection frame, a check mark, a close mark, labels (ELABEL) and a button whose click
/// CWindowManager routes to the parent's OnIconClick. Data carries the caller's value.
/// </summary>
public class CBaseIcon : MonoBehaviour
{
    public enum ELABEL
    {
        COUNT = 0,      // the amount, bottom right
        COUNT1,         // a second count line (e.g. held / needed)
        NAME,
        LEVEL,
        MAX,
    }

    public UIButton m_Button;
    public UISprite m_Back;
    public UISprite m_Icon;
    public UISprite m_Frame;
    public GameObject m_Select;
    public GameObject m_Check;
    public GameObject m_Close;
    public GameObject m_Equip;
    public UISprite m_CoolTime;
    public UILabel[] m_Labels = new UILabel[0];

    /// <summary>Whatever the owner keeps with the icon (a reward, a slot index, a definition).</summary>
    [NonSerialized] public object Data;

    [NonSerialized] public bool m_bSelect = false;
    protected GameObject m_EventParent;
    float m_CoolTimeEnd = 0f;
    float m_CoolTimeLength = 0f;

    /// <summary>The font size of the icon's labels.</summary>
    public int m_FontSize
    {
        get
        {
            foreach (UILabel label in m_Labels)
                if (label != null)
                    return label.fontSize;
            return 0;
        }
        set
        {
            foreach (UILabel label in m_Labels)
                if (label != null)
                    label.fontSize = value;
        }
    }

    /// <summary>The label of a kind, or null when the icon has none.</summary>
    public UILabel GetLabel(ELABEL Label)
    {
        int i = (int)Label;
        return (m_Labels != null && i < m_Labels.Length) ? m_Labels[i] : null;
    }

    public void SetLabelText(ELABEL Label, string Text)
    {
        UILabel label = GetLabel(Label);
        if (label == null)
            return;
        label.text = Text ?? string.Empty;
        label.gameObject.SetActive(string.IsNullOrEmpty(Text) == false);
    }

    public void SetLabelPos(ELABEL Label, Vector3 Pos, UIWidget.Pivot Pivot)
    {
        UILabel label = GetLabel(Label);
        if (label == null)
            return;
        label.pivot = Pivot;
        label.transform.localPosition = Pos;
    }

    /// <summary>Uses an outside label (of the window) for one of the icon's label kinds.</summary>
    public void SetMatchingLabel(ELABEL Label, UILabel Target)
    {
        int i = (int)Label;
        if (m_Labels == null || m_Labels.Length <= i)
            Array.Resize(ref m_Labels, i + 1);
        m_Labels[i] = Target;
    }

    public void SetCountText(string Text)
    {
        SetLabelText(ELABEL.COUNT1, Text);
    }

    public void SetCount(long Count)
    {
        SetLabelText(ELABEL.COUNT, Count > 1 ? Count.ToString("N0") : null);
    }

    public void SetSize(int Width, int Height)
    {
        foreach (UIWidget w in new UIWidget[] { m_Back, m_Icon, m_Frame })
        {
            if (w != null)
            {
                w.width = Width;
                w.height = Height;
            }
        }
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
            box.size = new Vector3(Width, Height, 0f);
    }

    public void SetColor(Color Col)
    {
        if (m_Icon != null)
            m_Icon.color = Col;
        if (m_Back != null)
            m_Back.color = Col;
    }

    public void SetDepth(int Depth)
    {
        int d = Depth;
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
            w.depth = d++;
    }

    public virtual void SetSelect(bool bSelect)
    {
        m_bSelect = bSelect;
        if (m_Select != null)
            m_Select.SetActive(bSelect);
    }

    public void SetCheck(bool bCheck)
    {
        if (m_Check != null)
            m_Check.SetActive(bCheck);
    }

    /// <summary>Plays sound SoundId when the icon is pressed or clicked.</summary>
    public void SetSound(uint SoundId, UIABPlaySound.Trigger Trigger)
    {
        UIABPlaySound sound = GetComponent<UIABPlaySound>();
        if (sound == null)
            sound = gameObject.AddComponent<UIABPlaySound>();
        sound.m_SoundId = SoundId;
        sound.trigger = Trigger;
    }

    /// <summary>
    /// The window or cell on Parent owns the icon: the handler its creator named keeps the click;
    /// an icon made with none sends it to OnIconClick of Parent.
    /// </summary>
    public void SetEventParent(GameObject Parent)
    {
        m_EventParent = Parent;
        if (m_Button == null)
            m_Button = GetComponent<UIButton>();
        if (m_Button == null || Parent == null || m_Button.onClick.Count > 0)
            return;
        EventDelegate.Add(m_Button.onClick, OnClickIcon);
    }

    void OnClickIcon()
    {
        if (m_EventParent != null)
            m_EventParent.SendMessage("OnIconClick", this, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Shows the icon sprite IconId of the icon atlas.</summary>
    public void SetBackSprite(uint IconId)
    {
        if (m_Icon == null)
            return;
        m_Icon.spriteName = IconId.ToString();
        m_Icon.gameObject.SetActive(IconId != 0);
    }

    public void SetBackSprite(EICON_SPRITE_ID SpriteId)
    {
        SetBackSprite((uint)SpriteId);
    }

    /// <summary>The empty slot look: no icon, no labels, the plain frame.</summary>
    public void SetDefaultSprite()
    {
        if (m_Icon != null)
        {
            m_Icon.spriteName = string.Empty;
            m_Icon.gameObject.SetActive(false);
        }
        if (m_Frame != null)
            m_Frame.spriteName = string.Empty;
        if (m_Labels != null)
            foreach (UILabel label in m_Labels)
                if (label != null)
                    label.text = string.Empty;
    }

    /// <summary>Clears the icon; with bAll also its data, selection and marks.</summary>
    public virtual void Reset(bool bAll = false)
    {
        SetDefaultSprite();
        SetColor(Color.white);
        SetCoolTime(0f);
        if (bAll)
        {
            Data = null;
            SetSelect(false);
            SetCheck(false);
            if (m_Close != null)
                m_Close.SetActive(false);
            if (m_Equip != null)
                m_Equip.SetActive(false);
        }
    }

    /// <summary>Starts a cool time of Time seconds shown as a filled sprite; 0 ends it.</summary>
    public void SetCoolTime(float Time)
    {
        m_CoolTimeLength = Time;
        m_CoolTimeEnd = UnityEngine.Time.time + Time;
        if (m_CoolTime != null)
        {
            m_CoolTime.gameObject.SetActive(Time > 0f);
            m_CoolTime.fillAmount = Time > 0f ? 1f : 0f;
        }
    }

    public bool IsCoolTime()
    {
        return m_CoolTimeLength > 0f && UnityEngine.Time.time < m_CoolTimeEnd;
    }

    protected virtual void Update()
    {
        if (m_CoolTimeLength <= 0f || m_CoolTime == null)
            return;
        float left = m_CoolTimeEnd - UnityEngine.Time.time;
        if (left <= 0f)
        {
            m_CoolTimeLength = 0f;
            m_CoolTime.gameObject.SetActive(false);
            return;
        }
        m_CoolTime.fillAmount = left / m_CoolTimeLength;
    }
}

/// <summary>An icon showing an item, a booty or a point (currency), with its count.</summary>
public class CIcon2D : CBaseIcon
{
    /// <summary>The item shown, when the icon shows an owned item.</summary>
    [NonSerialized] public CItem m_Item;

    public void SetItem(SItemDEF? Def, long Count = 0, bool bShowCount = false)
    {
        Reset();
        if (Def == null)
            return;
        SetBackSprite(Def.Value.IconId);
        SetGrade(Def.Value.Grade);
        if (bShowCount || Count > 1)
            SetLabelText(ELABEL.COUNT, Count > 0 ? Count.ToString("N0") : null);
    }

    public void SetItem(CItem Item)
    {
        m_Item = Item;
        if (Item == null)
        {
            Reset();
            return;
        }
        SetItem(Item.ItemDef, Item.GetItemCount());
        byte reforge = Item.GetReforgeLev();
        SetLabelText(ELABEL.LEVEL, reforge > 0 ? "+" + reforge : null);
    }

    public void SetBooty(SBootyDEF? Def, long Count = 0)
    {
        Reset();
        if (Def == null)
            return;
        SetBackSprite(Def.Value.Id);
        SetCount(Count);
    }

    public void SetPoint(SPointDEF? Def, long Count = 0)
    {
        Reset();
        if (Def == null)
            return;
        SetBackSprite(Def.Value.IconId);
        SetCount(Count);
    }

    /// <summary>Only the sprite of a point type (a price icon).</summary>
    public void SetPointSprite(EPOINT_TYPE Type)
    {
        SPointDEF? def = IGlobal.DataMgr.GetPointDef(Type);
        SetBackSprite(def != null ? def.Value.IconId : 0);
    }

    /// <summary>An item, booty or point by property type and id, with its amount.</summary>
    public void SetIcon(EPROPERTY_TYPE Type, ushort Id, long Amount)
    {
        switch (Type)
        {
            case EPROPERTY_TYPE.ITEM: SetItem(IGlobal.DataMgr.GetItemDef(Id), Amount, Amount > 0); break;
            case EPROPERTY_TYPE.BOOTY: SetBooty(IGlobal.DataMgr.GetBootyDef(Id), Amount); break;
            default: SetPoint(IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)Id), Amount); break;
        }
    }

    /// <summary>Shows or hides the "equipped" mark.</summary>
    public void SetShowEquip(bool bShow)
    {
        if (m_Equip != null)
            m_Equip.SetActive(bShow);
    }

    /// <summary>Marks the icon as the equipped item (the tooltip's comparison view).</summary>
    public void SetEquip()
    {
        SetShowEquip(true);
    }

    void SetGrade(ushort Grade)
    {
        if (m_Frame != null)
            m_Frame.spriteName = "grade_" + Grade;
    }

    public override void Reset(bool bAll = false)
    {
        base.Reset(bAll);
        if (bAll)
            m_Item = null;
    }
}

/// <summary>
/// An icon bound to an owned item: it follows the item (CItem.LinkIcon) and shows whether it is
/// equipped.
/// </summary>
public class CItemIcon2D : CIcon2D
{
    /// <summary>
    /// Shows Item (an icon kept hidden while empty, as the character info's are, shows with it); a
    /// copy (bCopy) only shows it and is not linked to it.
    /// </summary>
    public void BindItem(CItem Item, bool bCopy = false)
    {
        SetItem(Item);
        if (Item != null)
            GlobalUtill.GameObjectActive(gameObject, true);
        if (Item != null && bCopy == false && Item.LinkIcon != this)
            Item.AddLinkIcon(this);
    }

    public void UnBindItem()
    {
        if (m_Item != null && m_Item.LinkIcon == this)
            m_Item.DelLinkIcon();
        m_Item = null;
        Reset(true);
    }

}
