/*
 * Shows item tooltips in three slots, left, center and right, each an instance of one tooltip
 * prefab created under its own anchor object when the window initializes. The single-slot methods
 * hide the other slots first, so only one slot shows, while the compare path can show an item in
 * the center beside a comparison item in the left slot. Showing registers the window as the
 * item-info popup with the global window manager. Hiding pops the window from the display stack
 * only when no tip is still active, and both paths restore the panel depth recorded at startup.
 * Guide hooks add and remove extra click handlers on the center tip's buttons.
 */
using System;
using UnityEngine;

public class CItemInfoWindow : CWindow
{
	/// <summary>
	/// Selects which of the three tooltip slots the DB-view methods fill; each value maps to one
	/// tip and its anchor object.
	/// </summary>
	public enum EType
	{
		Left,
		Center,
		Right,
	}

	/// <summary>
	/// Tip instances created in InitWindow; they stay null if the prefab is missing, which the null
	/// checks in Close, SetActiveWindow and SetDepth allow for.
	/// </summary>
	private CItemToolTip m_LeftTip;
	private CItemToolTip m_CenterTip;
	private CItemToolTip m_RightTip;

	public GameObject m_ItemToolTip_Prefab;
	public GameObject m_LeftPos;
	public GameObject m_CenterPos;
	public GameObject m_RightPos;
    public GameObject m_CloseCollider = null;

	public UIPanel m_UIPanel;
	/// <summary>
	/// Set by SetItemToolTip and by the center case of SetItemToolTipView; OnActive resets it to
	/// zero on every activation change.
	/// </summary>
	private EITEM_TOOL_TIP_TYPE m_CenterToolTipType;
    /// <summary>
    /// Default panel depth, captured the first time InitWindow, SetActiveWindow or AndroidBackBtn
    /// runs; -1 means not yet captured. Later calls restore the panel to this depth if it has been
    /// changed through SetDepth.
    /// </summary>
    private int m_DefultDepth = -1;

    public CItemToolTip CToolTip{  get { return m_CenterTip; } }
    public EITEM_TOOL_TIP_TYPE CenterToolTipType { get { return m_CenterToolTipType; } }

    protected override void InitWindow()
	{
		GameObject go;

		if (m_ItemToolTip_Prefab != null)
		{
			// NGUITools.AddChild instantiates the prefab as a child of the anchor, so each tip
			// takes its slot's position.
			go = NGUITools.AddChild(m_LeftPos, m_ItemToolTip_Prefab);
			m_LeftTip = go.GetComponent<CItemToolTip>();
			m_LeftTip.m_ItemInfoWindow = this;
		}
		else
		{
			Debug.Log( "m_ItemToolTip_Prefab Err" );
		}
		if (m_ItemToolTip_Prefab != null)
		{
			go = NGUITools.AddChild(m_CenterPos, m_ItemToolTip_Prefab);
			m_CenterTip = go.GetComponent<CItemToolTip>();
			m_CenterTip.m_ItemInfoWindow = this;
		}
		else
		{
			Debug.Log( "m_ItemToolTip_Prefab Err" );
		}
		if (m_ItemToolTip_Prefab != null)
		{
			go = NGUITools.AddChild(m_RightPos, m_ItemToolTip_Prefab);
			m_RightTip = go.GetComponent<CItemToolTip>();
			m_RightTip.m_ItemInfoWindow = this;
		}
		else
		{
			Debug.Log( "m_ItemToolTip_Prefab Err" );
		}

		// Initialization runs only after all three tips exist, and before their tab groups are
		// moved.
		m_LeftTip.Initialization();
		m_CenterTip.Initialization();
		m_RightTip.Initialization();

		// Offsets the center and right tab groups by 10 and 20 from the left tip's group, which
		// keeps the three copies in separate groups; for example, a left group of 5 gives 15 for
		// center and 25 for right.
		m_CenterTip.ResetTabGroup(m_LeftTip.GetTabGroup() + 10);
		m_RightTip.ResetTabGroup(m_LeftTip.GetTabGroup() + 20);

		// All tips and the close collider start hidden; they are shown only through the
		// SetItemToolTip methods.
		m_LeftTip.SetActiveWindow(false);
		m_CenterTip.SetActiveWindow(false);
		m_RightTip.SetActiveWindow(false);
        m_CloseCollider.gameObject.SetActive(false);

        // Records the panel's starting depth as the default if no earlier call has captured it.
        if (m_DefultDepth == -1)
        {
            m_DefultDepth = m_UIPanel.depth;
        }
	}

