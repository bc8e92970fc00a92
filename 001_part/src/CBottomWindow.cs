/*
 * Drives the bottom bar of the game screen: the joystick, skill and transform slots, HP/SP quick
 * items, auto-hunt toggle, experience bar, low-potion alarm, pet revive, vehicle button and Google
 * Play Games buttons. OnActive starts Coroutine_Update, which runs once per frame while the window
 * is active. Each pass it calls OnUpdate to mirror the hero's state into the widgets, refreshes
 * the exp bar, and runs the transform and vehicle countdown fills. Button handlers check the
 * hero's state flags and network locks before sending requests through the global managers. The
 * potion notice shares isPopupOpen with the window manager's display stack, so each
 * AddDisplayPopup is paired with exactly one PopDisplayStack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;

public class CBottomWindow : CWindow
{
    /// <summary>
    /// Handed to Global.InputMgr in InitWindow, so input handling reads the stick through that
    /// manager.
    /// </summary>
    public UIJoystick m_UIJoystick;
    public GameObject m_JoyStickLock;

    public UISprite m_AutoHuntingBack;
    public UISprite m_AutoHuntingHighlight;
    public UISprite m_AutoSkillHighlight;
    public UILabel m_AutoHunting;
    public UILabel m_AutoMove;

    /// <summary>
    /// Index 0 is the HP slot and index 1 the SP slot, set in InitWindow; LockQuickSlot and the
    /// potion alarm rely on that order.
    /// </summary>
    public CQuickItemIcon2D[] m_QuickItemIcon;    
    public GameObject[] m_QuilckSlotLock;

    /// <summary>
    /// Parallel to m_SkillIcon: the rotation tween at index i marks the skill in slot i as the
    /// user-selected skill during auto hunting.
    /// </summary>
    public TweenRotation[]  m_TweenRotation;
    public CSkillIcon[]     m_SkillIcon;

    public GameObject m_Transform;
    public GameObject m_TransformLock;
    public UIButton  m_TransformBtn;
    public UISprite m_TransformCoolTime;
    public UISprite m_TransformActive;
    public CSkillIcon[] m_TransformSkill;
    /// <summary>
    /// Parallel to m_TransformSkill in the same way that m_TweenRotation is parallel to
    /// m_SkillIcon.
    /// </summary>
    public TweenRotation[] m_TransformSkillRotation;
    /// <summary>
    /// True while the transform countdown is running; Coroutine_Update then drains
    /// m_TransformCoolTime from 1 to 0 over m_TransformLifeTime seconds, measured from
    /// m_TransformStartTime.
    /// </summary>
    private bool m_bTransformCoolTime;
    private float m_TransformLifeTime;
    private float m_TransformStartTime;

    public GameObject m_PotionAlarm;
    public GameObject m_PotionNotice;

    public CButtonControl m_PetReviveBtn;
    public UILabel m_ExpLabel;
    public UISlider m_ExpBar;

    /// <summary>
    /// Last exp value drawn. Starting at ulong.MaxValue makes the first Coroutine_Update pass see a
    /// change, so the bar and label are filled in on the first frame.
    /// </summary>
    private ulong m_Exp = ulong.MaxValue;
    /// <summary>
    /// True until the low-potion notice has popped up once; it is set back to true only when the HP
    /// quick slot is cleared.
    /// </summary>
    private bool m_bPotionNoticeCheck = true;
    /// <summary>
    /// While true, a later SetNoticeAlarm call may close an open notice. Closing the notice by
    /// click or by the back key sets it to false, and a recovered potion count sets it to true
    /// again.
    /// </summary>
    private bool m_bPotionNoticeReOpenCheck = true;
    /// <summary>
    /// The alarm shows when the inventory holds fewer than this many of the HP slot item. With 11,
    /// a count of 10 shows it and a count of 11 hides it.
    /// </summary>
    private uint m_iItemNoticeCnt = 11;

    public GameObject m_AttendBtn;

    /// <summary>
    /// NPC id and field id passed to GetNpcDef and MoveToNPC when a non-VIP player taps the move
    /// button on the potion notice.
    /// </summary>
    private ushort m_PotionNpcId = 203;
    private ushort m_PotionNpcFieldId = 1000;
    /// <summary>
    /// Seconds Coroutine_PotionAlarm waits before closing the notice on its own.
    /// </summary>
    private float m_fNoticeOffTime = 10;

    public UIButton m_GPGSBtn;
    public GameObject m_GPGBtnSiderBar;

    public CButtonControl m_VehicleBtn;
    public UISprite m_VehicleBtnCool;
    private bool m_bVehicleCoolTime;
    /// <summary>
    /// Time.time of the last vehicle button press. Together with m_bVehicleCoolTime it blocks new
    /// presses for 2 seconds and drives the m_VehicleBtnCool fill.
    /// </summary>
    private float m_VehicleCoolTime;

    /// <summary>
    /// Shared builder reused by the pet timer text and the exp label; each user calls Clear before
    /// appending.
    /// </summary>
    StringBuilder SB = new StringBuilder();

    /// <summary>
    /// Tracks whether this window has been pushed as a display popup for the potion notice, so it
    /// is never pushed twice or popped when it was never pushed.
    /// </summary>
    bool isPopupOpen;

    protected override void InitWindow()
    {
        Global.InputMgr.m_UIJoystick    = m_UIJoystick;

        // Puts every slot into a known empty state before any skill, tween or quick item is bound.
        for (int i = 0; i < m_SkillIcon.Length; ++i)
        {
            m_SkillIcon[i].UnBindSkill(true);
        }

        for (int i = 0; i < m_TweenRotation.Length; ++i)
        {
            m_TweenRotation[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_TransformSkillRotation.Length; ++i)
        {
            m_TransformSkillRotation[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_QuickItemIcon.Length; ++i)
        {
            m_QuickItemIcon[i].UnBindQuickItem();
        }

		// Fixes the slot meaning used by OnQuickItemIcon, which casts Icon.Data back to
		// EQUICK_SLOT before using the item. This requires at least two quick item icons.
		m_QuickItemIcon[0].Data = EQUICK_SLOT.QUICK_HP;
		m_QuickItemIcon[1].Data = EQUICK_SLOT.QUICK_SP;

        m_AutoHunting.gameObject.SetActive(false);
        m_AutoMove.gameObject.SetActive(false);

        for (int i = 0; i < m_TransformSkill.Length; ++i)
        {
            m_TransformSkill[i].gameObject.SetActive(false);
        }

        m_TransformActive.gameObject.SetActive(false);

        GlobalUtill.GameObjectActive(m_PetReviveBtn.gameObject, false);

        // StopCoroutine by name only affects coroutines started by name, which matches how
        // SetNoticeAlarm starts Coroutine_PotionAlarm.
        StopCoroutine("Coroutine_PotionAlarm");
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive( bActive );

        if( bActive == true )
        {
            // Activation refreshes all state-driven widgets at once, because the per-frame loop
            // only begins after this block.
            ResetTween();
            SetNoticeAlarm();
            CheckContentsLimit();
            UpdateAttendBtnState();
            CheckState();
            // Stopping before starting keeps exactly one update loop running when OnActive(true)
            // is called more than once.
            StopCoroutine("Coroutine_Update");
            StartCoroutine("Coroutine_Update");
            UpdateVehicle();

            // Only the Google Play Games account type shows the GPGS button, and its sidebar
            // starts closed each time the window is shown.
            switch (Global.GameMgr.m_Option.AccountType)
            {
                case EACCOUNT_TYPE.GOOGLE_PLAY_GAMES:
                    {
                        m_GPGSBtn.gameObject.SetActive(true); ;
                        if (m_GPGBtnSiderBar.activeSelf)
                        {
                            m_GPGBtnSiderBar.SetActive(false);
                        }
                    }
                    break;
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// Hides every skill and transform selection marker; OnIconClick calls it before lighting the
    /// newly selected slot.
    /// </summary>
    public void ResetTween()
    {
        for( int i = 0; i < m_TweenRotation.Length; ++i )
        {
            if( m_TweenRotation[i].gameObject != null )
            {
                m_TweenRotation[i].gameObject.SetActive( false );
            }
        }

        for (int i = 0; i < m_TransformSkillRotation.Length; ++i)
        {
            if (m_TransformSkillRotation[i].gameObject != null)
            {
                m_TransformSkillRotation[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called each frame from Coroutine_Update rather than by Unity. It does nothing until
    /// Global.HERO exists.
    /// </summary>
    void OnUpdate()
    {
        if( Global.HERO != null )
        {
            UpdateTP();
            UpdateVehicle();

            // During auto hunting, a SKillRotation of false shows the auto-skill highlight and
            // hides the back sprite. With rotation on, or outside auto hunting, the back sprite is
            // shown.
            if (Global.HERO.ObjectState.IsAutoHunting == true)
            {
                GlobalUtill.GameObjectActive(m_AutoHunting.gameObject, true);
                GlobalUtill.GameObjectActive(m_AutoHuntingHighlight.gameObject, true);
                GlobalUtill.GameObjectActive(m_AutoSkillHighlight.gameObject, (Global.HERO.AutoManager.SKillRotation == false) ? true : false);

                if (Global.HERO.AutoManager.SKillRotation == false)
                {
                    if( m_AutoHuntingBack.enabled == true )
                        m_AutoHuntingBack.enabled = false;
                }
                else
                {
                    if (m_AutoHuntingBack.enabled == false)
                        m_AutoHuntingBack.enabled = true;
                }
            }
            else
            {
                GlobalUtill.GameObjectActive(m_AutoHunting.gameObject, false);
                GlobalUtill.GameObjectActive(m_AutoHuntingHighlight.gameObject, false);
                GlobalUtill.GameObjectActive(m_AutoSkillHighlight.gameObject, false);

                if (m_AutoHuntingBack.enabled == false)
                    m_AutoHuntingBack.enabled = true;
            }


            if (Global.HERO.ObjectState.IsAutoMove == true)
            {
                GlobalUtill.GameObjectActive(m_AutoMove.gameObject, true);                
            }
            else
            {
                GlobalUtill.GameObjectActive(m_AutoMove.gameObject, false);                
            }

            // The pet revive button is shown only for an item of pet type in the pet equip slot
            // that has remaining life time. Every other case falls through to the hide call at the
            // end.
            CItem Item = Global.ItemMgr.FindItem((ushort)EITEM_EQUIP.EQUIP_SLOT_PET);
            if (Item != null) 
            {
                if (Item.ItemDef.Value.Type == (ushort)EITEM_TYPE.ITEM_TYPE_PET) 
                {
                    GlobalUtill.GameObjectActive(m_PetReviveBtn.gameObject, Item.GetLifeTime() > 0 ? true : false);
                    if (Item.GetLifeTime() > 0) 
                    {
                        // Only the two largest non-zero units are shown. For example, 90061
                        // seconds gives 1 day 1 hour 1 minute 1 second and uses DAY_HOUR with (1,
                        // 1). 3700 seconds has 0 days and uses HOUR_MIN with (1, 1). 59 seconds
                        // reaches the SEC format.
                        TimeSpan ts = TimeSpan.FromSeconds(Item.GetLifeTime());
                        int day = ts.Days;
                        int hour = ts.Hours;
                        int minute = ts.Minutes;
                        int second = ts.Seconds;

                        SB.Clear();
                        SB.Append(IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_ID.PET_UPDATE_ABILITY));
                        SB.AppendLine();

                        if (day != 0)
                        {
                            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_ID.DAY_HOUR), day, hour);
                        }
                        else if (hour != 0)
                        {
                            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_ID.HOUR_MIN), hour, minute);
                        }
                        else if (minute != 0)
                        {
                            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_ID.MIN_SEC), minute, second);
                        }
                        else
                        {
                            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_ID.SEC), second);
                        }
                        m_PetReviveBtn.SetText(SB.ToString());
                    }
                    return;
                }
            }
            GlobalUtill.GameObjectActive(m_PetReviveBtn.gameObject, false);
        }
    }

    /// <summary>
    /// Skill slot click. During auto hunting it only picks the skill the auto manager should use
    /// and marks that slot. Otherwise it casts the skill at once, unless a cooldown, state or
    /// living-contents check stops it.
    /// </summary>
    public override void OnIconClick( CBaseIcon Icon )
    {
        if (Global.InputMgr.IsInputStop == true)
            return;

        if (Global.HERO.ObjectState.IsAttackStop == true)
            return;

        CSkillIcon skillIcon = Icon as CSkillIcon;

        if (skillIcon != null && skillIcon.m_Skill != null)
        {
            if (Global.HERO.ObjectState.IsAutoHunting == true)
            {
                // The marker index is found by reference in the skill array first, then in the
                // transform array, using the parallel rotation arrays.
                Global.HERO.AutoManager.SetUserSelectSkill(skillIcon.m_Skill.m_SkillId);
                ResetTween();

                for (int i = 0; i < m_SkillIcon.Length; ++i)
                {
                    if (m_SkillIcon[i] == skillIcon)
                    {
                        m_TweenRotation[i].gameObject.SetActive(true);
                        return;
                    }
                }

                for (int i = 0; i < m_TransformSkill.Length; ++i)
                {
                    if (m_TransformSkill[i] == skillIcon)
                    {
                        m_TransformSkillRotation[i].gameObject.SetActive(true);
                        return;
                    }
                }
            }
            else
            {
                if (Global.SkillMgr.CheckHeroSkillCoolTime(skillIcon.m_Skill) == false)
                    return;

                if (Global.HERO.CheckStateSkill(skillIcon.m_Skill.m_SkillId) == false)
                    return;

                // While in living contents, a skill tap asks to end those contents instead of
                // casting.
                if (Global.HERO.ObjectState.IsLivingContents == true)
                {
                    Global.HERO.LivingContentsMgr.ReqEndLivingContents();
                    return;
                }

                Global.SkillMgr.ExecuteSkill(Global.HERO, skillIcon.m_Skill.m_SkillId);
            }
        }
    }

    /// <summary>
    /// Clears the slot first, so passing a null Skill leaves slot Idx empty. An Idx beyond the
    /// array is ignored.
    /// </summary>
    public void BindSkill( CSkill Skill, int Idx )
    {
        if (Idx >= m_SkillIcon.Length)
            return;

        m_SkillIcon[Idx].UnBindSkill();

        if (Skill != null)
        {
            m_SkillIcon[Idx].BindSkill(Skill);
        }
    }

    /// <summary>
    /// Only visible slots count; a hidden slot holding the same skill id returns false.
    /// </summary>
    public bool IsBindSkill( ushort SkillId )
    {
        for (int i = 0; i < m_SkillIcon.Length; ++i)
        {
            if (m_SkillIcon[i].gameObject.activeSelf == true && m_SkillIcon[i].m_Skill.m_SkillId == SkillId)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Applies a shared delay, given in milliseconds, to every visible skill and transform slot not
    /// already cooling. For example, 1500 becomes SetCoolTime(1.5f). A delay of zero does nothing.
    /// </summary>
    public void SkillDelayTime( uint DelayTime )
    {
        if (DelayTime <= 0)
            return;

        for (int i = 0; i < m_SkillIcon.Length; ++i)
        {
            if (m_SkillIcon[i].gameObject.activeSelf == true &&
                m_SkillIcon[i].IsCoolTime() == false)
            {
                float LifeTime = ((float)DelayTime) * 0.001f;
                m_SkillIcon[i].SetCoolTime(LifeTime);
            }
        }

        for( int Idx = 0; Idx < m_TransformSkill.Length; ++Idx )
        {
            if( m_TransformSkill[Idx].gameObject.activeSelf == true &&
                m_TransformSkill[Idx].IsCoolTime() == false )
            {
                float LifeTime = ((float)DelayTime) * 0.001f;
                m_TransformSkill[Idx].SetCoolTime(LifeTime);
            }
        }
    }

    public void UnBindSkill( int Idx )
    {
        if (Idx >= m_SkillIcon.Length)
            return;

        m_SkillIcon[Idx].UnBindSkill();
    }

    /// <summary>
    /// Slot 0 is the HP slot, so binding or clearing it re-evaluates the low-potion alarm for the
    /// new item.
    /// </summary>
    public void BindQuickItem( ushort IDX, ushort ItemDefID )
    {
        m_QuickItemIcon[IDX].BindQuickItem( ItemDefID );
        if( IDX == 0 )
            SetNoticeAlarm();
    }

    public void UnBindQuickItem( ushort IDX  )
    {
        m_QuickItemIcon[IDX].UnBindQuickItem();
        if (IDX == 0)
            SetNoticeAlarm();
    }


    /// <summary>
    /// In PvP the input time is recorded before the item-stop check, so a blocked tap still counts
    /// as input.
    /// </summary>
    public void OnQuickItemIcon( CQuickItemIcon2D Icon )
    {
        if( Global.InDungeonMgr.Pvp.IsPvp == true )
        {
            Global.InDungeonMgr.Pvp.PvpInputTime = Time.time;
        }

        if( Global.HERO.ObjectState.IsItemStop == true )
            return;

		EQUICK_SLOT IDX = (EQUICK_SLOT)Icon.Data;
        Icon.UseItem(IDX);
    }

	/// <summary>
	/// True when the quick slot at IDX holds item definition ItemID.
	/// </summary>
	public bool IsQuickSlot( ushort IDX, ushort ItemID) 
	{
		if( m_QuickItemIcon[IDX].m_ItemDefID == ItemID) 
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// With both definitions present, it binds the first two ACTIVE-type skills from the class
    /// skill list. If fewer than two are found, Skill[1] stays null and SetTransformSkill clears
    /// both slots.
    /// </summary>
    public void SetTransform(STransformDEF? Def, STransformExDEF? ClassDef, uint LifeTime)
    {
        if (Def != null && ClassDef != null)
        {
            List<STransformSkillDEF> SkillList = Global.DataMgr.GetTransformSkillDef( ClassDef.Value.SkillListId );
            if (SkillList == null)
                return;

            CSkill[] Skill = new CSkill[2];

            int Count = 0;

            for (int i = 0; i < SkillList.Count; ++i)
            {
                if( SkillList[i].Type == (byte)ETRANSFORM_SKILL_TYPE.ACTIVE )
                {
                    if( Count >= Skill.Length )
                        break;
                    Skill[Count++] = Global.SkillMgr.GetHeroSkillLearnList(SkillList[i].SkillId);
                }
            }

            SetTransformSkill(Skill[0], Skill[1]);

            // The countdown runs only when the definition's LifeTime is non-zero, but its length
            // comes from the LifeTime argument in milliseconds. For example, 30000 gives 30
            // seconds, and the fill reaches 0.5 after 15 seconds.
            if (Def.Value.LifeTime != 0)
            {
                m_bTransformCoolTime = true;
                m_TransformLifeTime = ((float)LifeTime) / 1000.0f;
                m_TransformStartTime = Time.time;
                m_TransformActive.gameObject.SetActive(false);
                m_TransformCoolTime.fillAmount = 1.0f;
            }            
        }
        else
        {
            // Null definitions end the transform: slots are cleared and the countdown stops, so
            // UpdateTP goes back to showing the TP fill.
            SetTransformSkill(null, null);
            m_TransformLifeTime = 0;
            m_TransformStartTime = 0;
            m_bTransformCoolTime = false;
            m_TransformActive.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs every frame while the window is active: first OnUpdate, then the exp bar, then the
    /// transform and vehicle countdown fills.
    /// </summary>
    IEnumerator Coroutine_Update()
    {
        while (true)
        {
            OnUpdate();

            if (Global.HERO != null)
            {
                // The exp widgets are rewritten only when the hero's exp differs from the last
                // drawn value.
                if( m_ExpBar != null && m_Exp != Global.HERO.ObjectInfo.m_Exp )
                {
                    m_Exp = Global.HERO.ObjectInfo.m_Exp;       
                    // Fraction of the level filled. For example, 250 of 1000 exp gives 0.25 on the
                    // bar and "Experience 25%" (interface text 13, in the chosen language) in the label.
                    float RateExp = (float)Global.HERO.ObjectInfo.m_Exp / (float)Global.HERO.ObjectInfo.m_MaxExp;
                    m_ExpBar.value = RateExp;

                    RateExp *= 100;
                    SB.Clear();
                    // The rate is printed with at most two decimals, so 0.33333 becomes "33.33%".
                    SB.AppendFormat("{0} {1:0.##}%", IGlobal.DataMgr.GetInterFaceText(13), RateExp);
                    m_ExpLabel.text = SB.ToString();
                }
            }

            if (m_bTransformCoolTime == true)
            {
                // The countdown ends once the fill has reached 0 on an earlier frame. The Lerp
                // argument passes 1 after m_TransformLifeTime seconds, and Mathf.Lerp clamps the
                // result to 0.
                if (m_TransformCoolTime.fillAmount <= 0)
                {
                    // 환신 종료
                    m_TransformLifeTime = 0;
                    m_TransformStartTime = 0;
                    m_bTransformCoolTime = false;
                }
                else
                {
                    m_TransformCoolTime.fillAmount = Mathf.Lerp(1.0f, 0.0f, (Time.time - m_TransformStartTime) / m_TransformLifeTime);
                }
            }

            if (m_bVehicleCoolTime == true)
            {
                // Vehicle button lock: the fill falls from 1 to 0 over 2 seconds after the press.
                // At 0.5 seconds it is 0.75.
                if (Time.time - m_VehicleCoolTime >= 2.0f)
                {
                    m_VehicleBtnCool.fillAmount = 0.0f;
                    m_bVehicleCoolTime = false;

                }
                else
                {
                    m_VehicleBtnCool.fillAmount = Mathf.Lerp(1.0f, 0.0f, (Time.time - m_VehicleCoolTime) / 2.0f);
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Both skills must be non-null for the transform slots to be shown; one missing skill clears
    /// and hides both.
    /// </summary>
    void SetTransformSkill(CSkill Skill1, CSkill Skill2)
    {
        if (Skill1 != null && Skill2 != null)
        {
            m_TransformSkill[0].UnBindSkill(false);
            m_TransformSkill[0].BindSkill(Skill1);

            m_TransformSkill[1].UnBindSkill(false);
            m_TransformSkill[1].BindSkill(Skill2);

            for (int i = 0; i < m_TransformSkill.Length; ++i)
            {
                m_TransformSkill[i].gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < m_TransformSkill.Length; ++i)
            {
                m_TransformSkill[i].UnBindSkill();
            }

            for (int i = 0; i < m_TransformSkill.Length; ++i)
            {
                m_TransformSkill[i].gameObject.SetActive(false);
            }
        }
        // Lock overlays are applied only to visible slots, so they are refreshed after visibility
        // changes.
        CheckState();
    }

    /// <summary>
    /// A transform request is sent only when TP is full, the hero is alive, not attack-stopped, not
    /// already transformed and not in living contents, and no transform request is still pending.
    /// </summary>
    public void OnTransform()
    {
        if (Global.HERO.ObjectState.IsAttackStop == true)
            return;

        if (Global.HERO.ObjectState.IsDie == true)
            return;

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.TRANSFORM))
            return;

        if (Global.HERO.ObjectStatus.m_TP < Global.HERO.ObjectStatus.m_MaxTP)
            return;

        if (Global.HERO.ObjectState.IsTransform == true)
            return;

        if (Global.HERO.ObjectState.IsLivingContents == true)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText((uint)ETEXT_ID.CANT_TRANMSFORM_IN_CONTENTS));
            return;
        }
        Global.NetworkMgr.ReqTransform();
    }

    /// <summary>
    /// Outside a transform, the transform button fill shows TP progress, for example 50 of 200 TP
    /// gives 0.25. During a transform it returns early, so Coroutine_Update's countdown owns the
    /// fill.
    /// </summary>
    public void UpdateTP()
    {
        if( Global.HERO == null )
            return;

        if( Global.HERO.ObjectState.IsTransform == true )
            return;

        if( Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CONTENTS_LIMIT_TRANSFORM) == false )
        {
            if( m_TransformActive.gameObject.activeSelf == true )
            {
                m_TransformActive.gameObject.SetActive(false);
            }
            return;
        }

        m_TransformCoolTime.fillAmount = ((float)Global.HERO.ObjectStatus.m_TP / (float)Global.HERO.ObjectStatus.m_MaxTP);

        // The active marker appears once TP is full. It is hidden again by SetTransform or when
        // the transform content is disabled.
        if (m_TransformCoolTime.fillAmount >= 1.0f && m_TransformActive.gameObject.activeSelf == false)
        {
            m_TransformActive.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Cycles through three states: off, then auto hunting is started. On with rotation, then only
    /// rotation is turned off and a notice is shown. On without rotation, then rotation is set back
    /// on and hunting stops, so the next start begins with rotation on.
    /// </summary>
    public void OnAutoHuntingBtn()
    {
        if (Global.ItemMgr.IsEquipWeapon(Global.HERO) == false)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText((uint)ETEXT_ID.LEFT_QUEST_ERROR_1));
            return;
        }

        if (Global.InDungeonMgr.Pvp.IsPvp == true)
        {
            Global.InDungeonMgr.Pvp.PvpInputTime = Time.time;
        }

		// Starting or changing auto hunting clears any quest selection shown in the left quest
		// window.
		CLeftQuestWindow window = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>( EWINDOW_ID.WINDOW_LEFT_QUEST );
		if( null != window) 
		{
			window.AllSelectSpriteOff();
		}

        if ( Global.HERO.ObjectState.IsAutoHunting == false)
        {
            Global.HERO.AutoManager.AutoHunting();
        }
        else 
        {
            if (Global.HERO.AutoManager.SKillRotation == true)
            {
                // 스킬 로테이션 끄기
                Global.HERO.AutoManager.SKillRotation = false;
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText((uint)ETEXT_ID.SKILL_ROTATION_CANCEL));
            }
            else
            {
                Global.HERO.FixedAuto = false;
                Global.HERO.AutoManager.SKillRotation = true;
                Global.HERO.AutoManager.StopAutoHunting();
            }
        }
    }

    /// <summary>
    /// Keeps the low-potion alarm icon, the notice and the popup stack entry in step with the HP
    /// slot item count. It returns when the window is inactive.
    /// </summary>
    public void SetNoticeAlarm()
    {
        if (IsActive() == false)
            return;

        //물약 설정이 안되어 있으면 알람창 끄기
        if (!Global.SlotMgr.IsSetQuitSlotItem(EQUICK_SLOT.QUICK_HP)) 
        {
            m_bPotionNoticeCheck = true;
            m_bPotionNoticeReOpenCheck = true;
            if (m_PotionAlarm.activeSelf)
            {
                m_PotionAlarm.SetActive(false);
            }

            // 알람창 클릭해서 들어온거면 알람창 꺼지게
            if (m_PotionNotice.activeSelf) 
            {
                m_PotionNotice.SetActive(false);
            }

            if (isPopupOpen) 
            {
                isPopupOpen = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.WINDOW_BOTTOM);
            }
            return;
        }

		// Low stock. The first time, the notice opens, the window is pushed as a popup and the
		// 10-second timer starts. On later calls the timer is stopped, and an open notice is
		// closed while re-open is still allowed.
		if( m_iItemNoticeCnt > Global.ItemMgr.GetItemCount_Inven(Global.SlotMgr.GetQuitSlotItemID(EQUICK_SLOT.QUICK_HP)) )
		{
			m_PotionAlarm.SetActive(true);

			if( m_bPotionNoticeCheck == true )
			{
                if( m_PotionNotice.activeSelf == false ) 
                {
                    if (isPopupOpen == false) 
                    {
                        isPopupOpen = true;
                        Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.WINDOW_BOTTOM, this);
                    }
                    m_PotionNotice.SetActive(true);
                }

				StartCoroutine("Coroutine_PotionAlarm");
				m_bPotionNoticeCheck = false;
			}
			else
			{
                //한번 등장한 알람창 못띄우게 해야할경우
                if (m_bPotionNoticeReOpenCheck) 
                {
                    if (m_PotionNotice.activeSelf)
                    {
                        m_PotionNotice.SetActive(false);
                    }

                    if (isPopupOpen) 
                    {
                        isPopupOpen = false;
                        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.WINDOW_BOTTOM);
                    }
                }
				StopCoroutine("Coroutine_PotionAlarm");
			}
		}
		else
		{
            //조건아니면 강제로 끄는거지 뭐
            if (m_PotionAlarm.activeSelf)
            {
                m_PotionAlarm.SetActive(false);
            }

			if( m_PotionNotice.activeSelf )
			{
				m_PotionNotice.SetActive( false );
			}

			// Enough potions again, so a later shortage may close an open notice, as described on
			// m_bPotionNoticeReOpenCheck.
			m_bPotionNoticeReOpenCheck = true;

            if (isPopupOpen) 
            {
                isPopupOpen = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.WINDOW_BOTTOM);
            }
		}
	}

    /// <summary>
    /// Back key while the notice is in the popup stack. The window manager has already removed the
    /// entry, so the flag is cleared without another pop, and closing by back key also blocks
    /// re-open.
    /// </summary>
    public override bool AndroidBackBtn()
    {
        if(this == null)
        {
            Debug.LogWarning("this null");
        }
        //포션 알림창 팝업스트랙에서 꺼졌을 때
        isPopupOpen = false;
        if (m_PotionNotice != null) 
        {
            m_PotionNotice.SetActive(false);
        }
        StopCoroutine("Coroutine_PotionAlarm");

        //재활성화 못하게 하기
        m_bPotionNoticeReOpenCheck = false;
        return true;
    }

	/// <summary>
	/// Toggles the notice from the alarm icon. Closing it stops the timer, blocks re-open and pops
	/// the stack entry; opening it pushes the entry if it is not already pushed.
	/// </summary>
	public void OnPotionAlarmClick()
	{
        if (m_PotionNotice.activeSelf)
        {
            m_PotionNotice.SetActive( false );
            StopCoroutine("Coroutine_PotionAlarm");
            //알람창 재활성화 못하게 하기
            m_bPotionNoticeReOpenCheck = false;

            if (isPopupOpen)
            {
                isPopupOpen = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.WINDOW_BOTTOM);
            }
        }
        else 
        {
            m_PotionNotice.SetActive(true);
        }

        if (m_PotionNotice.activeSelf) 
        {
            if (isPopupOpen == false) 
            {
                isPopupOpen = true;
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.WINDOW_BOTTOM, this);
            }
        }        
	}

    /// <summary>
    /// VIPs get the quick shop item list requested directly when such a shop id exists. Others walk
    /// to the potion NPC, which is refused in living contents or an instance dungeon and stops auto
    /// hunting first.
    /// </summary>
    public void OnPotionAlarmMoveClick()
    {
		if( Global.VipMgr.IsVip() ) {
			ushort shopId = Global.DataMgr.GetNpcFuncByType ((ushort)ENPC_MENU_TYPE.SHOP, (uint)ENPC_SHOP_TYPE.QUICK);
			if (shopId != 0) {
				Global.NetworkMgr.ReqNpcShopItemList (0, shopId);
			}
		}
		else {
	        if (Global.HERO.ObjectState.IsLivingContents == true)
	            return;

	        // 인던 입장
	        if (Global.InDungeonMgr.IsInDun)
	        {
	            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText((uint)ETEXT_ID.EMELICY10));
	            return;
	        }

	        if (Global.DataMgr.GetNpcDef(m_PotionNpcId).HasValue == false)
	        {
	            Debug.LogError("npcdef == null");
	            return;
	        }

	        if (Global.HERO.ObjectState.IsAutoHunting == true)
	        {
	            Global.HERO.AutoManager.StopAutoHunting();
	        }

	        Global.WindowMgr.HideSystemWindow();

			Global.HERO.AutoManager.MoveToNPC (m_PotionNpcId, m_PotionNpcFieldId);
		}
    }

    /// <summary>
    /// Polls every 0.1 seconds and closes the notice once more than m_fNoticeOffTime seconds have
    /// passed since it started.
    /// </summary>
    IEnumerator Coroutine_PotionAlarm()
    {
        float StartTime = Time.time;
        var Wait = new WaitForSeconds(0.1f);
        while (true)
        {
            float Time2 = Time.time;
            if (m_fNoticeOffTime < Time2 - StartTime)
            {
                GlobalUtill.GameObjectActive(m_PotionNotice, false);
                // the notice leaves the back-key history with it, as when it is closed otherwise
                if (isPopupOpen)
                {
                    isPopupOpen = false;
                    Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.WINDOW_BOTTOM);
                }
                yield break;
            }

            yield return Wait;
        }        
    }


    /// <summary>
    /// Targets the next enemy by distance. When none is found and the hero is in field 1000, it
    /// targets an NPC instead and walks the hero to it in the current field.
    /// </summary>
    public void OnClickNextTargeting()
    {
        if (Global.HERO == null)
            return;

        if (Global.SkillMgr.NextTargetSearch_Distance(Global.HERO) == false)
        {
            if (Global.HERO.ObjectInfo.m_FieldId == 1000)
            {
                Global.SkillMgr.TargetSearch_Type(Global.HERO, EOBJECT_TYPE.OBJECT_NPC);
                CBaseObject Target = Global.HERO.GetTarget();
                if (Target != null)
                {
                    if (Target is CNpc)
                    {
                        Global.HERO.AutoManager.MoveToNPC(((CNpc)Target).m_NpcDef.Value.Id, Global.SceneMgr.CurrentFieldID);
                    }    
                }     
            }            
        }
    }

    public void OnClickAttendance()
    {
        Global.AttendanceMgr.OpenAttendUI();
    }

    /// <summary>
    /// The attendance button is shown once data is received and the count is non-zero. A count of
    /// zero leaves the button as it is, and no data hides it.
    /// </summary>
    public void UpdateAttendBtnState()
    {
        if (Global.AttendanceMgr.IsRecv() == true)
        {
            if (Global.AttendanceMgr.AttandCnt == 0)
                return;

            if (m_AttendBtn.activeSelf == false)
            {
                m_AttendBtn.SetActive(true);
            }
        }
        else
        {
            if (m_AttendBtn.activeSelf == true)
            {
                m_AttendBtn.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Counts bound skills by m_Skill alone, including slots whose object is hidden.
    /// </summary>
    public int GetSetQuickSlotCnt()
    {
        // 현재 퀵슬롯에 등록된 스킬을 카운트(튜토리얼 확인용)

        int Count = 0;

        for (int i = 0; i < m_SkillIcon.Length; ++i)
        {
            if (m_SkillIcon[i].m_Skill != null)
            {
                ++Count;
            }
        }

        return Count;
    }

    /// <summary>
    /// The transform button has three looks. ENABLE shows it usable and clears the new-content
    /// flag. ENABLE_LOCK shows it with the lock overlay and disabled. DISABLE hides it. Any other
    /// sub type changes nothing.
    /// </summary>
    public void CheckContentsLimit()
    {
        bool bNew = false;

        switch (Global.ContentsMgr.GetContentsLimtType(ECONTENTS_LIMIT_TYPE.CONTENTS_LIMIT_TRANSFORM, out bNew))
        {
            case ECONTENTS_LIMIT_SUB_TYPE.ENABLE:
            {
                m_Transform.SetActive(true);
                m_TransformLock.SetActive(false);
                m_TransformBtn.isEnabled = true;

                if (bNew == true)
                {
                    Global.ContentsMgr.SetNew(ECONTENTS_LIMIT_TYPE.CONTENTS_LIMIT_TRANSFORM);
                }
            }
            break;

            case ECONTENTS_LIMIT_SUB_TYPE.ENABLE_LOCK:
            {
                m_Transform.SetActive(true);
                m_TransformLock.SetActive(true);
                m_TransformBtn.isEnabled = false;
            }
            break;

            case ECONTENTS_LIMIT_SUB_TYPE.DISABLE:
            {
                m_Transform.SetActive(false);
                m_TransformLock.SetActive(false);
                m_TransformBtn.isEnabled = false;
            }
            break;
        }
    }

    /// <summary>
    /// Refreshes the joystick, skill, quick slot and transform lock overlays from the hero's stop
    /// flags.
    /// </summary>
    public void CheckState()
    {
        if (Global.HERO != null)
        {
            LockMoveStop();
            LockSkill();
            LockQuickSlot();
            LockTransformBtn();
        }
    }

    void LockMoveStop()
    {
        if (Global.HERO.ObjectState.IsMoveStop == true)
        {
            if (m_JoyStickLock.activeSelf == false)
            {
                m_JoyStickLock.SetActive(true);
            }
        }
        else
        {
            if (m_JoyStickLock.activeSelf == true)
            {
                m_JoyStickLock.SetActive(false);
            }
        }
    }

    void LockSkill()
    {
        // Attack-stopped heroes get SetLock(true, false), and all other cases get SetLock(false,
        // true).
        bool Enable = false;
        bool Change = true;

        if (Global.HERO.ObjectState.IsAttackStop == true)
        {
            Enable = true;
            Change = false;
        }

        for (int i = 0; i < m_SkillIcon.Length; ++i)
        {
            if (m_SkillIcon[i].gameObject.activeSelf == true)
            {
                m_SkillIcon[i].SetLock(Enable, Change);
            }
        }

        for (int i = 0; i < m_TransformSkill.Length; ++i)
        {
            if (m_TransformSkill[i].gameObject.activeSelf == true)
            {
                m_TransformSkill[i].SetLock(Enable, Change);
            }
        }
    }

    void LockQuickSlot()
    {
        // A slot shows its lock only when items are stopped and that slot has an item, so an empty
        // slot never shows a lock.
        if( Global.HERO.ObjectState.IsItemStop == true &&
            Global.SlotMgr.IsSetQuitSlotItem(EQUICK_SLOT.QUICK_HP) )
        {
            if (m_QuilckSlotLock[0].gameObject.activeSelf == false)
            {
                m_QuilckSlotLock[0].gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_QuilckSlotLock[0].gameObject.activeSelf == true)
            {
                m_QuilckSlotLock[0].gameObject.SetActive(false);
            }
        }

        if( Global.HERO.ObjectState.IsItemStop == true && 
            Global.SlotMgr.IsSetQuitSlotItem(EQUICK_SLOT.QUICK_SP) )
        {
            if (m_QuilckSlotLock[1].gameObject.activeSelf == false)
            {
                m_QuilckSlotLock[1].gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_QuilckSlotLock[1].gameObject.activeSelf == true)
            {
                m_QuilckSlotLock[1].gameObject.SetActive(false);
            }
        }        
    }

    void LockTransformBtn()
    {
        // While transform content is inactive, the lock is left as CheckContentsLimit set it.
        if( Global.ContentsMgr.IsActiveContents( ECONTENTS_LIMIT_TYPE.CONTENTS_LIMIT_TRANSFORM ) == false )
            return;

        if (Global.HERO.ObjectState.IsAttackStop == true)
        {
            if (m_TransformLock.activeSelf == false)
            {
                m_TransformLock.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_TransformLock.activeSelf == true)
            {
                m_TransformLock.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// For guide step ELEVENTH_COMPLETE_3 it returns the transform button and its child widget and
    /// adds target.FunctionName to the button's click list. Any other step returns false with both
    /// outputs null.
    /// </summary>
    public bool EnableGuide(EGUIDE_STEP curStep, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;

        switch (curStep)
        {
            case EGUIDE_STEP.ELEVENTH_COMPLETE_3:
                {
                    go = m_TransformBtn.gameObject;
                    widget = m_TransformBtn.transform.GetComponentInChildren<UIWidget>();
                    UIButton button = m_TransformBtn;
                    if (button != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        button.onClick.Add(eventDelegate);
                        return true;
                    }
                }
                break;
        }
        return false;
    }
    public void DisableGuide(EGUIDE_STEP curStep)
    {
        switch (curStep)
        {
            case EGUIDE_STEP.ELEVENTH_COMPLETE_4:
                {
                    UIButton button = m_TransformBtn;
                    if (button != null)
                    {
                        // Removes the second click entry, which is where EnableGuide's delegate
                        // lands when the button had one handler before it.
                        if (button.onClick.Count >= 2)
                        {
                            button.onClick.RemoveAt(1);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Asks for confirmation with the point cost of PET_REVIVE and, on confirm, requests a life
    /// time update for the pet's slot. The same pet-type and remaining-life checks as OnUpdate
    /// apply, plus item and network locks.
    /// </summary>
    public void OnPetReviveBtn()
    {
        CItem PetItem = Global.ItemMgr.FindItem((ushort)EITEM_EQUIP.EQUIP_SLOT_PET);
        if (PetItem == null) 
            return;
        if (PetItem.ItemDef.Value.Type != (ushort)EITEM_TYPE.ITEM_TYPE_PET) 
            return;

        if (PetItem.IsLock() == true)
            return;

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
            return;

        if (PetItem.GetLifeTime() <= 0)
            return;

        SPointUse? PointUse = Global.DataMgr.GetPointUse(EPOINTUSE_TYPE.PET_REVIVE);
        if (PointUse != null)
        {
            Global.WindowMgr.CreateMsgBoxPoint(null, Global.DataMgr.GetInterFaceText((uint)ETEXT_ID.PET_REVIVE), (EPOINT_TYPE)PointUse.Value.PointType, PointUse.Value.PointBalance, null, (bool b) =>
            {
                if (b == true)
                {
                    Global.NetworkMgr.ReqUpdateItemLifeTime(PetItem.m_SlotPos);
                }
            });
        }
    }


    /// <summary>
    /// Shows or hides the sidebar holding the achievement and leaderboard buttons.
    /// </summary>
    public void OnBtnGPGS()
    {
        m_GPGBtnSiderBar.SetActive(!m_GPGBtnSiderBar.activeSelf);
    }
    public void OnBtnGPG_Achievements()
    {
        Global.GPG.OpenUIAchievement();
    }

    public void OnBtnGPG_LeaderBoards()
    {
        Global.GPG.OpenUILeaderboard();
    }

#region 탈것


    /// <summary>
    /// The button is shown only when a vehicle is set and the hero is idle, meaning none of the
    /// listed movement, combat, transform, map-change or contents states hold. While riding it
    /// offers the off text without highlight; otherwise it offers the on text with highlight.
    /// </summary>
    public void UpdateVehicle()
    {
        if (Global.HERO == null)
        {
            GlobalUtill.GameObjectActive(m_VehicleBtn.gameObject, false);
            return;
        }

        if (!Global.HERO.Vehicle.IsSetVehicle)
        {
            GlobalUtill.GameObjectActive(m_VehicleBtn.gameObject, false);
            return;
        }

        if (Global.HERO.IsMove() ||
            Global.HERO.ObjectState.IsAutoMove ||
            Global.HERO.ObjectState.IsMoveStop ||
            Global.HERO.ObjectState.IsAttack ||
            Global.HERO.ObjectState.IsAttackFollow ||
            Global.HERO.ObjectState.IsAttackStop ||
            Global.HERO.ObjectState.IsItemStop ||
            Global.HERO.ObjectState.IsMapchange ||
            Global.HERO.ObjectState.IsDie ||
            Global.HERO.ObjectState.IsTransform ||
            Global.HERO.ObjectState.IsAutoHunting ||
            Global.HERO.ObjectState.IsPlayerView ||
            Global.HERO.ObjectState.IsLivingContents)
        {
            GlobalUtill.GameObjectActive(m_VehicleBtn.gameObject, false);
            return;
        }


        GlobalUtill.GameObjectActive(m_VehicleBtn.gameObject, true);
        if (Global.HERO.Vehicle.IsVehicle)
        {
            m_VehicleBtn.SetText((uint)ETEXT_ID.VEHICLE_OFF_TXT);
            m_VehicleBtn.SetHighlight(false);
        }
        else
        {
            m_VehicleBtn.SetText((uint)ETEXT_ID.VEHICLE_ON_TXT);
            m_VehicleBtn.SetHighlight(true);
        }
    }
    public void OnVehicleBtn()
    {
        if (Global.HERO == null) return;
        if (!Global.HERO.Vehicle.IsSetVehicle) return;
        if (m_bVehicleCoolTime) return;

        // Second guard on the same 2-second window, using the press time; a value of 0 means no
        // press yet.
        if (m_VehicleCoolTime != 0.0f && Time.time - m_VehicleCoolTime < 2.0f)
        {
            return;
        }

        // The cooldown starts before the network lock check, so a press during a pending state
        // change still locks the button for 2 seconds without sending anything.
        m_bVehicleCoolTime = true;
        m_VehicleCoolTime = Time.time;

        if (Global.HERO.Vehicle.IsVehicle)
        {
            if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.STATE))
                Global.NetworkMgr.ReqChangeState(EOBJECT_STATE.STATE_NONE);
        }
        else
        {
            if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.STATE))
                Global.NetworkMgr.ReqChangeState(EOBJECT_STATE.STATE_RIDING);
        }


    }

#endregion

}
