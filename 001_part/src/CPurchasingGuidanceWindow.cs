/*
 * Shows a purchase-guidance popup for a guidance ID. The title comes from the first guidance row,
 * and one slot per row gets an icon and a product name; slots beyond the row count are hidden. The
 * left, centre and right buy buttons open the hero menu's cash shop at the category and product of
 * row 0, 1 or 2, then destroy this dynamic window. isOpenPopup pairs each display-stack push with
 * a single pop. A toggle saves the today preference through the character options.
 */
using UnityEngine;

/// <summary>
/// One display slot: its root object, name label and icon. It is serializable so that arrays of it
/// can be assigned in the Unity inspector.
/// </summary>
[System.Serializable]
public class CPurchaseList
{
    public GameObject obj;
    public UILabel purchaseName;
    public UI2DSprite icon;
}

public class CPurchasingGuidanceWindow : CWindow
{
    public UILabel m_TitleLabel;
    public UILabel m_ExplainLabel;

    public CPurchaseList[]	m_PurcahseList;

    public UIToggle			m_ToggleToday;

    /// <summary>
    /// Ensures AddDisplayWindow runs once per opening and PopDisplayStack once per closing, even if
    /// OnActive repeats.
    /// </summary>
    private bool isOpenPopup = false;
    private ushort m_SelectGuidanceID = 0;

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            Clear();

            if (!isOpenPopup)
            {
                isOpenPopup = true;
                Global.WindowMgr.AddDisplayWindow( EWINDOW_ID.ID_PURCHASINGGUIDANCE_WINDOW, this);
            }
        }
        else
        {
            if (isOpenPopup)
            {
                isOpenPopup = false;
                Global.WindowMgr.PopDisplayStack(false);
            }
        }
    }

    public override bool AndroidBackBtn()
    {        
        // When the popup is open, the Android back button shows the first notice popup and clears
        // the flag without popping the display stack, then destroys the window.
        if (isOpenPopup)
        {
            Global.NoticePopupMgr.ShowFirstPopup();
            isOpenPopup = false;
        }
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_PURCHASINGGUIDANCE_WINDOW);
        return true;
    }

    private void Clear()
    {

    }

    private void Close()
    {
        SetActiveWindow(false);
        Global.NoticePopupMgr.ShowFirstPopup();
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_PURCHASINGGUIDANCE_WINDOW);
    }

    public void ShowGuidance(ushort GuidanceID)
    {
        m_SelectGuidanceID = GuidanceID;
        var nGuidance = IGlobal.DataMgr.GetPurchasingGuidance(GuidanceID);

		// The title always uses row 0, so the guidance ID must map to at least one row.
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText( nGuidance[0].GroupNameID);

        for( int i = 0; i < m_PurcahseList.Length; ++i)
        {
            // Rows fill slots in order. For example, two rows with three slots show slots 0 and 1
            // and hide slot 2.
            if( i < nGuidance.Count)
            {
                if( !m_PurcahseList[i].obj.activeSelf )
                {
                    m_PurcahseList[i].obj.SetActive( true);
                }

                IGlobal.DataMgr.SetAtlasSprite2D( nGuidance[i].IconID, m_PurcahseList[i].icon, true);

                var nCashProduct = IGlobal.DataMgr.GetCashProduct( nGuidance[i].CashProductID);
                // The name is written only if the cash product exists; otherwise the label keeps
                // whatever text it had.
                if( nCashProduct.HasValue )
                {
                    m_PurcahseList[i].purchaseName.text = IGlobal.DataMgr.GetNameText( nCashProduct.Value.NameId);
                }
            }
            else
            {
				if( m_PurcahseList[i].obj.activeSelf )
				{
					m_PurcahseList[i].obj.SetActive( false);
				}
            }
        }
    }

    public void OnBtnClose()
    {
		// Close hides and destroys the window; the character options are saved afterwards.
		Close();
        Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
        Global.NoticePopupMgr.ShowFirstPopup();
    }

    /// <summary>
    /// Prefers the active hero menu and falls back to the dynamic one, activating it if it is
    /// hidden. It returns null when neither exists, and callers then skip the shop.
    /// </summary>
    private CHeroMenuWindow ShowHeroWin()
    {
        CHeroMenuWindow pWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

        if (null == pWin )
            pWin = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

        if (null == pWin)
            return null;

        if ( !pWin.IsActive() )
            pWin.SetActiveWindow(true);

        return pWin;
    }

    /// <summary>
    /// Uses row 0. The guidance window is destroyed even if no hero menu was found.
    /// </summary>
    public void OnBtnBuyLeft()
    {
        var nGuidance = IGlobal.DataMgr.GetPurchasingGuidance(m_SelectGuidanceID);
        var pWin = ShowHeroWin();
        if (pWin != null)
        {
            pWin.OnShowCashShopbyCategoryPosition((ECASHSHOP_CATEGORY_TYPE)nGuidance[0].ShopCatergoryID, nGuidance[0].CashProductID);
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_PURCHASINGGUIDANCE_WINDOW);
    }

    public void OnBtnBuyCenter()
    {
        var nGuidance = IGlobal.DataMgr.GetPurchasingGuidance(m_SelectGuidanceID);
        var pWin = ShowHeroWin();
        if (pWin != null)
        {
            pWin.OnShowCashShopbyCategoryPosition((ECASHSHOP_CATEGORY_TYPE)nGuidance[1].ShopCatergoryID, nGuidance[1].CashProductID);
        }

        Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.ID_PURCHASINGGUIDANCE_WINDOW);
    }

    public void OnBtnBuyRight()
    {
        var nGuidance = IGlobal.DataMgr.GetPurchasingGuidance(m_SelectGuidanceID);
        var pWin = ShowHeroWin();
        if (pWin != null)
        {
            pWin.OnShowCashShopbyCategoryPosition((ECASHSHOP_CATEGORY_TYPE)nGuidance[2].ShopCatergoryID, nGuidance[2].CashProductID);
        }
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_PURCHASINGGUIDANCE_WINDOW);
    }

    public void OnTodayOnOff()
    {
        // Saves the toggle's current state as the purchasing-guidance option.
        if( m_ToggleToday.value)
        {
            Global.GameMgr.m_GameConfig.m_CharacterOption.SavePurchasingGuidance(true);
        }
        else
        {
            Global.GameMgr.m_GameConfig.m_CharacterOption.SavePurchasingGuidance(false);
        }
    }
}
