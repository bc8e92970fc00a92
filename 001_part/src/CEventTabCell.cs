/*
 * Draws one tab of an event window in one of two ways: as a text button, or, when the data is
 * flagged as a URL, as an image loaded from the title string. The selection highlight and the new
 * marker follow the data. A click asks the owning window to select this tab. Each branch sets the
 * visibility of every widget it uses, so a recycled cell shows nothing left over from the other
 * mode.
 */
using UnityEngine;
using System;

public class CEventTabCell : UIReuseScrollViewCell
{
    public UISprite m_Back;
    public UITexture m_TextureBack;
    public UILabel m_NameLabel;
    public UISprite m_Highlight;
    public UISprite m_Highlight2;
	public UISprite m_New;

    CEventTabCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CEventTabCellData;
        if (m_Data.m_bUrl)
        {
            GlobalUtill.GameObjectActive(m_Back.gameObject, false);
            GlobalUtill.GameObjectActive(m_Highlight.gameObject, false);
            GlobalUtill.GameObjectActive(m_NameLabel.gameObject, false);
            GlobalUtill.GameObjectActive(m_New.gameObject, false);
            GlobalUtill.GameObjectActive(m_TextureBack.gameObject, true);
            // In URL mode m_Title holds the image address rather than text.
            CNetTextureManager.Instance.LoadTexture(m_Data.m_Title, false, (string url, Texture2D texture) => 
                {
                    // The callback may arrive after the cell has been rebound. Comparing the URL
                    // with the current m_Title drops a texture meant for an earlier row.
                    if(String.Equals(url, m_Data.m_Title))
                    {
                        m_TextureBack.mainTexture = texture;
                    }
                }      
            );
            // URL tabs show selection with m_Highlight2, and text tabs use m_Highlight.
            GlobalUtill.GameObjectActive(m_Highlight2.gameObject, m_Data.m_Select);
		    GlobalUtill.GameObjectActive(m_New.gameObject, m_Data.m_New);
        }
        else
        {
            GlobalUtill.GameObjectActive(m_Back.gameObject, true);
            GlobalUtill.GameObjectActive(m_Highlight.gameObject, m_Data.m_Select);
            GlobalUtill.GameObjectActive(m_NameLabel.gameObject, true);
            GlobalUtill.GameObjectActive(m_TextureBack.gameObject, false);
            GlobalUtill.GameObjectActive(m_Highlight2.gameObject, false);
            m_NameLabel.text = m_Data.m_Title;
            GlobalUtill.GameObjectActive(m_Highlight.gameObject, m_Data.m_Select);
		    GlobalUtill.GameObjectActive(m_New.gameObject, m_Data.m_New);
        }

    }

    public void OnClick()
    {
        // Does nothing when no window is attached to the data.
        if (m_Data.m_Win != null)
        {
            m_Data.m_Win.SelectCell_TabBtn(m_Data);
        }
    }
}