	/// <summary>
	/// Hides each active tip before the window itself, because SetActiveWindow(false) returns early
	/// while any tip reports active.
	/// </summary>
	public void Close()
    {
        if (m_LeftTip != null && m_LeftTip.IsActive())
        {
			m_LeftTip.SetActiveWindow(false);
		}

        if (m_CenterTip != null && m_CenterTip.IsActive())
        {
			m_CenterTip.SetActiveWindow(false);
		}

        if (m_RightTip != null && m_RightTip.IsActive())
        {
			m_RightTip.SetActiveWindow(false);
		}

        if (IsActive())
        {
            SetActiveWindow(false);
        }
	}

	/// <summary>
	/// Showing registers the window with the window manager as the item-info popup. Hiding clears
	/// every tip's tab index. While all three tips exist and any of them is still active, it then
	/// stops early and leaves the window shown and on the stack; otherwise it pops the item-info
	/// entry. Both paths then restore the default panel depth before the base class changes
	/// visibility.
	/// </summary>
	public override void SetActiveWindow(bool bActive)
	{
		if (bActive)
		{
			Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.WINDOW_ITEM_INFO, this);
		}
		else
		{
            if (m_LeftTip != null)
            {
                m_LeftTip.ClearTabIdx();
            }
            
            if (m_CenterTip != null)
            {
                m_CenterTip.ClearTabIdx();
            }
            
            if (m_RightTip != null)
            {
                m_RightTip.ClearTabIdx();
            }
           
            if (m_LeftTip != null && m_CenterTip != null && m_RightTip != null)
            {
                if (m_LeftTip.IsActive() == true || m_CenterTip.IsActive() == true || m_RightTip.IsActive() == true)
                {
                    return;
                }
            }

            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.WINDOW_ITEM_INFO);
        }

        // Same capture-or-restore step as in AndroidBackBtn; SetDepth also moves the tips' ability
        // views.
        if(m_DefultDepth == -1)
        {
            m_DefultDepth = m_UIPanel.depth;
        }
        else if(m_UIPanel.depth != m_DefultDepth)
        {
            SetDepth(m_DefultDepth);
        }

        base.SetActiveWindow(bActive);
    }

    /// <summary>
    /// Handles the Android back button by restoring the default depth and hiding through the base
    /// class directly. This skips this class's tab clearing and display-stack pop, and the method
    /// returns true in every case.
    /// </summary>
    public override bool AndroidBackBtn()
    {
        if (m_DefultDepth == -1)
        {
            m_DefultDepth = m_UIPanel.depth;
        }
        else if (m_UIPanel.depth != m_DefultDepth)
        {
            SetDepth(m_DefultDepth);
        }

        base.SetActiveWindow(false);

        return true;
    }

    /// <summary>
    /// Hiding also hides all three tips and decrements the manager's popup count, and showing
    /// increments it, so the count moves once per show and once per hide. The center tooltip type
    /// is reset to zero in both cases.
    /// </summary>
    public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		if (!bActive)
		{
			m_LeftTip.SetActiveWindow(false);
			m_CenterTip.SetActiveWindow(false);
			m_RightTip.SetActiveWindow(false);
		    
            Global.WindowMgr.DecPopupCount(this);
		}
		else
		{
		    Global.WindowMgr.IncPopupCount(this);
		}
        m_CenterToolTipType = 0;
	}

    /// <summary>
    /// Sets the window panel depth and places each tip's ability view one layer above it; for
    /// example, depth 30 puts the ability views at 31.
    /// </summary>
    public void SetDepth(int nDepth)
    {
        m_UIPanel.depth = nDepth;

        if (m_CenterTip != null)
        {
            m_CenterTip.SetAbilityViewDepth(nDepth + 1);
        }
        if (m_RightTip != null)
        {
            m_RightTip.SetAbilityViewDepth(nDepth + 1);
        }

        if (m_LeftTip != null)
        {
            m_LeftTip.SetAbilityViewDepth(nDepth + 1);
        }
    }

    /// <summary>
    /// Shows an item definition in the chosen slot with the DB-view tooltip type, first hiding the
    /// other two slots if their objects are active. The chosen tip is activated before it is
    /// filled. Unlike SetItemToolTipView, this does not record the center tooltip type.
    /// bCloseCollider sets the close collider's visibility on every call.
    /// </summary>
    public void SetItemToolTip( SItemDEF? Def, SItemOwner? ItemOwner, EType Type, bool bCloseCollider = false)
    {
        switch (Type)
        {
            case EType.Left:
                if( m_CenterTip.gameObject.activeSelf )
                {
                    m_CenterTip.SetActiveWindow(false);
                }
                if( m_RightTip.gameObject.activeSelf )
                {
                    m_RightTip.SetActiveWindow(false);
                }
                
                m_LeftTip.SetActiveWindow(true);
                m_LeftTip.SetItemToolTip(Def, ItemOwner, EITEM_TOOL_TIP_TYPE.ITEM_TIP_DB_VIEW);
                break;

            case EType.Center:
                if( m_LeftTip.gameObject.activeSelf )
                {
                    m_LeftTip.SetActiveWindow(false);
                }
                if( m_RightTip.gameObject.activeSelf )
                {
                    m_RightTip.SetActiveWindow(false);
                }     
                     
                m_CenterTip.SetActiveWindow(true);
                m_CenterTip.SetItemToolTip(Def, ItemOwner, EITEM_TOOL_TIP_TYPE.ITEM_TIP_DB_VIEW);
                break;

            case EType.Right:
                if( m_LeftTip.gameObject.activeSelf )
                {
                    m_LeftTip.SetActiveWindow(false);
                }
                if( m_CenterTip.gameObject.activeSelf )
                {
                    m_CenterTip.SetActiveWindow(false);
                }
                
                m_RightTip.SetActiveWindow(true);
                m_RightTip.SetItemToolTip(Def, ItemOwner, EITEM_TOOL_TIP_TYPE.ITEM_TIP_DB_VIEW);
                break;
        }
        m_CloseCollider.gameObject.SetActive(bCloseCollider);
    }

    /// <summary>
    /// Uses the same slot switching as the definition overload, but for an item instance. A null
    /// item returns before any tip or the collider changes. Only the center case records
    /// ITEM_TIP_DB_VIEW as the center tooltip type.
    /// </summary>
    public void SetItemToolTipView(CItem Item, SItemOwner? ItemOwner, EType Type, bool bCloseCollider = false)
    {
        if (Item == null)
        {
            return;
        }
        switch (Type)
        {
            case EType.Left:
                if (m_CenterTip.gameObject.activeSelf)
                {
                    m_CenterTip.SetActiveWindow(false);
                }
                if (m_RightTip.gameObject.activeSelf)
                {
                    m_RightTip.SetActiveWindow(false);
                }

                m_LeftTip.SetActiveWindow(true);
                m_LeftTip.SetItemToolTip(Item, ItemOwner, EITEM_TOOL_TIP_TYPE.ITEM_TIP_DB_VIEW);
                break;

            case EType.Center:
                if (m_LeftTip.gameObject.activeSelf)
                {
                    m_LeftTip.SetActiveWindow(false);
                }
                if (m_RightTip.gameObject.activeSelf)
                {
                    m_RightTip.SetActiveWindow(false);
                }

                m_CenterTip.SetActiveWindow(true);
                m_CenterTip.SetItemToolTip(Item, ItemOwner, EITEM_TOOL_TIP_TYPE.ITEM_TIP_DB_VIEW);
                m_CenterToolTipType = EITEM_TOOL_TIP_TYPE.ITEM_TIP_DB_VIEW;
                break;

            case EType.Right:
                if (m_LeftTip.gameObject.activeSelf)
                {
                    m_LeftTip.SetActiveWindow(false);
                }
                if (m_CenterTip.gameObject.activeSelf)
                {
                    m_CenterTip.SetActiveWindow(false);
                }

                m_RightTip.SetActiveWindow(true);
                m_RightTip.SetItemToolTip(Item, ItemOwner, EITEM_TOOL_TIP_TYPE.ITEM_TIP_DB_VIEW);
                break;
        }
        m_CloseCollider.gameObject.SetActive(bCloseCollider);
    }

    /// <summary>
    /// Shows an item by tooltip type. The left and center tips are always hidden first, even when
    /// the item is null and the method returns, and the right tip is left as it is. Compare goes to
    /// SetItemCompare, every other listed type fills the center tip, and an unlisted type fills no
    /// tip.
    /// </summary>
    public void SetItemToolTip(CItem Item, SItemOwner? ItemOwner, EITEM_TOOL_TIP_TYPE Type, bool bCloseCollider = false)
	{
		m_LeftTip.SetActiveWindow( false );
		m_CenterTip.SetActiveWindow( false );
		if( Item == null )
		{
			return;
		}

		m_CenterToolTipType = Type;

		switch(Type)
		{
		case EITEM_TOOL_TIP_TYPE.ITEM_TIP_MAINQUEST:
			m_CenterTip.SetActiveWindow( true );
			m_CenterTip.SetItemToolTip( Item, ItemOwner, Type );
			break;
		case EITEM_TOOL_TIP_TYPE.ITEM_TIP_COMPARE:
			{
				CItem CompareItem = null;
				if( Item.ItemDef.HasValue == false )
				{
					return;
				}
				// Only items whose type is above 0 and below 20 look up a comparison item, which
				// is found from ItemLimit's Equip value. Any other type, or missing limit data,
				// leaves CompareItem null, so only the center tip shows.
				if( Item.ItemDef.Value.Type > 0 && Item.ItemDef.Value.Type < 20 )
				{
					if( Item.ItemLimit.HasValue == true )
					{
						CompareItem = Global.ItemMgr.FindItem(Item.ItemLimit.Value.Equip);
					}
				}

				SetItemCompare( Item, CompareItem, ItemOwner, Type );
			}
			break;
		case EITEM_TOOL_TIP_TYPE.ITEM_TIP_BASIC:
		case EITEM_TOOL_TIP_TYPE.ITEM_TIP_DETAIL:
		case EITEM_TOOL_TIP_TYPE.ITEM_TIP_CRAFTING_REVIEW:
		case EITEM_TOOL_TIP_TYPE.ITEM_TIP_DECOMPOSE_REVIEW:
		case EITEM_TOOL_TIP_TYPE.ITEM_TOOL_TIP_POLISHING:
		case EITEM_TOOL_TIP_TYPE.ITEM_TIP_MAIL:
        case EITEM_TOOL_TIP_TYPE.ITEM_TIP_DB_VIEW:
            case EITEM_TOOL_TIP_TYPE.ITEM_TIP_DESCENT:
            case EITEM_TOOL_TIP_TYPE.ITEM_TIP_REFORGE:
        case EITEM_TOOL_TIP_TYPE.ITEM_TOOL_TIP_ITEM_COLLECT:
		case EITEM_TOOL_TIP_TYPE.ETT_CRAFT_COSTUME:
		case EITEM_TOOL_TIP_TYPE.ETT_CRAFT:
		case EITEM_TOOL_TIP_TYPE.ETT_CRAFT_KIT:
		case EITEM_TOOL_TIP_TYPE.ETT_CRAFT_COSKIT:
		case EITEM_TOOL_TIP_TYPE.ETT_EQUIP_UNLECK:
		case EITEM_TOOL_TIP_TYPE.ETT_SOLD:
		case EITEM_TOOL_TIP_TYPE.ETT_MASONRY_WEAPON:
		case EITEM_TOOL_TIP_TYPE.ETT_MASONRY_ARMOR:
			m_CenterTip.SetActiveWindow( true );
			m_CenterTip.SetItemToolTip( Item, ItemOwner, Type );
			break;
		}
        m_CloseCollider.gameObject.SetActive(bCloseCollider);
    }

	/// <summary>
	/// Shows the item in the center tip and, when a comparison item was found, shows that item in
	/// the left tip with the extra true argument. Any type other than ITEM_TIP_COMPARE is ignored.
	/// </summary>
	void SetItemCompare(CItem Item, CItem CompareItem, SItemOwner? ItemOwner, EITEM_TOOL_TIP_TYPE Type)
	{
		if( Type != EITEM_TOOL_TIP_TYPE.ITEM_TIP_COMPARE )
		{
			return;
		}
		
		m_CenterTip.SetActiveWindow( true );
		m_CenterTip.SetItemToolTip( Item, ItemOwner, Type );

		if( CompareItem != null )
		{
			m_LeftTip.SetActiveWindow( true );
			m_LeftTip.SetItemToolTip( CompareItem, ItemOwner, Type, true );
		}
	}

	public void OnBtnClose()
	{
		Close();
	}

	/// <summary>
	/// Hooks a tutorial guide step onto the center tip. It returns the widget for the step and, for
	/// the two button steps, adds a click handler that calls FunctionName on target. Steps not
	/// listed log an error and leave widget null.
	/// </summary>
	public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out UIWidget widget)
	{
		widget = null;
		switch( step )
		{
			case EGUIDE_STEP.FIRST_COMPLETE_6:
			{
				widget = CToolTip.m_TipButtons[3].GetComponentInChildren<UIWidget>();
				EventDelegate OnGuide = new EventDelegate(target, FunctionName);
				CToolTip.m_TipButtons[3].m_Button.onClick.Add(OnGuide);
			}
			break;
			case EGUIDE_STEP.SECOND_COMPLETE_6:
			{
				widget = CToolTip.m_TipButtons[1].GetComponentInChildren<UIWidget>();
				EventDelegate OnGuide = new EventDelegate(target, FunctionName);
				// Adds the handler only while the button has exactly one click handler, so calling
				// this step twice does not stack handlers.
				if(CToolTip.m_TipButtons[1].m_Button.onClick.Count == 1)
				{
					CToolTip.m_TipButtons[1].m_Button.onClick.Add(OnGuide);
				}
			}
			break;
		case EGUIDE_STEP.FOURTH_COMPLETE_9:
		case EGUIDE_STEP.FIFTH_COMPLETE_8:
			{
				widget = CToolTip.GetComponent<UIWidget>();
			}
			break;
			
			default:
			{
				Debug.LogError("Out of Range... " + step);
			}
			return;
		}
	}

	/// <summary>
	/// For buttons 1 and 3, removes the handler at index 1, where EnableGuide's handler sits after
	/// the button's single original handler. A button with exactly one handler is left alone.
	/// </summary>
	public void DisableGuide()
	{
		if (CToolTip.m_TipButtons[1].m_Button.onClick.Count != 1)
		{
			CToolTip.m_TipButtons[1].m_Button.onClick.RemoveAt(1);
		}

		if (CToolTip.m_TipButtons[3].m_Button.onClick.Count != 1)
		{
			CToolTip.m_TipButtons[3].m_Button.onClick.RemoveAt(1);
		}
	}
}
