/*
 * Holds one item picked for extraction, keeps it locked while it is held, and sends the extraction
 * request for it. SetItem rejects null items, items without the extract attribute, and items that
 * carry options (showing a message box); SetExtractItem then clears the slot and puts the item at
 * index 0 with its icon. Clicking the icon, closing the window, cancelling or showing a result
 * each unlock the item through Clear or DelItem. OnBtnExtract sends the first held item's slot
 * position, but only while no item network lock is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CExtractWindow : CWindow
{
    public GameObject []                    m_IconPos;
    private CItem []                        m_Item      = null;
    private CIcon2D []                      m_ItemIcon  = null;

    protected override void InitWindow()
    {
        // The arrays are sized from m_IconPos; an icon Data of 0xFFFF marks an empty slot, and
        // DelItem ignores it.
        if (m_ItemIcon == null) m_ItemIcon = new CIcon2D[m_IconPos.Length];
        if (m_Item == null) m_Item = new CItem[m_IconPos.Length];

        for (int i = 0; i < m_IconPos.Length; i++)
        {
            m_ItemIcon[i] = Global.WindowMgr.CreateIcon2D(m_IconPos[i], this, "OnIconClick").GetComponent<CIcon2D>();
            m_ItemIcon[i].Data = (UInt16)0xFFFF;
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (false == bActive)
            Clear();
    }

    private void Clear()
    {
        if (m_Item != null)
        {
            for (int i = 0; i < m_Item.Length; i++)
            {
                if (m_Item[i] != null)
                {
                    // Each held item is unlocked before its reference is dropped, so closing the
                    // window leaves no item locked.
                    m_Item[i].SetLock(false, true);
                    m_Item[i] = null;
                }
            }
        }
        if (m_ItemIcon != null)
        {
            for (int i = 0; i < m_ItemIcon.Length; i++)
            {
                m_ItemIcon[i].Reset(true);
                m_ItemIcon[i].Data = (UInt16)0xFFFF;
            }
        }
    }

    public void SetItem(CItem Item)
    {
        if (Item == null) return;
        if (Item.ItemDef == null) return;
        if ((Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.ITEM_ATTRIB_EXTRACT) == 0) return;

        if (0 < Item.GetOptionCount())
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(2499), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
            return;
        }

        SetExtractItem(Item);
    }

    public void SetExtractItem(CItem Item)
    {
        if (Item == null) return;
        if (Item.ItemDef == null) return;
        if ((Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.ITEM_ATTRIB_EXTRACT) == 0) return;
        // An item from an inventory slot that is already held is ignored rather than locked again.
        if (IsSlot(Item.m_SlotPos)) return;

        // Clearing first means only one item is ever held; the previous item is unlocked before
        // the new one is locked.
        Clear();

        UInt16 Idx = 0;
        m_Item[Idx] = Item;
        Item.SetLock(true, true);

        m_ItemIcon[Idx].SetItem(Item);
        // The icon's Data holds the slot index, which OnIconClick passes back to DelItem.
        m_ItemIcon[Idx].Data = Idx;
    }

    private void DelItem(UInt16 IDX)
    {
        if (IDX == 0xFFFF) return;
        if (m_Item[IDX] == null) return;

        m_Item[IDX].SetLock(false, true);

        m_ItemIcon[IDX].Reset(true);
        m_ItemIcon[IDX].Data = (UInt16)0xFFFF;
        m_Item[IDX] = null;
    }

    private UInt16 EmptySlot()
    {
        for (UInt16 i = 0; i < m_Item.Length; i++)
        {
            if (m_Item[i] == null)
            {
                return i;
            }
        }

        return 0xFFFF;
    }

    private bool IsSlot(UInt16 SlotPos)
    {
        for (UInt16 i = 0; i < m_Item.Length; i++)
        {
            if (null != m_Item[i])
            {
                if (m_Item[i].m_SlotPos == SlotPos)
                    return true;
            }
        }

        return false;
    }
    public override void OnIconClick( CBaseIcon Icon )
    {
        DelItem((UInt16)Icon.Data);
    }

    public void UIReset()
    {
        Clear();
    }

    public void UpdateResult()
    {
        var DirectorWin = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DIRECTOR);

        Vector3 sVec = new Vector3(40, -30, 0);

        DirectorWin.ShowSlotSuccessEffect( base.gameObject, m_IconPos[0].transform, sVec, () =>
        {
            if (false == IsActive())
                return;
        });      

        IGlobal.SoundAction.PlaySFX((uint)SOUND_EFFECT.OTHER_03);

        // ShowResult only calls Clear, so after the effect and the sound the slot is empty and
        // unlocked.
        ShowResult();
    }

    private void ShowResult()
    {
        Clear();
    }

    public void OnBtnExtract()
    {
        if ( null == m_Item )
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short)-1607)));
            return;
        }

        // The click is ignored while the item network lock is held.
        if (false == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
        {            
            List<UInt16> sList = null;

            for (int i = 0; i < m_Item.Length; i++)
            {
                if (null != m_Item[i])
                {
                    if (null == sList) sList = new List<UInt16>();

                    sList.Add(m_Item[i].m_SlotPos);
                }
            }

            if (null == sList)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short)-1607)));
                return;
            }

            // Only the first collected slot position is sent; SetExtractItem fills only index 0.
            Global.NetworkMgr.ReqExtractingItem(sList[0]);
            Global.ItemMgr.HideToolTip();
        }        
    }

    public void OnCancel()
    {        
        Clear();
    }
}
