/*
 * Lists languages: the label and the prompt both use patch text 30000 plus the language enum, so
 * value 2 reads id 30002, and SetLanguage runs only after the player confirms.
 */
using UnityEngine;

public class CLanguageSelectCell : UIReuseScrollViewCell
{
	public UILabel m_Label;

	CLanguageSelectCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CLanguageSelectCellData;

		m_Label.text = IGlobal.DataMgr.GetPatchText((uint)(30000 + (int)m_Data.m_Type));
	}

	public void OnButtonClick()
	{
		CLanguageSelectWindow win = Global.WindowMgr.GetDynamicWindow<CLanguageSelectWindow>(EWINDOW_ID.Window_Language);
		if (null != win)
		{
			string szMsg = null;

			// Fields with id 1000 or above get prompt 29999 and lower ones 29998; if the language
			// window is missing, no prompt appears.
			if (Global.SceneMgr.CurrentFieldID >= 1000)
			{
				szMsg = string.Format(IGlobal.DataMgr.GetPatchText(29999), IGlobal.DataMgr.GetPatchText((uint)(30000 + (int)m_Data.m_Type)));
			}
			else
			{
				szMsg = string.Format(IGlobal.DataMgr.GetPatchText(29998), IGlobal.DataMgr.GetPatchText((uint)(30000 + (int)m_Data.m_Type)));
			}

			Global.WindowMgr.CreateMsgBox(szMsg, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, win, delegate(bool b)
			{
				if (b == true)
				{
					win.SetLanguage(m_Data.m_Type);
				}
			});
		}
	}
}
