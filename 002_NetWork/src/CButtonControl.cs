/*
 * Wraps an NGUI button, its label, background, highlight and an on-demand lock sprite, so screens
 * set text, enabled and disabled looks, size and sprites in one place. Awake fetches the UIButton
 * and the first UILabel on the object or its children, then may fill the label from the interface
 * text table. Start remembers the button's normal sprite so SetDisabledSprite can restore it.
 * Update lets a number key fire the button's onClick handlers.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CButtonControl : MonoBehaviour
{
	public UISprite			m_Background		= null;
	public UISprite			m_Highlight			= null;
	/// <summary>
	/// Row id in the interface text table; 0 leaves the authored label text. It is stored as a
	/// double and cast to uint before the lookup.
	/// </summary>
	public double			m_InterfaceTextID	= 0;
	
	[HideInInspector]
	public UIButton			m_Button			= null;
	[HideInInspector]
	public UILabel			m_Label				= null;
	[HideInInspector]
	public object			m_TempData			= null;
    UISprite                m_LockSprite        = null;
	
	public double           m_InspectorTempData		= 0;

	public void Awake()
	{
        m_Button                    = gameObject.GetComponent<UIButton>();
		m_Label 					= gameObject.GetComponentInChildren<UILabel>();
		
		if ( m_InterfaceTextID == 0 )
		{
			return ;
		}
		
		if ( !IGlobal.DataMgr.m_bIsLoad )
		{
			Debug.LogWarning("DataMgr m_bIsLoad == false");
			return ;
		}
		
		SetText(IGlobal.DataMgr.GetInterFaceText((uint)m_InterfaceTextID));
	 }
	
    /// <summary>
    /// With bLabel false only the button state changes; otherwise the label color follows it,
    /// taking the button's disabledColor when off and the label's defaultColor when on.
    /// </summary>
    public void SetEnabled( bool bEnabled , bool bLabel = true )
    {
        m_Button.isEnabled = bEnabled;
        if( bLabel )
        {
            if( bEnabled)
            {
                if( m_Label!= null)
                    m_Label.color = m_Label.defaultColor;

            }
            else
            {
                if( m_Label!= null)
                    m_Label.color = m_Button.disabledColor;

            }
        }
    }
	public void SetText(string szText)
	{
		if ( m_Label != null )
		{
			m_Label.text = szText;
		}
	}

	/// <summary>
	/// Animates the label from its current number to Point through the TweenCountPoint on the
	/// label's object. Separators are stripped before parsing, so "1,250" reads as 1250, and an
	/// empty label counts as 0. With Point 2000 the tween runs from 1250 to 2000; with Point 1250
	/// nothing plays.
	/// </summary>
	public void SetTextTweenCountEX(double Point)
	{
		double Origin	= 0;

		if( !string.IsNullOrEmpty(m_Label.text) )
		{
			Origin = double.Parse(m_Label.text.Replace(",", string.Empty));
		}

		if ( Origin == Point )
		{
			return ;
		}

		TweenCountPoint Tween	= m_Label.gameObject.GetComponent<TweenCountPoint>();

		if (Tween == null)
		{
			Debug.LogWarning("Tween == null");
			return;
		}
		
		Tween.from	= Origin;
		Tween.to	= Point;
		Tween.ResetToBeginning();
		Tween.PlayForward();
	}
	
	public void SetText(uint InterfaceId)
	{
		if( m_Label != null )
		{
			m_Label.text = IGlobal.DataMgr.GetInterFaceText(InterfaceId);
		}
	}

	/// <summary>
	/// Makes the button look disabled without touching isEnabled, by copying disabledColor into the
	/// button's defaultColor and the label color. Undoing asks the button to cache and reset its
	/// default color and restores the label's own defaultColor.
	/// </summary>
	public void SetDisabledColor(bool bDisabled)
	{
		if (bDisabled)
		{
			m_Button.defaultColor	= m_Button.disabledColor;
			if ( m_Label != null )
            {
				m_Label.color		= m_Button.disabledColor;
			}
			m_bDisabledColor		= true;
		}
		else
		{
			m_Button.CacheDefaultColor();
			m_Button.ResetDefaultColor();
			if ( m_Label != null)
            {
				m_Label.color		= m_Label.defaultColor;
			}
			m_bDisabledColor		= false;
		}
	}

	/// <summary>
	/// The restore target is m_NormalSprite from Start, not a sprite later set through SetSprite.
	/// </summary>
	public void SetDisabledSprite(bool bDisabled)
	{
		if (bDisabled)
		{
			m_Button.normalSprite = m_Button.disabledSprite;
		}
		else
		{
			m_Button.normalSprite = m_NormalSprite;
		}
	}

	bool	m_bDisabledColor	= false;
	public bool IsDisabledColor()
	{
		return m_bDisabledColor;
	}
	
	/// <summary>
	/// Only when the atlas sprite is applied does it become the button's normal sprite, so NGUI
	/// state changes return to it.
	/// </summary>
	public virtual void SetSprite(uint AtlasId)
	{
        if( IGlobal.DataMgr.SetAtlasSprite(AtlasId, m_Background))
        {
            m_Button.normalSprite   = m_Background.spriteName;
        }
	}
	/// <summary>The number key that presses this button (key_4: the 4 key); None, no key.</summary>
	public EBtnControlKey Key = EBtnControlKey.None;

	/// <summary>
	/// A key value maps to the digit key of the same number: key_4 gives KeyCode.Alpha0 + 4. The
	/// onClick delegates run directly, and only while the button is enabled.
	/// </summary>
	void Update()
	{
		if (Key != EBtnControlKey.None && m_Button != null && m_Button.isEnabled && Input.GetKeyDown(KeyCode.Alpha0 + (int)Key))
			EventDelegate.Execute(m_Button.onClick);
	}

	string	m_NormalSprite	= null;
	public void Start()
	{
		if ( m_Button != null )
		{
			//Default Normal Sprite 를 저장해놓는다.
			m_NormalSprite = m_Button.normalSprite;
		}
	}
	
    /// <summary>
    /// The BoxCollider is resized with the background (depth 0) so the clickable area matches what
    /// is drawn; the object must carry a BoxCollider.
    /// </summary>
    public virtual void SetSize(int Width, int Height, bool bLabel = true)
    {
        m_Background.width  = Width;
        m_Background.height = Height;

        BoxCollider Collider= GetComponent<BoxCollider>();
        Collider.size       = new Vector3(Width, Height, 0);
        
        if(true == bLabel)
        {
            if ( m_Label != null )
            {
                m_Label.width = m_Background.width;
            }
        }
	}

    public void SetHighlight(bool bActive)
	{
		if ( m_Highlight != null )
		{
            GlobalUtill.GameObjectActive(m_Highlight, bActive);
		}
	}
    
	public void SetBackground(bool bActive)
	{
        if(m_Background != null)
        {
	        GlobalUtill.GameObjectActive(m_Background, bActive);
        }
	}
    
    public void SetLock(bool bActive)
    {
        if(m_LockSprite!= null)
            GlobalUtill.GameObjectActive(m_LockSprite, bActive);
    }
    
    public virtual void SetLockSprite(int Width, int Height)
    {
        SetLockSprite(74, Width, Height);
     }
    
    /// <summary>
    /// The first call creates a hidden sprite on this object two depth steps above the background;
    /// it shows only after SetLock(true). On every call where the atlas sprite is applied, the
    /// sprite is resized and centered; if the lookup fails, the earlier size and position stay.
    /// </summary>
    void SetLockSprite(uint SpriteId, int Width, int Height)
    {
         if(m_LockSprite == null)
         {
            m_LockSprite        = NGUITools.AddSprite(this.gameObject);
            if(m_LockSprite == null)
            {
                Debug.Log("Error EquipSprite");
                return ;
            }
            
            m_LockSprite.name   = "LockSprite";
            m_LockSprite.depth  =  m_Background.depth+2;
            
            m_LockSprite.gameObject.SetActive(false);
         }
             
        if(IGlobal.DataMgr.SetAtlasSprite(SpriteId, m_LockSprite) == true)
        {
            m_LockSprite.width  = Width;
            m_LockSprite.height = Height;
            m_LockSprite.pivot  = UIWidget.Pivot.Center;
            m_LockSprite.transform.localPosition = Vector3.zero;
            
        }

    }

}

/// <summary>Number keys a CButtonControl answers to (CButtonControl.Key).</summary>
public enum EBtnControlKey
{
    None = 0,
    key_4 = 4,
}
