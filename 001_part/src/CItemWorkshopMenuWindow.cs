/*
 * A menu popup that sends a stored item to one workshop screen. Each button handler asks the
 * active hero menu window to switch to its section, then passes the stored item to the active item
 * workshop window. SetItem must be called before a handler for an item to be passed on. Enhance,
 * craft, polish and decompose clear the stored item after handing it over, while descent and
 * reforge keep it. Decompose is refused with a message box while the item sits in an equipment
 * slot.
 */
using System;
using UnityEngine;

public class CItemWorkshopMenuWindow : CWindow
{
    public GameObject m_ReforgeButton = null;
    /// <summary>
    /// Item chosen for this menu through SetItem; when it is null, most handlers still pass null on
    /// to the workshop.
    /// </summary>
    CItem m_Item;

    /// <summary>
    /// Pops the display stack with EWINDOW_ID.ID_NONE when destroyed.
    /// </summary>
    void OnDestroy()
	{
        Global.WindowMgr.PopDisplayStack( false, EWINDOW_ID.ID_NONE );
	}
	
	/// <summary>
	/// The reforge button's visibility follows the content check made here, so it reflects that
	/// content's state as of the last InitWindow run.
	/// </summary>
	protected override void InitWindow()
	{
        GlobalUtill.GameObjectActive(m_ReforgeButton.gameObject, Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CON_REFORGE_WORKBENCH));
    }

	/// <summary>
	/// Registers the popup only when the object is not already active, so showing an open menu
	/// again adds no second display entry. Hiding always pops the menu's entry.
	/// </summary>
	public override void SetActiveWindow(bool bActive)
	{
		if(bActive)
		{
            if(this.gameObject.activeSelf != true)
            {
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.EWID_ITEM_WORKSHOP_MENU);
            }
		}
		else
		{
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWID_ITEM_WORKSHOP_MENU);
		}
		base.SetActiveWindow( bActive );
	}
    
    public void SetItem(CItem Item)
    {
        m_Item = Item;
    }

    /// <summary>
    /// Returns without switching anything if the hero menu is missing or inactive. If the workshop
    /// window is missing, the hero menu has already switched and the stored item is kept.
    /// </summary>
    public void OnSetEnhanced()
    {
        CHeroMenuWindow hmw = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>( EWINDOW_ID.WINDOW_HERO_MENU );
        
        if( hmw == null )
        {
            return;
        }

        if( hmw.IsActive() == false )
        {
            return;
        }
        
        hmw.OnShowEnhanced();

        CItemWorkshopWindow IW = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.WINDOW_ITEM_WORK_SHOP );
        
        if( IW == null )
        {
            return;
        }
        
        IW.SetItem(m_Item);
        m_Item = null;
    }

    public void OnSetCraft()
    {
        CHeroMenuWindow hmw = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>( EWINDOW_ID.WINDOW_HERO_MENU );
        
        if( hmw == null )
        {
            return;
        }

        if( hmw.IsActive() == false )
        {
            return;
        }
        
        hmw.OnShowCraft();

        CItemWorkshopWindow IW = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.WINDOW_ITEM_WORK_SHOP );
        
        if( IW == null )
        {
            return;
        }
        
		IW.SetItem(m_Item);
		m_Item = null;
    }

    public void OnSetPolishing()
    {
        CHeroMenuWindow hmw = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>( EWINDOW_ID.WINDOW_HERO_MENU );
        
        if( hmw == null )
        {
            return;
        }

        if( hmw.IsActive() == false )
        {
            return;
        }
        
        hmw.OnShowPolishing();

        CItemWorkshopWindow IW = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.WINDOW_ITEM_WORK_SHOP );
        
        if( IW == null )
        {
            return;
        }
        
		IW.SetItem(m_Item);
		m_Item = null;
    }

    /// <summary>
    /// Checks for an equipped item before looking up any window, so an equipped item only shows
    /// interface text 907 in an OK box and nothing switches.
    /// </summary>
    public void OnSetDecompose()
    {
        if( IsSelectItemEquipment() == true )
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(907), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
            return;
        }

        CHeroMenuWindow hmw = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>( EWINDOW_ID.WINDOW_HERO_MENU );
        
        if( hmw == null )
        {
            return;
        }

        if( hmw.IsActive() == false )
        {
            return;
        }
        
        hmw.OnShowDecompose();

        CItemWorkshopWindow IW = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.WINDOW_ITEM_WORK_SHOP );
        
        if( IW == null )
        {
            return;
        }
        
		IW.SetItem(m_Item);
		m_Item = null;
    }


    /// <summary>
    /// Unlike enhance, craft, polish and decompose, this handler keeps m_Item after passing it to
    /// the workshop.
    /// </summary>
    public void OnSetDescent()
    {
        CHeroMenuWindow hmw = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

        if (hmw == null)
        {
            return;
        }

        if (hmw.IsActive() == false)
        {
            return;
        }

        hmw.OnShowDescent();

        CItemWorkshopWindow IW = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);

        if (IW == null)
        {
            return;
        }

        IW.SetItem(m_Item);
    }



    public void OnSetReforge()
    {
        CHeroMenuWindow hmw = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

        if (hmw == null)
        {
            return;
        }

        if (hmw.IsActive() == false)
        {
            return;
        }

        hmw.OnShowReforge();

        CItemWorkshopWindow IW = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);

        if (IW == null)
        {
            return;
        }

        // Passes the item only when it has a definition with sub-type 304. Otherwise the hero menu
        // still switches to the reforge section with no item handed over, and m_Item is kept in
        // both cases.
        if (m_Item != null && m_Item.ItemDef.HasValue && m_Item.ItemDef.Value.SubType == 304)
        {
            IW.SetItem(m_Item);
        }
    }

    /// <summary>
    /// True when the item's slot position lies from EQUIP_SLOT_HEAD up to, but not including,
    /// EQUIP_SLOT_END; false when there is no item or for any other slot.
    /// </summary>
    public bool IsSelectItemEquipment()
    {
        if( m_Item == null )
        {
            return false;
        }
            
        if( m_Item.m_SlotPos >= (int)EITEM_EQUIP.EQUIP_SLOT_HEAD && m_Item.m_SlotPos < (int)EITEM_EQUIP.EQUIP_SLOT_END )
        {
            return true;
        }
        return false;
    }
    

	public void OnClose()
    {
		SetActiveWindow(false);
	}

	/// <summary>
	/// This window has no guide steps, so every step logs an error and widget stays null.
	/// </summary>
	public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out UIWidget widget)
	{
		widget = null;
		Debug.LogError("Out of Range... step: " + step);
	}
}
