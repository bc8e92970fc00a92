/*
 * Shows a cooldown bar with a seconds countdown, an icon slot holding an item or booty, and a
 * durability count for one item. SetTime records the cooldown start and raises m_bCool.
 * Coroutine_CoolTime then runs at the end of each frame while that flag holds: it rewrites the
 * time label, retargets the tween bar each time another quarter of the cooldown passes, and clears
 * the flag at zero. OnActive restarts the coroutine when the window is reactivated during a
 * cooldown. Clicking the icon asks the hero's living-contents manager to set bait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CLivingContentsWindow : CWindow
{
    public TweenSlider m_TweenBar;
    public UILabel m_TimeLabel;
    public UILabel m_CountLabel;
    public GameObject m_IconBack;
    public GameObject m_ItemNone;

    /// <summary>
    /// Created once, in InitWindow. SetItem, SetBooty and the click handler all depend on it, so
    /// InitWindow must run before any of them.
    /// </summary>
    CIcon2D m_Icon;

    float m_CoolTime;
    float m_CoolStartTime;
    float m_CoolEndTime;
    float m_CoolDeltaTime;

    float m_OldFillAmount;
    int m_FillCount;

    bool m_bCool;

    /// <summary>
    /// The bar starts full and still (value 1, from and to both 0), which is also the state the
    /// coroutine leaves it in when a cooldown ends.
    /// </summary>
    protected override void InitWindow()
    {
        m_TweenBar.value = 1.0f;
        m_TweenBar.from = 0f;
        m_TweenBar.to = 0f;

        if (m_Icon == null)
        {
            m_Icon = Global.WindowMgr.CreateIcon2D(m_IconBack.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
            m_Icon.SetSize(64, 64);
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            // Elapsed time is always measured from m_CoolStartTime, so a resumed countdown counts
            // the time that passed while the window was inactive.
            if (m_bCool)
                this.StartCoroutine("Coroutine_CoolTime");
        }
    }

    public void SetItem(SItemDEF? Def, uint Count)
    {
        if (Def.HasValue)
        {
            m_Icon.SetItem(Def, Count, true);
            GlobalUtill.GameObjectActive(m_ItemNone, false);
        }
        else
        {
            m_Icon.Reset();
            GlobalUtill.GameObjectActive(m_ItemNone, true);
        }
    }

    public void
SetBooty(SBootyDEF? Def, uint Count)
    {
        if (Def.HasValue)
        {
            m_Icon.SetBooty(Def, Count);
            GlobalUtill.GameObjectActive(m_ItemNone, false);
        }
        else
        {
            m_Icon.Reset();
            GlobalUtill.GameObjectActive(m_ItemNone, true);
        }
    }

    public void CheckTool()
    {
        // The count label shows "current / max" durability only when the item is found and its
        // definition has a positive Durability. In every other case it is hidden.
        CItem item = Global.ItemMgr.FindItem(23);
        if (item == null)
        {
            GlobalUtill.GameObjectActive(m_CountLabel, false);
            return;
        }

        if (item.ItemDef.Value.Durability > 0)
        {
            m_CountLabel.text = string.Format("{0} / {1}",item.GetDurability(), item.ItemDef.Value.Durability);
            GlobalUtill.GameObjectActive(m_CountLabel, true);
            return;
        }

        GlobalUtill.GameObjectActive(m_CountLabel, false);
    }

    /// <summary>
    /// Example: SetTime(10) at Time.time 100 stores a start of 100 and an end of 110. The bar
    /// restarts from 0 with a small 0 to 0.1 tween, and the label is cleared until the coroutine's
    /// first pass writes it.
    /// </summary>
    public void SetTime(float CoolTime)
    {
        m_CoolTime = CoolTime;
        m_CoolStartTime = Time.time;
        m_CoolEndTime = m_CoolStartTime + CoolTime;

        m_OldFillAmount = 0f;
        m_FillCount = 0;

        m_bCool = true;

        m_TweenBar.value = 0f;
        m_TweenBar.from = 0f;
        m_TweenBar.to = 0.1f;

        m_TweenBar.enabled = true;
        m_TimeLabel.text = string.Empty;

        m_TweenBar.PlayForward();

        // Stopping by name first means a repeated SetTime never leaves two countdown loops
        // running. The loop starts only if the window is active; otherwise OnActive starts it
        // later.
        this.StopCoroutine("Coroutine_CoolTime");

        if(IsActive())
            this.StartCoroutine("Coroutine_CoolTime");
    }

    System.Collections.IEnumerator Coroutine_CoolTime()
    {
        WaitForEndOfFrame endofFrame = new WaitForEndOfFrame();
    
        while(m_bCool)
        {
            m_CoolDeltaTime = Time.time - m_CoolStartTime;
            // The remaining time is clamped at 0, so the label never shows a negative value.
            float Cool = Mathf.Max(0f,(m_CoolTime - m_CoolDeltaTime));

            m_TimeLabel.text = string.Format("{0:F2}s", Cool);

            // Lerp clamps its t to [0,1]. Example: CoolTime 8 and 3 s elapsed give FillAmount
            // 0.375 and FillCount 1. When that first differs from the stored count of 0, the tween
            // goes from a random point between 0 and 0.09375 up to 0.375.
            float FillAmount = Mathf.Lerp(0f, 1f, m_CoolDeltaTime / m_CoolTime);
            int FillCount =(int)(FillAmount / 0.25f);

            if(FillCount != m_FillCount)
            {
                m_TweenBar.from = UnityEngine.Random.Range(m_OldFillAmount, FillAmount * 0.25f);
                m_TweenBar.to = FillAmount;
                m_FillCount = FillCount;

                m_OldFillAmount = FillAmount;
            }

            // At zero the bar is pinned full and the tween disabled. The cleared flag ends the
            // loop after this frame's yield.
            if (Cool <= 0f)
            {
                m_bCool = false;

                m_TweenBar.from = 1f;
                m_TweenBar.to = 1f;
                m_TweenBar.value = 1f;

                m_TweenBar.enabled = false;
            }

            yield return endofFrame;
        }
    }

    System.Collections.IEnumerator Coroutine_CoolTime2()
    {
        WaitForEndOfFrame endofFrame = new WaitForEndOfFrame();

        while (m_bCool)
        {
            float Cool = Mathf.Max(0f, (m_CoolTime- m_CoolDeltaTime));
            m_TimeLabel.text = string.Format("{0:F2}s", Cool);
            yield return endofFrame;
        }
    }

    /// <summary>
    /// Does nothing when no hero exists.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        if(Global.HERO != null)
            Global.HERO.LivingContentsMgr.SetBait();
    }
}
