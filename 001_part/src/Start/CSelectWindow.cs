using PacketDataDef;
using UnityEngine;

/// <summary>
/// The character select screen: the account's characters on this server (ANS_CHARACTERLIST), the
/// chosen one's name, class and level, and the buttons to start, create, delete and go back. Start
/// loads the chosen hero (ANS_CHARACTERINFO answers with SetNextMap and CheckSelectInfo), which
/// then enters its field.
/// </summary>
public class CSelectWindow : CWindow
{
    public GameObject m_Grid;
    public UIButton m_CellPrefab;           // inactive template: UIButton with a UILabel child "Label"
    public UILabel m_NameLabel;
    public UILabel m_ClassLabel;
    public UILabel m_LevLabel;
    public UILabel m_MapLabel;
    public CButtonControl m_StartBtn;
    public UIButton m_CreateBtn;
    public UIButton m_DeleteBtn;
    public UIButton m_BackBtn;

    const uint TEXT_DELETE = 3181;      // "Delete {0}?"

    CHARACTERLIST_INFO[] m_Characters = null;
    ushort m_NextMap = 0;

    protected override void InitWindow()
    {
        base.InitWindow();
        m_CellPrefab.gameObject.SetActive(false);
        EventDelegate.Add(m_StartBtn.GetComponent<UIButton>().onClick, OnStartBtnClick);
        EventDelegate.Add(m_CreateBtn.onClick, OnCreateBtnClick);
        EventDelegate.Add(m_DeleteBtn.onClick, OnDeleteBtnClick);
        EventDelegate.Add(m_BackBtn.onClick, OnBackBtnClick);
    }

    public void SetCharacters(CHARACTERLIST_INFO[] Characters)
    {
        m_Characters = Characters;

        for (int i = m_Grid.transform.childCount - 1; i >= 0; --i)
        {
            Transform Child = m_Grid.transform.GetChild(i);
            if (Child != m_CellPrefab.transform)
                Destroy(Child.gameObject);
        }

        if (Characters == null)
            return;

        for (int i = 0; i < Characters.Length; ++i)
        {
            GameObject Obj = Instantiate(m_CellPrefab.gameObject);
            Obj.name = "Character" + i;
            Obj.transform.SetParent(m_Grid.transform, false);
            Obj.SetActive(true);

            // The list may be rebuilt while the window is hidden (under the create window).
            UILabel Label = Obj.GetComponentInChildren<UILabel>(true);
            if (Label != null)
                Label.text = string.Format("{0} Lv.{1}", Characters[i].szName, Characters[i].Lev);

            int Index = i;
            UIButton Cell = Obj.GetComponent<UIButton>();
            Cell.onClick.Clear();
            EventDelegate.Add(Cell.onClick, () => OnCharacterClick(Index));
        }
    }

    public void OnCharacterClick(int Index)
    {
        if (m_Characters == null || Index < 0 || Index >= m_Characters.Length)
            return;

        CHARACTERLIST_INFO Info = m_Characters[Index];
        Global.SelectMgr.SelectCharacterIdx(Info.Idx);
        Global.SelectMgr.CreateModel(Index);
        SetHeorInFo(Info.Race, Info.Class, Info.szName, Info.Lev);
    }

    public void SetHeorInFo(ushort Race, ushort Class, string Name, ushort Lev)
    {
        m_NameLabel.text = Name;
        m_ClassLabel.text = CCreateWindow.RaceClassText(Race, Class);
        m_LevLabel.text = string.Format("Lv.{0}", Lev);
        ulong Idx = Global.SelectMgr.GetSelectCharacterIdx();
        int Index = m_Characters == null ? -1 : System.Array.FindIndex(m_Characters, c => c.Idx == Idx);
        m_MapLabel.text = Index < 0 ? string.Empty : MapName(m_Characters[Index].FieldId);
        m_StartBtn.SetEnabled(true, true);
        m_DeleteBtn.isEnabled = true;
    }

    /// <summary>Loads the chosen hero; the start button stays off until the answer.</summary>
    public void OnStartBtnClick()
    {
        ulong Idx = Global.SelectMgr.GetSelectCharacterIdx();
        if (Idx == 0 || Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN))
            return;

        m_StartBtn.SetEnabled(false, true);
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqCharacterInfo(Idx);
    }

    /// <summary>The loaded hero stands on this field.</summary>
    public void SetNextMap(ushort FieldId)
    {
        m_NextMap = FieldId;
        m_MapLabel.text = MapName(FieldId);
    }

    static string MapName(ushort FieldId)
    {
        SFieldDEF? Def = IGlobal.DataMgr.GetFieldDef(FieldId);
        return Def != null ? IGlobal.DataMgr.GetNameText(Def.Value.NameId) : FieldId.ToString();
    }

    /// <summary>The hero is loaded: keeps its data and enters its field.</summary>
    public void CheckSelectInfo()
    {
        if (m_NextMap == 0 || Global.HERO == null)
            return;

        ulong Idx = Global.SelectMgr.GetSelectCharacterIdx();
        Global.GameMgr.LoadCharacterData(Idx);
        Global.SelectMgr.DeleteModel();

        ushort Field = m_NextMap;
        m_NextMap = 0;
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_SELECT_WINDOW);
        Global.SceneMgr.LoadLevel_Scene(Field, false);
    }

    public void OnCreateBtnClick()
    {
        SetActiveWindow(false);
        Global.WindowMgr.GetDynamicWindow<CCreateWindow>(EWINDOW_ID.CreateWindow);
    }

    public void OnDeleteBtnClick()
    {
        ulong Idx = Global.SelectMgr.GetSelectCharacterIdx();
        if (Idx == 0)
            return;

        string Name = m_NameLabel.text;
        Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_DELETE), Name), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, this, (bool bResult) =>
        {
            if (!bResult)
                return;
            Global.WindowMgr.WaitingWindow.Play(true, true);
            Global.SelectMgr.SelectCharacterIdx(Idx);   // kept as the previous selection: a refused delete rolls back to it
            Global.NetworkMgr.ReqDeleteCharacter(Idx);
        });
    }

    /// <summary>The server deleted the chosen character: it leaves the list.</summary>
    public void DeleteCharacter()
    {
        ulong Idx = Global.SelectMgr.GetSelectCharacterIdx();
        if (m_Characters != null)
            m_Characters = System.Array.FindAll(m_Characters, c => c.Idx != Idx);
        SetCharacters(m_Characters);
        Global.SelectMgr.SelectCharacterIdx(0);
        m_NameLabel.text = string.Empty;
        m_ClassLabel.text = string.Empty;
        m_LevLabel.text = string.Empty;
        m_MapLabel.text = string.Empty;
        m_StartBtn.SetEnabled(false, true);
        m_DeleteBtn.isEnabled = false;
    }

    /// <summary>Back key or back button: leaves the server for the login screen.</summary>
    public void OnBackBtnClick()
    {
        Global.GameMgr.BackToLogin(false);
    }

    public override bool AndroidBackBtn()
    {
        OnBackBtnClick();
        return true;
    }
}
