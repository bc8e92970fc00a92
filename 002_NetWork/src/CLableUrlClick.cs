/*
 * On click, finds the link under the last UICamera touch point in m_Target. Depending on m_Type,
 * it opens the link with Application.OpenURL or sends it as OnUrlClick to m_SendMessageTarget.
 */
using UnityEngine;

public class CLableUrlClick : MonoBehaviour
{
	public UILabel				m_Target			= null;
	public GameObject			m_SendMessageTarget = null;
	public enum EType
	{
		Url,
		SendMessage,
	}
	
	public EType				m_Type				= EType.Url;
	private void OnClick()
	{
		if ( m_Target != null )
		{
			string Url = m_Target.GetUrlAtPosition( UICamera.lastWorldPosition );
			if ( !string.IsNullOrEmpty(Url) )
			{
				switch (m_Type)
				{
				case EType.Url:
					Application.OpenURL(Url);
					break;
				case EType.SendMessage:
					if ( m_SendMessageTarget != null )
					{
						m_SendMessageTarget.SendMessage("OnUrlClick", Url, SendMessageOptions.DontRequireReceiver);
					}
					break;
				default:
					break;
				}
			}
		}
	}
}
