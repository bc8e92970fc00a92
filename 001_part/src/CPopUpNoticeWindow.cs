/*
 * Shows stacked timed notices. Each AddPopUpNotice clones the prefab under m_PopUpNoticePos with
 * the given text, gives it a four-second lifetime and re-tweens every live notice to its slot. A
 * coroutine polls every half second, destroys expired notices, re-tweens the rest and ends after
 * the list has emptied. m_bPopUpNoticeCheck records whether that loop should run, so OnActive can
 * restart it when the window is shown again.
 */
using UnityEngine;
using System.Collections;

public class CPopUpNoticeWindow : CWindow
{
	public GameObject			m_PopUpNotice;
	public GameObject			m_PopUpNoticePos;
	public GameObject			m_PopUpNotice_Prefab;

	/// <summary>
	/// True while the polling coroutine should keep looping. AddPopUpNotice sets it, and the
	/// coroutine clears it once no notices remain.
	/// </summary>
	bool						m_bPopUpNoticeCheck = false;

    /// <summary>
    /// A struct that is copied out of the list. Its fields are references, though, so changing
    /// Tween through a copy still changes the real component.
    /// </summary>
    public struct SPopUpNotice
    {
        public GameObject BottomNotice;
        public TweenPosition Tween;
        public float ShowEndTime;
    }

    System.Collections.Generic.List<SPopUpNotice> m_PopUpNoticeList = new System.Collections.Generic.List<SPopUpNotice>();

	protected override void InitWindow()
	{
	}

	public override void OnActive( bool bActive)
	{
		base.OnActive( bActive);

		if( bActive == false)
		{
			return;
		}
		else
		{
			if( m_bPopUpNoticeCheck == true)
			{
				// The coroutine is stopped by name before it is restarted, so re-activation never
				// leaves two polling loops running.
				StopCoroutine("Coroutine_PopUpNotice");
				StartCoroutine("Coroutine_PopUpNotice");
			}
		}
	}

    /// <summary>
    /// 팝업 노티스 생성하기
    /// </summary>
    public bool SetPopUpNotice(string Text)
    {
        // 생성하기.
        GameObject PopUpNoticeObj = m_PopUpNotice_Prefab;
        if (PopUpNoticeObj == null)
        {
            return false;
        }

        PopUpNoticeObj = NGUITools.AddChild(m_PopUpNoticePos, PopUpNoticeObj);
        // Puts the new notice on the same layer as its parent.
        NGUITools.SetChildLayer(m_PopUpNoticePos.transform, m_PopUpNoticePos.layer);
        PopUpNoticeObj.SetActive(true);

        {
            UILabel Label = PopUpNoticeObj.GetComponentInChildren<UILabel>();
            if (Label != null)
            {
                Label.text = Text;
            }
        }

        SPopUpNotice TempNotice = new SPopUpNotice();
        TempNotice.BottomNotice = PopUpNoticeObj;
        // Expiry is only checked on each half-second poll, so a notice is removed between 4 and
        // 4.5 seconds after it was created.
        TempNotice.ShowEndTime = Time.time + 4.0f;

        TempNotice.Tween = PopUpNoticeObj.GetComponentInChildren<TweenPosition>();
        // The tween endpoints are reset here. PopUpNoticeReposition then starts from the tween's
        // current value and sets the real target.
        TempNotice.Tween.from = Vector3.one;
        TempNotice.Tween.to = Vector3.one;

        m_PopUpNoticeList.Add(TempNotice);

        PopUpNoticeReposition();

        return true;
    }

    /// <summary>
    /// 팝업 노티스 텍스트 추가하기 
    /// </summary>
	public void AddPopUpNotice( string Text)
	{
		// 팝업이 비활성 되었으면 활성시키기
		{
			if( m_PopUpNotice.gameObject.activeSelf == false)
			{
				m_PopUpNotice.gameObject.SetActive( true);
			}
		}

		// 팝업 Notice 셋팅하기.
		if( SetPopUpNotice( Text) == false)
		{
			return ;
		}

		// 팝업 Notice체크를 시작해야 함.
		if( m_bPopUpNoticeCheck == false)
		{
			m_bPopUpNoticeCheck = true;
			StopCoroutine("Coroutine_PopUpNotice");
			StartCoroutine("Coroutine_PopUpNotice");
		}
	}

    /// <summary>
    /// 팝업 노티스 재조정하기.
    /// </summary>
    private void PopUpNoticeReposition()
    {
        for (int i = 0; i < m_PopUpNoticeList.Count; i++)
        {
            SPopUpNotice PopUpNotice = m_PopUpNoticeList[i];

            PopUpNotice.Tween.from = PopUpNotice.Tween.value;
            // The target height is (Count - i) * 50. With three notices, index 0 (the oldest) goes
            // to 150 and the newest to 50. Starting from the current value makes notices that are
            // still moving slide on from where they are.
            PopUpNotice.Tween.to = new Vector3(0.0f, ((m_PopUpNoticeList.Count - i)* 50.0f), 0.0f);
            PopUpNotice.Tween.ResetToBeginning();
            PopUpNotice.Tween.PlayForward();
        }
    }

    /// <summary>
    /// 팝업 노티스 코루틴
    /// </summary>
    private IEnumerator Coroutine_PopUpNotice()
    {
        WaitForSeconds Wait = new WaitForSeconds(0.5f);
        while (m_bPopUpNoticeCheck)
        {
            // When the list is empty the flag is cleared, but the pass still finishes and yields
            // once before the while test ends the loop.
            if (m_PopUpNoticeList.Count == 0)
            {
                m_bPopUpNoticeCheck = false;
            }

            bool bReposition = false;
            // Iterates backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            for (int i = m_PopUpNoticeList.Count - 1; i >= 0; i--)
            {
                SPopUpNotice PopUpNotice = m_PopUpNoticeList[i];
                if (PopUpNotice.ShowEndTime < Time.time)
                {
                    GameObject.Destroy(PopUpNotice.BottomNotice);
                    bReposition = true;
                    m_PopUpNoticeList.RemoveAt(i);
                }
            }

            if (bReposition)
            {
                PopUpNoticeReposition();
            }

            yield return Wait;
        }
    }
}
