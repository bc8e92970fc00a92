/*
 * Fills a UILabel from the interface text table by id. When Start finds a nonzero id it sets the
 * text and removes this component; with id 0 it stays, so SetInterFaceText can set text later.
 */
using UnityEngine;


public class CLabelControl : MonoBehaviour 
{
	public double		m_InterfaceTextID	= 0;
	UILabel				m_Label				= null;
	
	void Start() 
	{
		m_Label = gameObject.GetComponent<UILabel>();
      if (m_Label != null)
      {
		string szText = IGlobal.DataMgr.GetInterFaceText((uint)m_InterfaceTextID);
		m_Label.text	= szText;

		if ( m_InterfaceTextID != 0 )
		{
			Destroy(GetComponent<CLabelControl>());
				}
			}
			else
			{
			Debug.LogError("m_Label == null");
			}
	}
	
	
	public void SetInterFaceText(uint InterfaceTextID)
	{
		m_InterfaceTextID	= InterfaceTextID;
		
		if(m_Label == null)
			m_Label = gameObject.GetComponent<UILabel>();
		
		if(m_Label!=null && m_InterfaceTextID != 0)
		{
			string szText = IGlobal.DataMgr.GetInterFaceText((uint)m_InterfaceTextID);
			m_Label.text = szText;
		}
	}
}
