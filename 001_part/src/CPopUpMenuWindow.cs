/*
 * Builds a vertical popup menu from an array of SPopUpMenuBtn entries and places it either at the
 * last UI event position, kept inside the screen, or over a target transform plus an offset. Each
 * entry becomes a button cloned from m_PopUpButtonPrefab under m_BackWindow, stacked downward,
 * with the entry stored in the button's m_TempData. A click hides the menu and then runs that
 * entry's ClickCallBack. Showing the menu registers it as a display popup and takes a panel depth
 * from the window manager's popup counter. Hiding it pops the display stack, decrements that
 * counter and destroys the dynamic window.
 */
using UnityEngine;

public class CPopUpMenuWindow : CWindow
{
	public UIWidget	m_BackWindow;

	public GameObject m_PopUpButtonPrefab;

	private UIPanel m_WindowPanel;

	protected override void InitWindow()
	{
		// OnActive writes this panel's depth when the window is shown, so the panel must be cached
		// here first.
		m_WindowPanel = gameObject.GetComponent<UIPanel>();
	}

	public override void SetActiveWindow( bool bActive)
	{
		base.SetActiveWindow( bActive);

		if( bActive)
		{
			Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.POPUP_POPUPMENU, null);
		}
		else
		{
			Global.WindowMgr.PopDisplayStack( false, EWINDOW_ID.POPUP_POPUPMENU);
		}
	}

	public override void OnActive( bool bActive)
	{
		base.OnActive( bActive);

		if( bActive == false)
		{
			Global.WindowMgr.DecPopupCount( this);
			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.POPUP_POPUPMENU);
		}
		else
		{
			// The depth comes from the manager's popup counter, which OnActive gives back through
			// DecPopupCount when the window is hidden.
			m_WindowPanel.depth = Global.WindowMgr.IncPopupCount( this);
		}
	}

	public void OnClose()
	{
		SetActiveWindow( false);
	}

	void SetPosition( Vector3 Size, Vector2 Pos)
	{
		// 창의 크기보다 밖으로 못나가게 한다.

		Camera Cam = Global.WindowMgr.PopUp_Root.m_PopupCamera;
		if( Cam != null)
		{
			// Turns the pixel position into a 0..1 viewport position, so that it can be passed to
			// ViewportToWorldPoint below; for example x = 640 on a 1280-wide screen gives 0.5.
			Pos.x = Mathf.Clamp01( Pos.x / Screen.width) ;
			Pos.y = Mathf.Clamp01( Pos.y / Screen.height) ;

			float ParentScale = Cam.orthographicSize / m_BackWindow.transform.parent.lossyScale.y;
			float UIRoot = (Screen.height * 0.5f) / ParentScale;

			// The menu's pixel size is scaled into viewport units, and the menu hangs right and
			// down from Pos. So x is capped at 1 minus the width and y is floored at the height:
			// with a width of 0.2, an x of 0.9 becomes 0.8.
			Vector2 BtnSize = new Vector2( UIRoot * Size.x / Screen.width, UIRoot * Size.y / Screen.height);

			// 아래의 클램프 때문에 약간의 오차가 생김, 위도 마찬
			Pos.x = Mathf.Min( Pos.x, 1.0f - BtnSize.x);
			Pos.y = Mathf.Max( Pos.y, BtnSize.y);

			m_BackWindow.transform.position = Cam.ViewportToWorldPoint( Pos);

			{
				// 소숫점 반올림
				Pos = m_BackWindow.transform.localPosition;
				// Rounds the local position to whole units after the world-to-local conversion.
				Pos.x = Mathf.Round( Pos.x);
				Pos.y = Mathf.Round( Pos.y);
				m_BackWindow.transform.localPosition = Pos;
			}
		}
	}

	public void SetPopUpMenu( SPopUpMenuBtn[] Event, Vector2 BtnSize, string Atlas = null, string SpriteName = null)
	{
		// The click position is read at entry and used as the menu's anchor once every button has
		// been built.
		Vector2 MousePos = UICamera.lastEventPosition;

		if( m_PopUpButtonPrefab == null)
		{
			// 팝업버튼이 셋팅되지 않음
			return ;
		}

		// The first button's centre sits half a button height below the top, and each later one
		// steps down by its height plus a 2-unit gap. With a height of 40 the centres are at -20,
		// -62 and -104; the division is integer, so 41 also starts at -20.
		int Y = (int)BtnSize.y / 2 * -1;
		int Addy = -((int)BtnSize.y + 2);
		
		m_BackWindow.width = (int)BtnSize.x + 10;			// 버튼좌우 여유사이즈
		m_BackWindow.height = 0;

		// 각 Event
		for( int i = 0; i < Event.Length; ++i)
		{
			GameObject PopupButtonObj = NGUITools.AddChild( m_BackWindow.gameObject, m_PopUpButtonPrefab);
			CButtonControl ButtControl = PopupButtonObj.GetComponent<CButtonControl>();
			// If the prefab has no CButtonControl, the new instance is destroyed and the method
			// returns before positioning, and any buttons already added are kept.
			if( ButtControl == null)
			{
				Destroy( PopupButtonObj);
				return ;
			}

			// 버튼배경
			if( Atlas != null && SpriteName != null)
			{
				ButtControl.m_Background.atlas = IGlobal.ResMgr.LoadUIAtlas( Atlas);
				ButtControl.m_Background.spriteName = SpriteName;
			}

			ButtControl.SetSize( (int)BtnSize.x, (int)BtnSize.y, false);
			ButtControl.transform.localPosition = new Vector3( 0, Y, 0.0f);
			Y += Addy;
			// The height grows by the button height plus 2 for each button: three 40-high buttons
			// give 126, and SetPosition then gets 136 with the margin added below.
			m_BackWindow.height += (int)BtnSize.y + 2;

			PopupButtonObj.gameObject.SetActive( true);
			ButtControl.m_TempData = Event[i];

			ButtControl.SetText( Event[i].InterfaceMsgID);


			// The handler is bound by name, with this button's control as its argument, so
			// OnButtonClick can read back the entry stored in m_TempData.
			EventDelegate Delegate = new EventDelegate( this, "OnButtonClick");
			Delegate.parameters[0] = Global.WindowMgr.MakeParameter( ButtControl, typeof( CButtonControl));
			EventDelegate.Add( ButtControl.GetComponent<UIButton>().onClick, Delegate);
		}

		Vector3 BackSize;
		BackSize.x = m_BackWindow.width;
		BackSize.y = m_BackWindow.height + 10;
		BackSize.z = 0;

		SetPosition( BackSize, MousePos);
	}

	/// <summary>
	/// Builds the same button layout as the overload above, but places the menu by overlaying it on
	/// Target and shifting its local position by Offset, without reading the click position.
	/// </summary>
	public void SetPopUpMenu( SPopUpMenuBtn[] Event, Vector2 BtnSize, Transform Target, Vector3 Offset, string Atlas = null, string SpriteName = null)
	{
		if( m_PopUpButtonPrefab == null)
		{
			// 팝업버튼이 셋팅되지 않음
			return ;
		}

		int Y = (int)BtnSize.y / 2 * -1;
		int Addy = -((int)BtnSize.y + 2);
		
		m_BackWindow.width = (int)BtnSize.x + 10;			// 버튼좌우 여유사이즈
		m_BackWindow.height = 0;

		// 각 Event
		for( int i = 0; i < Event.Length; ++i)
		{
			GameObject PopupButtonObj = NGUITools.AddChild( m_BackWindow.gameObject, m_PopUpButtonPrefab);
			CButtonControl ButtControl = PopupButtonObj.GetComponent<CButtonControl>();
			if( ButtControl == null)
			{
				Destroy( PopupButtonObj);
				return ;
			}

			// 버튼배경
			if( Atlas != null && SpriteName != null)
			{
				ButtControl.m_Background.atlas = IGlobal.ResMgr.LoadUIAtlas( Atlas);
				ButtControl.m_Background.spriteName = SpriteName;
			}

			ButtControl.SetSize( (int)BtnSize.x, (int)BtnSize.y, false);
			ButtControl.transform.localPosition = new Vector3( 0, Y, 0.0f);
			Y += Addy;
			m_BackWindow.height += (int)BtnSize.y + 2;

			PopupButtonObj.gameObject.SetActive( true);
			ButtControl.m_TempData = Event[i];

			ButtControl.SetText( Event[i].InterfaceMsgID);

			EventDelegate Delegate = new EventDelegate( this, "OnButtonClick");
			Delegate.parameters[0] = Global.WindowMgr.MakeParameter( ButtControl, typeof( CButtonControl));
			EventDelegate.Add( ButtControl.GetComponent<UIButton>().onClick, Delegate);
		}

		// Target위치에 오너라이이션으로 맞춤.
		NGUIMath.OverlayPosition( m_BackWindow.transform, Target);
		Vector3 Pos = m_BackWindow.transform.localPosition;
		Pos += Offset;
		m_BackWindow.transform.localPosition = Pos;
	}

	public void OnButtonClick(CButtonControl ButtonControl)
	{
		// The menu is hidden before the callback runs. The cast relies on m_TempData holding the
		// SPopUpMenuBtn that SetPopUpMenu stored.
		SetActiveWindow( false);

		((SPopUpMenuBtn)ButtonControl.m_TempData).ClickCallBack();
	}
}
