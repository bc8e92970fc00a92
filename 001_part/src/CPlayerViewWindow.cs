using UnityEngine;

/// <summary>
/// Cycles the camera through the characters queued with AddView, one per SetNextObjectView call,
/// skipping entries that are 0, missing or dead.
/// </summary>
public class CPlayerViewWindow :CWindow
{
	public UILabel	m_SubText;
	int m_ViewCount;

	System.Collections.Generic.List<ulong> m_ViewIdx = new System.Collections.Generic.List<ulong>();

	protected override void InitWindow()
	{
	}


	public override void OnActive( bool bActive)
	{
		base.OnActive( bActive);
		if( bActive)
		{
			// player뷰상태로 만든다.

			if( Global.HERO != null)
			{
				Global.HERO.ObjectState.IsPlayerView = true;
			}
		}
		else
		{
			// player뷰상태를 끈다.
			if( Global.CurrentCamera != null)
			{
				Global.CurrentCamera.TargetSearch = true;
			}

			if( Global.HERO != null)
			{
				Global.HERO.ObjectState.IsPlayerView = false;
			}
		}
	}

	// 다음시야 버튼
	public void OnNextButton()
	{
		SetNextObjectView();
	}

	public void DeleteAll()
	{
		m_ViewIdx.Clear();
	}

	public void AddView( ulong CharacterIdx)
	{
		m_ViewIdx.Add( CharacterIdx);
	}

	public void SetText( string str)
	{
		m_SubText.text = str;
	}

	public void SetNextObjectView()
	{
		Global.CurrentCamera.Target = null;
		Global.CurrentCamera.TargetSearch = false;
		if( Global.HERO != null)
		{
			Global.HERO.ObjectState.IsPlayerView = true;
		}

		// Wraps to the start once the list is exhausted or was cleared under the index; an empty
		// list stays at 0 and leaves the camera without a target.
		if( m_ViewCount >= m_ViewIdx.Count)
		{
			m_ViewCount  = 0;
		}

		bool bSearchOk = true;				// 카메라의 타겟을 못 찾았나?
		for( int i = m_ViewCount; i < m_ViewIdx.Count; ++i)
		{
			ulong Character = m_ViewIdx[i];

			if( Character != 0)
			{
				CCharacter Obj = Global.ObjectMgr.GetObjectByCharacterIdx( Character);
				if ( Obj != null && Obj.Unit != null && !Obj.ObjectState.IsDie )
				{
					Global.CurrentCamera.Target = Obj.Unit.UnitTransform;
					// Stores the slot after the match, so the next call resumes one past it; for a
					// list of 3 holding a match at 1, the next search starts at 2.
					m_ViewCount = i;
					++m_ViewCount;
					bSearchOk = false;
					break;
				}

				bSearchOk = true;
			}
		}

		// Set when no entry from the current index onward gave a viewable character, so the next
		// call restarts from the first slot instead of leaving the camera targetless at the tail.
		if( bSearchOk == true)
		{
			// 처음부터 다시찾는다.
			m_ViewCount = 0;
		}
	}
}
