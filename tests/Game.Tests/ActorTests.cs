/*
 * Tests of actors, animation, effects, influence, territory and arena; each one starts with
 * World.GameScene(), then creates objects either by feeding server packets through World.Answer or
 * by calling the Global managers directly. EngineHost.RunFrames advances time and
 * EngineHost.RunUntil polls a condition for a number of frames; results are checked on object
 * state, on children found under a unit, or on the requests the client sends. Those requests are
 * read back by command from a World.Peer opened in a using block. The helpers at the top build a
 * character record, send a state-change answer, and find effects and mounts by walking a unit's
 * children.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;
using UnityEngine;
using Xunit;

// Actors, animation, effects, influence, territory and arena, as the first scene joins them.
public class ActorTests
{
    /// <summary>
    /// Builds a record with race 1, class 1, level 5, move speed 7.5 and 100 of 100 hp; tests that
    /// need another race or gender change the fields on the returned value.
    /// </summary>
    static CHARACTER_INFO Character(uint Id, string Name)
    {
        CHARACTER_INFO Info = new CHARACTER_INFO();
        Info.Id = Id;
        Info.szName = Name;
        Info.Race = 1;
        Info.Class = 1;
        Info.Lev = 5;
        Info.MoveSpeed = 7.5f;
        // The chained assignment sets MaxHp to 100 first, then copies that into CurHp, so the
        // character starts at full health.
        Info.CurHp = Info.MaxHp = 100;
        return Info;
    }

    // The hero in the field, with its model in.
    static CHero Hero(params ITEM_INFO[] Items)
    {
        return World.Hero(Items);
    }

    /// <summary>
    /// Wraps the state in an ANS_CHANGE_STATE answer and feeds it to World.Answer as if it came
    /// from the server; the mount test uses state 20 and state 0.
    /// </summary>
    static void ChangeState(uint State)
    {
        ANS_CHANGESTATE Ans = new ANS_CHANGESTATE();
        Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_CHANGE_STATE);
        Ans.State = State;
        World.Answer(Ans);
    }

    // An effect (its prefab's name) shows on the object's unit.
    static bool HasEffect(CBaseObject Obj, string Name)
    {
        // Matches by name prefix, so an instance whose name has a suffix after the prefab name
        // (Unity adds "(Clone)" to copies) still counts.
        foreach (CEffect Eff in Obj.Unit.GetComponentsInChildren<CEffect>())
            if (Eff.name.StartsWith(Name))
                return true;
        return false;
    }

    // The mount shown under the rider's foot bone (null: none).
    static string Mount(CBaseObject Rider)
    {
        // Returns a name only when exactly one CVehicleAniEvent sits under the foot bone, so both
        // no horse and two horses give null.
        GameObject Foot = Rider.Unit.GetBaseParts(ECHAR_PARTS.foot_Dummy);
        CVehicleAniEvent[] Horses = Foot.GetComponentsInChildren<CVehicleAniEvent>();
        return Horses.Length == 1 ? Horses[0].name : null;
    }

    [Fact]
    public void AnotherCharacterFromItsRecordGetsItsNameSpeedAndEquipment()
    {
        World.GameScene();
        SYN_CHARACTERIN Syn = new SYN_CHARACTERIN();
        Syn.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_ENTER_CHARACTER);
        Syn.CharacterInfo = Character(7, "Visitor");
        Syn.EquipItemNum = 1;
        EQUIPITEM_INFO Body = new EQUIPITEM_INFO();
        Body.ItemId = 901;
        Body.Pos = (ushort)EITEM_EQUIP.EQUIP_SLOT_BODY;
        Body.Enhanced = 2;
        World.Answer(Syn, Body);

        // The as cast yields null if the object under id 7 is not a CCharacter, and the NotNull
        // check catches both that and a missing object.
        CCharacter Other = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, 7) as CCharacter;
        Assert.NotNull(Other);
        // RunUntil is used as true when the condition is met within the frame limit (300 here);
        // the model loads over frames, so name and parts are only checked after it.
        Assert.True(EngineHost.RunUntil(() => Other.Unit.LoadModelComplete, 300));
        Assert.Equal("Visitor", Other.Unit.NameCard.Name);
        Assert.Equal(7.5f, Other.ObjectInfo.m_MoveSpeed);
        // The record's 7.5 divided by the class speed of 5 gives the 1.5 that MoveSpeed() returns.
        Assert.Equal(1.5f, Other.MoveSpeed());                  // against the class's speed of 5
        Assert.Equal((ushort)901, Other.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_BODY].Def.Value.Id);
        Assert.Equal(2, Other.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_BODY].Enhance);
        // The parts of the equipped body item arrive after the model, so they are polled for
        // rather than checked at once.
        Assert.True(EngineHost.RunUntil(() => Other.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_BODY].PartsInfo != null, 300));

        // Leaving view (SYN_EXIT_CHARACTER) forgets it and destroys its unit.
        SYN_CHARACTEROUT Out = new SYN_CHARACTEROUT();
        Out.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_EXIT_CHARACTER);
        Out.Id = 7;
        // The GameObject is kept before the exit packet so it can still be checked after the
        // character is forgotten.
        GameObject Unit = Other.Unit.gameObject;
        World.Answer(Out);
        // One frame runs before the checks so that the unit's destruction has taken place; Unity's
        // == on a destroyed object gives true, which is why the test uses == null and not
        // Assert.Null.
        EngineHost.Frame();
        Assert.Null(Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, 7));
        Assert.True(Unit == null);
    }

    [Fact]
    public void AnItemGroupCoolingAtLoginStillCools()
    {
        World.GameScene();
        ITEM_COOLTIME_INFO Cool = new ITEM_COOLTIME_INFO();
        Cool.CoolTimeId = 1;
        Cool.CoolTime = 30f;
        Cool.LeftTime = 1f;
        // The group has a 30 s cool time with only 1 s left; at the 30 frames per second implied
        // by the two-second comment below, 40 frames are about 1.33 s, past the remaining second.
        World.Hero(null, null, new[] { Cool });
        Assert.True(Global.ItemMgr.IsItemGroupCoolTime(1));
        EngineHost.RunFrames(40);
        Assert.False(Global.ItemMgr.IsItemGroupCoolTime(1));
    }

    [Fact]
    public void TheHerosTapOnTheGroundSendsAMoveRequestAndAStopEndsIt()
    {
        World.GameScene();
        CHero Me = Hero();
        using (World.Peer Srv = new World.Peer())
        {
            // Tap returns true when the tap is taken; 15 frames give the hero time to send its
            // move request.
            Assert.True(EngineHost.Tap(6f, 8f));
            EngineHost.RunFrames(15);
            // Read takes the next packet of the given command from the peer; the destination must
            // match the tap to 2 decimals.
            REQ_MOVECHARACTER Move = Srv.Read<REQ_MOVECHARACTER>(EPAKCETCMD.REQ_MOVE_CHARACTER);
            Assert.Equal(6f, Move.DestPosX, 2);
            Assert.Equal(8f, Move.DestPosY, 2);
            Assert.True(Me.IsMove());

            // Stopping sends a second move request whose destination is the current position
            // (equal to 3 decimals), which is how the server learns the move has ended.
            Assert.True(Me.MoveStop());
            REQ_MOVECHARACTER Stop = Srv.Read<REQ_MOVECHARACTER>(EPAKCETCMD.REQ_MOVE_CHARACTER);
            Assert.Equal(Stop.PosX, Stop.DestPosX, 3);
            Assert.Equal(Stop.PosY, Stop.DestPosY, 3);
            Assert.False(Me.IsMove());
        }
    }

    [Fact]
    public void MovingThreeSecondsWithAMountAsksToRide()
    {
        World.GameScene();
        CHero Me = Hero();
        // Item 902 goes into the pet slot; the mount tests below use it as the horse.
        Me.ItemEquip(EITEM_EQUIP.EQUIP_SLOT_PET, true, true, true, 0, IGlobal.DataMgr.GetItemDef(902), false);
        using (World.Peer Srv = new World.Peer())
        {
            Assert.True(EngineHost.Tap(90f, 0f));
            // 60 frames on foot plus at most 45 more (105 frames, about 3.5 s) bound when the
            // riding request must appear, so it may not come before 2 s but must come by 3.5 s.
            EngineHost.RunFrames(60);                            // two seconds on foot
            Srv.Read<REQ_MOVECHARACTER>(EPAKCETCMD.REQ_MOVE_CHARACTER);
            Assert.True(Me.IsMove());
            // The STATE net lock is the sign that the riding request has been sent, so it is
            // checked to be off before and on after.
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.STATE));
            Assert.True(EngineHost.RunUntil(() => Global.NetworkMgr.IsNetLock(ENET_LOCK.STATE), 45));
            Assert.Equal((uint)EOBJECT_STATE.STATE_RIDING, Srv.Read<REQ_CHANGESTATE>(EPAKCETCMD.REQ_CHANGE_STATE).State);
        }
    }

    [Fact]
    public void AMonstersHpUpdateReachesItsNameCard()
    {
        World.GameScene();
        // Monster 30 is created straight through the manager instead of through a packet; its name
        // card exists only once the model has loaded.
        CMonster Monster = Global.ObjectMgr.Net_CreateMonster(30, 1, Vector3.zero, Vector3.forward, 100, 100, 0f, 0f, 0f, 0, new PARENT_INFO(), 0f);
        Assert.True(EngineHost.RunUntil(() => Monster.Unit.LoadModelComplete, 300));

        SYN_UPDATEMONSTERHP Syn = new SYN_UPDATEMONSTERHP();
        Syn.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_UPDATE_MONSTER_HP);
        Syn.Id = 30;
        Syn.CurHp = 50;
        Syn.MaxHp = 200;
        World.Answer(Syn);
        // The ratio uses the update's own maximum: 50 of 200 is 0.25, not the 50 of 100 the
        // monster was created with.
        Assert.Equal(0.25f, Monster.Unit.NameCard.Hp);
    }

    [Fact]
    public void AnNpcsQuestStateShowsTheQuestMarker()
    {
        World.GameScene();
        Hero();
        CNpc Npc = Global.ObjectMgr.Net_CreateNpc(40, 1, new Vector3(3f, 0f, 3f), Vector3.forward);
        Assert.True(EngineHost.RunUntil(() => Npc.Unit.LoadModelComplete, 300));

        // The marker may appear inactive or after a delay, so the test polls until it exists and
        // is active.
        Global.ObjectMgr.UpdateNpcQuestMark();
        Assert.True(EngineHost.RunUntil(() => Marker(Npc) != null && Marker(Npc).activeSelf, 300));
        // The marker hangs directly under the unit's transform, not deeper in its model.
        Assert.Same(Npc.Unit.transform, Marker(Npc).transform.parent);
    }

    // The quest-giver marker effect hanging under the NPC's unit.
    static GameObject Marker(CNpc Npc)
    {
        // Returns the first CEffect under the unit, inactive ones included, or null when there is
        // none; the loop ends on its first element.
        foreach (CEffect Eff in Npc.Unit.GetComponentsInChildren<CEffect>(true))
            return Eff.gameObject;
        return null;
    }

    [Fact]
    public void AMountRidesOnState20AndDismountsOn0()
    {
        World.GameScene();
        CHero Me = Hero();
        Me.ItemEquip(EITEM_EQUIP.EQUIP_SLOT_PET, true, true, true, 0, IGlobal.DataMgr.GetItemDef(902), false);
        // Equipping a mount only makes one available; riding starts with state 20.
        Assert.True(Me.Vehicle.IsSetVehicle);
        Assert.False(Me.Vehicle.IsVehicle);

        ChangeState(20);
        Assert.True(Me.Vehicle.IsVehicle);
        // the horse shows under the rider's foot bone, and the summon effect (69) plays and ends
        Assert.True(EngineHost.RunUntil(() => Mount(Me) == "mount_horse(Clone)" && HasEffect(Me, "fx_vehiclesummon"), 300));
        Assert.True(EngineHost.RunUntil(() => !HasEffect(Me, "fx_vehiclesummon"), 90));
        ChangeState(0);
        Assert.False(Me.Vehicle.IsVehicle);
        Assert.Null(Mount(Me));

        // Without a mount equipped, state 20 rides nothing.
        Me.ItemRemoveEquip(EITEM_EQUIP.EQUIP_SLOT_PET, false);
        // With the pet slot empty, state 20 leaves the hero on foot.
        ChangeState(20);
        Assert.False(Me.Vehicle.IsVehicle);

        // The Gray Horse rides its own model.
        Me.ItemEquip(EITEM_EQUIP.EQUIP_SLOT_PET, true, true, true, 0, IGlobal.DataMgr.GetItemDef(903), false);
        Assert.True(Me.Vehicle.IsSetVehicle);
        ChangeState(20);
        // Equipping item 903 instead shows a different horse model under the same foot bone.
        Assert.True(EngineHost.RunUntil(() => Mount(Me) == "mount_horse_gray(Clone)", 300));
    }

    [Fact]
    public void AnElfAndABeastStandInTheirRacesBodyAndTheHorseSitsOnIt()
    {
        World.GameScene();
        CHARACTER_INFO Elf = Character(7, "Elf"), Beast = Character(8, "Beast");
        Elf.Race = 2;
        Elf.Gender = 1;
        Beast.Race = 3;
        // Race 2 with gender 1 must load Body_EW and race 3 must load Body_DM, both checked by the
        // name of the loaded model.
        CCharacter ElfUnit = Global.ObjectMgr.Net_CreateCharacter(Elf, null, null, null, null);
        CCharacter BeastUnit = Global.ObjectMgr.Net_CreateCharacter(Beast, null, null, null, null);
        Assert.True(EngineHost.RunUntil(() => ElfUnit.Unit.LoadModelComplete && BeastUnit.Unit.LoadModelComplete, 300));
        Assert.Equal("Body_EW(Clone)", ElfUnit.Unit.m_ModelTransform.name);
        Assert.Equal("Body_DM(Clone)", BeastUnit.Unit.m_ModelTransform.name);

        BeastUnit.ItemEquip(EITEM_EQUIP.EQUIP_SLOT_PET, true, true, true, 0, IGlobal.DataMgr.GetItemDef(902), false);
        // VehicleStart mounts without a state change, which shows that the horse also sits on this
        // body.
        BeastUnit.Vehicle.VehicleStart();
        Assert.True(EngineHost.RunUntil(() => Mount(BeastUnit) == "mount_horse(Clone)", 300));
    }

    [Fact]
    public void ASkillPlaysItsClipAndEffectsAndTheClipsEndEndsTheAttack()
    {
        World.GameScene();
        CHero Me = World.Hero(null, new[] { new SKILL_INFO() { SkillId = 101, Lev = 1 } });
        Me.ItemEquip(EITEM_EQUIP.EQUIP_SLOT_PET, true, true, true, 0, IGlobal.DataMgr.GetItemDef(902), false);
        Me.ObjectIdentity.m_Idx = 1;                            // not the wolf's parent (0: none)
        CMonster Wolf = Global.ObjectMgr.Net_CreateMonster(30, 1, Vector3.zero, Vector3.forward, 100, 100, 0f, 0f, 0f, 0, new PARENT_INFO(), 0f);
        Assert.True(EngineHost.RunUntil(() => Wolf.Unit.LoadModelComplete, 300));
        CBottomWindow Bottom = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM);
        // The vehicle button must be visible first, so its hiding during the attack and its return
        // afterwards mean something.
        Assert.True(EngineHost.RunUntil(() => Bottom.m_VehicleBtn.gameObject.activeSelf, 300));
        using (World.Peer Srv = new World.Peer())
        {
            Me.SetTarget(Wolf);
            // ExecuteSkill returns true and sends REQ_USESKILL with the skill id before the
            // animation check.
            Assert.True(Global.SkillMgr.ExecuteSkill(Me, 101));
            Assert.Equal(101, Srv.Read<REQ_USESKILL>(EPAKCETCMD.REQ_USE_SKILL).SkillId);
            // skilldef 101's ActionId 10101: the animationdef clip, the start effect on the hero
            Assert.Equal(10101u, Me.Unit.m_AniContorl.PlayAnimationID);
            Assert.True(EngineHost.RunUntil(() => HasEffect(Me, "fx_skillstart"), 10));
            Assert.False(Bottom.m_VehicleBtn.gameObject.activeSelf);    // hidden while the attack lasts
            // the clip's return event: the hit effect on the wolf; its end event: the attack is over
            Assert.True(EngineHost.RunUntil(() => HasEffect(Wolf, "fx_skillhit"), 30));
            Assert.True(Me.ObjectState.IsAttack);
            Assert.True(EngineHost.RunUntil(() => !Me.ObjectState.IsAttack, 30));
            // When the attack ends, the unit goes back to the clip its animation control maps to
            // Idle.
            Assert.Equal((uint)Me.Unit.m_AniContorl[EAnimationType.Idle], Me.Unit.m_AniContorl.PlayAnimationID);
            // One more frame passes before the start effect is gone and the vehicle button is
            // back.
            EngineHost.Frame();
            Assert.False(HasEffect(Me, "fx_skillstart"));
            Assert.True(Bottom.m_VehicleBtn.gameObject.activeSelf);
        }
    }

    [Fact]
    public void AnotherUnitsSkillPlaysOnItAndOnlyItsLastClipEndsItsAttack()
    {
        World.GameScene();
        Hero();
        SYN_CHARACTERIN In = new SYN_CHARACTERIN();
        In.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_ENTER_CHARACTER);
        In.CharacterInfo = Character(7, "Visitor");
        World.Answer(In);
        CBaseObject Other = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, 7);
        // The test also waits for SkillAct, since the skill packet below is handled on it.
        Assert.True(EngineHost.RunUntil(() => Other.Unit.LoadModelComplete && Other.SkillAct != null, 300));

        SYN_USESKILL Use = new SYN_USESKILL();
        Use.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_CHARACTER_USE_SKILL);
        Use.Id = 7;
        Use.SkillId = 102;
        World.Answer(Use);
        // The clip id is checked right after the answer, without running a frame, so the skill
        // starts its clip at once.
        Assert.Equal(10102u, Other.Unit.m_AniContorl.PlayAnimationID);
        EngineHost.RunFrames(20);
        // a second skill before the first clip's end: that end no longer ends the attack
        Use.SkillId = 101;
        World.Answer(Use);
        Assert.Equal(10101u, Other.Unit.m_AniContorl.PlayAnimationID);
        EngineHost.RunFrames(20);
        // After 40 frames in all the attack still holds, because the first clip's end no longer
        // counts; within 30 more frames the second clip's end ends it.
        Assert.True(Other.ObjectState.IsAttack);
        Assert.True(EngineHost.RunUntil(() => !Other.ObjectState.IsAttack, 30));

        // A monster's bite (the skill its monsterdef row names, 1001): its clip, the hit effect on the hero, and the clip's end ends its attack.
        CMonster Wolf = Global.ObjectMgr.Net_CreateMonster(30, 1, Vector3.zero, Vector3.forward, 100, 100, 0f, 0f, 0f, 0, new PARENT_INFO(), 0f);
        Assert.True(EngineHost.RunUntil(() => Wolf.Unit.LoadModelComplete, 300));
        // The same packet object is reused with the monster header, the wolf's id and the hero as
        // target.
        Use.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_MONSTER_USE_SKILL);
        Use.Id = 30;
        // The skill id is read from monsterdef row 1 and not written out; the clip id 1001 is then
        // checked against it.
        Use.SkillId = IGlobal.DataMgr.GetMonsterDef(1).Value.SkillId;
        Use.TargetType = (byte)EOBJECT_TYPE.OBJECT_TYPE_CHARACTER;
        Use.TargetId = Global.HERO.GetId();
        World.Answer(Use);
        Assert.Equal(1001u, Wolf.Unit.m_AniContorl.PlayAnimationID);
        Assert.True(EngineHost.RunUntil(() => HasEffect(Global.HERO, "fx_skillhit"), 30));
        Assert.True(EngineHost.RunUntil(() => !Wolf.ObjectState.IsAttack, 30));
    }

    [Fact]
    public void AnAnimationsEndEventCallsBack()
    {
        World.GameScene();
        CHero Me = Hero();
        CAniControl Ani = Me.Unit.m_AniContorl;
        List<EAniEventType> Events = new List<EAniEventType>();
        Ani.Play(3);                                            // its callbacks are set after Play
        // The callback records only the event type; the id and name it is given are ignored.
        Ani.SetAniEndEvent(3, (Id, Name, Type) => Events.Add(Type), null);
        Assert.True(EngineHost.RunUntil(() => Events.Count > 0, 300));
        Assert.Equal(EAniEventType.Complete, Events[0]);

        // Only one event came, so the end did not also report another type.
        Assert.Single(Events);

        // Another animation played first cancels the end event waiting.
        List<EAniEventType> Old = new List<EAniEventType>();
        Ani.Play(3);
        Ani.SetAniEndEvent(3, (Id, Name, Type) => Old.Add(Type), null);
        // Playing clip 1 while clip 3 is still running is what must turn the waiting end event
        // into a cancel.
        Ani.Play(1);
        EngineHost.RunFrames(60);
        // After 60 frames the old callback has had exactly one Cancel and no Complete.
        Assert.Equal(new[] { EAniEventType.Cancel }, Old.ToArray());
    }

    [Fact]
    public void AnEffectIsCreatedUnderItsParentAndEnded()
    {
        World.GameScene();
        GameObject Parent = new GameObject("Parent");
        CEffect Made = null;
        bool Done = false;
        // Done is kept apart from Made because the callback could also be given null, which the
        // NotNull check then catches.
        Global.EffectMgr.CreateEffect(5101, Parent.transform, (CEffect Eff) => { Made = Eff; Done = true; });
        Assert.True(EngineHost.RunUntil(() => Done, 300));
        Assert.NotNull(Made);
        Assert.Same(Parent.transform, Made.transform.parent);
        // The plain scale is kept so the scaled overload below can be compared to twice this
        // value.
        Vector3 Plain = Made.transform.localScale;

        Made.EffectEnd();
        Assert.False(Made.gameObject.activeSelf);

        // The level up's effect lives the time its prefab gives (2 s) and ends by itself.
        CEffect LevelUp = null;
        Global.EffectMgr.CreateEffect(52, Parent.transform, (CEffect Eff) => LevelUp = Eff);
        Assert.True(EngineHost.RunUntil(() => LevelUp != null, 300));
        // 45 frames (1.5 s) after Play the effect still exists; at most 30 frames more (2.5 s in
        // all) it must be gone, which brackets the 2 s given by its prefab.
        LevelUp.Play();
        EngineHost.RunFrames(45);
        Assert.True(LevelUp != null);
        Assert.True(EngineHost.RunUntil(() => LevelUp == null, 30));

        // Placed at a start point under its parent and scaled 2, an effect that is not only
        // particles is twice its plain size, as the other scaled overloads make it.
        CEffect Scaled = null;
        // The start point is asserted as a world position after the effect is made.
        Global.EffectMgr.CreateEffect(5101, Parent.transform, new Vector3(1, 0, 2), 2f, (CEffect Eff) => Scaled = Eff);
        Assert.True(EngineHost.RunUntil(() => Scaled != null, 300));
        Assert.False(Scaled.m_OnlyParticle);
        Assert.True(Scaled.transform.position == new Vector3(1, 0, 2));
        Assert.True(Scaled.transform.localScale == Plain * 2f, Scaled.transform.localScale.ToString());

        // An unknown file id answers null.
        bool Unknown = false;
        // No frame runs before the check, so the callback for an unknown id has to come during the
        // call itself.
        Global.EffectMgr.CreateEffect(65000, Parent.transform, (CEffect Eff) => Unknown = Eff == null);
        Assert.True(Unknown);
    }

    [Fact]
    public void AnInfluenceIsAddedTicksDownAndIsRemoved()
    {
        World.GameScene();
        CHero Me = Hero();
        // Influence 1 is added to the hero; the later call with 0 as the third argument shows that
        // a 0 there gives no expiry.
        CInfluenceInfo Info = Global.InfluenceMgr.AddInfluence(Me, 1, 1000f, 5f);
        Assert.NotNull(Info);
        Assert.Same(Info, Me.ObjectInfluence.GetInfluenceInfo(1));
        Assert.True(EngineHost.RunUntil(() => Info.m_InfluenceEffect != null, 10));   // its effect hangs on the hero
        EngineHost.RunFrames(6);
        // After the frames run, the applied time must lie between 0.01 and 0.85.
        Assert.InRange(Info.m_ApplyTime, 0.01f, 0.85f);
        CEffect Eff = Info.m_InfluenceEffect;
        Assert.True(Eff.transform.IsChildOf(Me.Unit.transform));
        Assert.True(EngineHost.RunUntil(() => Me.ObjectInfluence.GetInfluenceInfo(1) == null, 300));
        // The effect is kept before the influence ends, so that this check shows it was destroyed
        // along with the influence.
        Assert.True(Eff == null);                                // ended with it

        // An unknown influence is not added; one without time lasts until deleted.
        Assert.Null(Global.InfluenceMgr.AddInfluence(Me, 999, 1000f, 0f));
        Global.InfluenceMgr.AddInfluence(Me, 1, 0f, 5f);
        EngineHost.RunFrames(60);
        Assert.NotNull(Me.ObjectInfluence.GetInfluenceInfo(1));
        Global.InfluenceMgr.DelInfluence(Me, 1);
        Assert.Null(Me.ObjectInfluence.GetInfluenceInfo(1));
    }

    [Fact]
    public void TheTerritoryManagerSaysWhenAnUpgradeIsPossible()
    {
        World.GameScene();
        // The hero carries 40 of item 2 in its inventory, the items the upgrade check counts.
        Hero(new ITEM_INFO { Idx = 1, ItemId = 2, Pos = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS, Amount = 40 });

        ANS_TERRITORYLIST Ans = new ANS_TERRITORYLIST();
        Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_TERRITORYLIST);
        Ans.TerritoryNum = 1;
        CHARACTER_TERRITORY Land = new CHARACTER_TERRITORY();
        Land.Type = 0;
        Land.Grade = 1;
        // The list answer carries one territory, of type 0 at grade 1, passed after the packet.
        World.Answer(Ans, Land);
        Assert.True(Global.TerritoryMgr.IsUpGrade(0));          // level 5 and 40 of the 30 items
        Assert.True(Global.TerritoryMgr.IsUpGrade());

        Land.State = 1;                                          // an upgrade under way
        // Set replaces the stored territory with the changed record, so each following check sees
        // the new state or grade.
        Global.TerritoryMgr.Set(Land);
        Assert.False(Global.TerritoryMgr.IsUpGrade(0));
        Land.State = 0;
        Land.Grade = 2;                                          // the next grade needs level 50
        Global.TerritoryMgr.Set(Land);
        Assert.False(Global.TerritoryMgr.IsUpGrade(0));
        Land.Grade = 3;                                          // the top grade
        Global.TerritoryMgr.Set(Land);
        Assert.False(Global.TerritoryMgr.IsUpGrade(0));
        // There is no territory of type 10, so no upgrade is possible for it.
        Assert.False(Global.TerritoryMgr.IsUpGrade(10));
    }

    [Fact]
    public void TheArenaKeepsItsRankingPages()
    {
        World.GameScene();
        CArena Arena = Global.InDungeonMgr.Arena;
        using (World.Peer Srv = new World.Peer())
        {
            ANS_ARENAEVENTRANKING Ans = new ANS_ARENAEVENTRANKING();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ARENAEVENTRANKING);
            // The answer carries the arena's own id, so the arena takes it as its ranking page.
            Ans.ArenaId = Arena.ArenaId;
            Ans.Page = 1;
            // The page has no entries; only the page number and the max-page flag are checked.
            Ans.RankNum = 0;
            World.Answer(Ans);
            Assert.Equal(1, Arena.CurPage);
            Assert.False(Arena.IsMaxPage);

            Arena.ReqPage(20);                                  // the page shown is not full yet
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON));
            Arena.ReqPage(40);
            // The second ReqPage call sends a request for page 2, the one after the current page.
            Assert.Equal(2, Srv.Read<REQ_ARENAEVENTRANKING>(EPAKCETCMD.REQ_ARENAEVENTRANKING).Page);

            Ans.Page = 2;
            Ans.bMaxPage = 1;
            World.Answer(Ans);
            // The answer for page 2 clears the INDUNGEON lock that the request had set.
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON));
            Assert.Equal(2, Arena.CurPage);
            Arena.ReqPage(60);             // no page after the last
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON));
        }
    }
}
