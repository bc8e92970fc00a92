/*
 * Shows a popup list from which the player picks one item. The caller fills it with InitData and
 * one AddData per item, then sets a callback. OnOk hands the selected data object, or null if
 * nothing is selected, to that callback and destroys the window. isOpenPopup makes sure the window
 * is pushed onto the display stack once and popped once, whether it closes by deactivation, OK or
 * the close button.
 */
using System;
using PacketDataDef;

public class CItemSelectWindow : CWindow
{
    public UILabel m_Label;
    public UIReuseGrid m_Grid;
    private object m_SelectData = null;
    private Action<object> m_CallBack = null;
    bool isOpenPopup = false;

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == true)
        {
            if (isOpenPopup == false)
            {
                isOpenPopup = true;
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.eWINDOW_ID_ITEM_SELECT, null);
            }
        }
        else
        {
            if (isOpenPopup == true)
            {
                isOpenPopup = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.eWINDOW_ID_ITEM_SELECT);
            }
        }
    }

    public void InitData(string Text)
    {
        m_Grid.ClearItem(false);
        m_Label.text = Text;
    }

    public void AddData(ushort ItemType, ushort ItemId, long Amount, object Data)
    {
        CItemSelectCellData Cell = new CItemSelectCellData();
        Cell.m_ItemType = ItemType;
        Cell.m_ItemId = ItemId;
        Cell.m_Amount = Amount;
        Cell.m_Win = this;
        Cell.m_bSelect = false;
        Cell.m_Data = Data;
        m_Grid.AddItem(Cell, true);

        // The first item added is selected at once, so a list of one item needs no click.
        if(m_Grid.DataList.Count == 1)
        {
            SelectItem(0, Cell.m_Data);
        }
    }

    public void OnCloseBtn()
    {
        if (isOpenPopup == true)
        {
            isOpenPopup = false;
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.eWINDOW_ID_ITEM_SELECT);
        }
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.eWINDOW_ID_ITEM_SELECT);
    }

    public void SetCallBack(Action<object> CallBack)
    {
        m_CallBack = CallBack;
    }

    /// <summary>
    /// Clicking the data that is already selected (compared by Equals) clears every mark and the
    /// selection. Any other click marks only the cell at IDX and stores its data.
    /// </summary>
    public void SelectItem(int IDX, object Data)
    {
        if (m_SelectData != null && m_SelectData.Equals(Data) == true)
        {
            m_SelectData = null;
            for (int i = 0; i < m_Grid.DataList.Count; ++i)
            {
                CItemSelectCellData Cell = m_Grid.DataList[i] as CItemSelectCellData;
                Cell.m_bSelect = false;
            }
        }
        else
        {
            m_SelectData = Data;
            for (int i = 0; i < m_Grid.DataList.Count; ++i)
            {
                CItemSelectCellData Cell = m_Grid.DataList[i] as CItemSelectCellData;
                Cell.m_bSelect = (i == IDX) ? true : false;
            }
        }
        m_Grid.UpdateAllCellData();
    }

    public void OnOk()
    {
        m_CallBack.Invoke(m_SelectData);
        if (isOpenPopup == true)
        {
            isOpenPopup = false;
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.eWINDOW_ID_ITEM_SELECT);
        }
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.eWINDOW_ID_ITEM_SELECT);
    }
}
