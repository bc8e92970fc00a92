/*
 * Shows a language picker built from GlobalLocal's list. Picking a language saves it to the
 * options, makes it current and reloads the patch text. In a field with ID 1000 or above it also
 * reloads dynamic text, returns to login and destroys the dynamic windows; otherwise the callback
 * gets true. Closing gives the callback false. Both paths pop the popup from the display stack and
 * destroy this window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class CLanguageSelectWindow : CWindow
{
    public UILabel m_Label;
    public UIReuseGrid m_Grid;
    public GameObject m_CloseBtn;
    private Action<bool> m_CallBack = null;
 
    protected override void InitWindow()
    {
        m_Grid.InitData(null);

        m_Label.text = IGlobal.DataMgr.GetPatchText(30000);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // The list is rebuilt and the popup pushed onto the display stack on every activation.
        if (bActive == true)
        {
            AddData();
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.Window_Language, null);
        }
    }

    /// <summary>
    /// SetActive is called only when the state would actually change.
    /// </summary>
    public void SetCloseBtn(bool bActive)
    {
        if(bActive == true)
        {
            if(m_CloseBtn.gameObject.activeSelf == false)
            {
                m_CloseBtn.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_CloseBtn.gameObject.activeSelf == true)
            {
                m_CloseBtn.gameObject.SetActive(false);
            }
        }
    }
    public void AddData()
    {
        m_Grid.ClearItem(false);

        ELANGUAGE_TYPE[] List = GlobalLocal.GetLanguageList();
        for (int i = 0; i < List.Length; ++i)
        {
            CLanguageSelectCellData Cell = new CLanguageSelectCellData();
            Cell.m_Type = List[i];
            m_Grid.AddItem(Cell, false);
        }

        m_Grid.UpdateAllCellData();
    }

    public void OnCloseBtn()
    {
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.Window_Language);

        if (m_CallBack != null)
        {
            m_CallBack.Invoke(false);
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.Window_Language);
    }

    public void SetCallBack(Action<bool> CallBack)
    {
        m_CallBack = CallBack;
    }
    public void SetLanguage(ELANGUAGE_TYPE Type)
    {
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.Window_Language);

        // The option is stored and saved first, then read back to set the current language, so the
        // saved and current values agree.
        Global.GameMgr.m_Option.Language = (int)Type;
        Global.GameMgr.m_Option.SaveLanguage();

        GlobalLocal.SetSelectLanguage(Global.GameMgr.m_Option.Language);

        // 리스트 변경
        IGlobal.DataMgr.LoadPatchTextList(GlobalLocal.SelectLanguage);

        //게임중이면 리로딩
        if (Global.SceneMgr.CurrentFieldID >= 1000)
        {
            IGlobal.DataMgr.LoadAssetDynamicText_All();
            Global.GameMgr.BackToLogin(true);

            // 설정창 닫기
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GameOptionWindow);
            // the windows built in the old language are built again in the new one
            Global.WindowMgr.DestroyDynamicWindowAll();
        }
        else
        {
            if (m_CallBack != null)
            {
                m_CallBack.Invoke(true);
            }
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.Window_Language);
    }
}
