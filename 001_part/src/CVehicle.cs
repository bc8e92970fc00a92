/*
 * Attaches a mount model to a character and switches the rider between mounted and unmounted
 * poses, sounds and effects. SetVehicle looks up a vehicle definition from an item, then
 * LoadModelVehicle loads the model asynchronously through the asset bundle cache, parents it under
 * the rider's foot dummy, hides it and runs a callback that starts riding if the character is
 * still flagged as mounted. MoveStartCall and MoveEndCall swap run and idle animations on mount
 * and rider together, and VehicleEnd restores the rider's own animations and weapon. The flags
 * m_IsVehicle, m_VehicleActive, m_IsChangeModel and m_IsPlaySummonSFXLoop are shared by these
 * methods and carry riding state between calls. RemoveVehicle tears down the model, the effect and
 * any pending load.
 */
using UnityEngine;
using System;

public class CVehicle
{
    /// <summary>
    /// The riding character; each method that touches animation, shadows or the model checks it and
    /// its Unit first.
    /// </summary>
    CCharacter m_BaseObject;

    /// <summary>
    /// Id of the model loaded or loading; 0 means none, and LoadModelVehicle returns early when the
    /// same id is requested again.
    /// </summary>
    uint m_ModelFileId;
    /// <summary>
    /// Component on the instantiated mount model; null until a load completes, and most methods
    /// test it to know whether a model exists.
    /// </summary>
    CVehicleAniEvent m_ModelAniEvent;
    /// <summary>
    /// Animation component taken from the same object as m_ModelAniEvent; VehicleAni plays clips on
    /// it by name.
    /// </summary>
    Animation m_Ani;
    SItemDEF? m_VehicleItem;
    /// <summary>
    /// Definition looked up from the item's ModelId; null means no vehicle is set, which
    /// IsSetVehicle reports.
    /// </summary>
    SVehicleDef? m_VehicleDef;

    /// <summary>
    /// Whether the mount model is shown; VehicleActive compares against it to skip a repeated
    /// toggle.
    /// </summary>
    bool m_VehicleActive;
    /// <summary>
    /// True while riding is wanted, set by VehicleStart and VehicleIdle and cleared by VehicleEnd;
    /// the load callback in SetVehicle reads it to decide whether to start riding once the model
    /// arrives.
    /// </summary>
    bool m_IsVehicle;
    /// <summary>
    /// Set when a new model starts loading so the next VehicleStart replays the summon loop even if
    /// one is marked playing and stops the model's animation once; cleared there and in
    /// RemoveVehicle.
    /// </summary>
    bool m_IsChangeModel;
    /// <summary>
    /// Marks that this class started the looping summon sound, so it is stopped when running
    /// starts, in VehicleEnd and when the base is destroyed.
    /// </summary>
    bool m_IsPlaySummonSFXLoop;

    /// <summary>
    /// Effect created by VehicleEff; cleared by its end callback or DeleteVehicleEff, and while it
    /// is non-null no second effect is created.
    /// </summary>
    CEffect m_VehicleEff;

    /// <summary>
    /// Layer indices resolved once per instance and given to the model and its children according
    /// to the rider's object type.
    /// </summary>
    int m_LayerHero = LayerMask.NameToLayer(ELayerName.Hero.ToString());
    int m_LayerCharacter = LayerMask.NameToLayer(ELayerName.Character.ToString());

    public CVehicle(CCharacter BaseObject)
    {
        m_BaseObject = BaseObject;
    }


    /// <summary>
    /// Sound id for running, or 0 when no definition is set.
    /// </summary>
    public uint RunSFXId
    {
        get
        {
            if (m_VehicleDef == null)
                return 0;

            return m_VehicleDef.Value.RunID;
        }
    }

    public bool IsHero
    {
        get
        {
            if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Reads the SummonSFXLoop bit of the definition's Attrib mask; when clear, VehicleStart plays
    /// the summon sound once instead of looping it.
    /// </summary>
    bool IsSummonSFXLoop
    {
        get
        {
            if (m_VehicleDef == null)
                return false;

            if ((m_VehicleDef.Value.Attrib & (uint)EnumVehicleAttrib.SummonSFXLoop) != 0)
                return true;

            return false;
        }
    }

    public bool IsRunSFXLoop
    {
        get
        {
            if (m_VehicleDef == null)
                return false;

            if ((m_VehicleDef.Value.Attrib & (uint)EnumVehicleAttrib.RunSFXLoop) != 0)
                return true;

            return false;
        }
    }

    public bool IsSetVehicle
    {
        get
        {
            return (m_VehicleDef == null) ? false : true;
        }
    }

    public bool IsVehicle
    {
        get
        {
            return m_IsVehicle;
        }
    }

    /// <summary>
    /// Returns without removing anything when the same id is already loaded or loading. Otherwise
    /// RemoveVehicle runs first, and since it clears m_IsChangeModel and the id, both are set after
    /// it.
    /// </summary>
    void LoadModelVehicle(uint ModelFileId, Action LoadEndCall)
    {
        if (m_BaseObject == null)
            return;
        if (m_BaseObject.Unit == null)
            return;

        if (m_ModelFileId == ModelFileId)
        {
            return;
        }

        RemoveVehicle();

        m_IsChangeModel = true;
        m_ModelFileId = ModelFileId;

        Action<UnityEngine.Object> LoadEndCallGlobal = (UnityEngine.Object Res) =>
        {
            // A failed load resets the id so a later request for the same model is not skipped as
            // a duplicate.
            if (Res == null)
            {
                m_ModelFileId = 0;
                return;
            }

            if (m_BaseObject == null)
                return;
            if (m_BaseObject.Unit == null)
                return;

            GameObject FootDummy = m_BaseObject.Unit.GetBaseParts(ECHAR_PARTS.foot_Dummy);
            // If the rider lost its unit or foot dummy while loading, the resource is not
            // instantiated and LoadEndCall never runs.
            if (FootDummy == null)
                return;

            GameObject obj = UnityEngine.Object.Instantiate(Res) as GameObject;
            m_ModelAniEvent = obj.GetComponent<CVehicleAniEvent>();
            if (m_ModelAniEvent != null)
                m_ModelAniEvent.init(this);
            m_Ani = m_ModelAniEvent.GetComponent<Animation>();

            // Zeroed local position and rotation with unit scale put the mount exactly at the foot
            // dummy.
            m_ModelAniEvent.transform.parent = FootDummy.transform;
            m_ModelAniEvent.transform.localPosition = Vector3.zero;
            m_ModelAniEvent.transform.localRotation = Quaternion.Euler(0, 0, 0);
            m_ModelAniEvent.transform.localScale = Vector3.one;

            // The model takes the rider's layer for heroes and characters; other object types keep
            // the prefab's layer.
            if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
            {
                obj.layer = m_LayerHero;
                GlobalUtill.SetChildLayer(m_ModelAniEvent.transform, m_ModelAniEvent.gameObject.layer);
            }
            else if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER)
            {
                obj.layer = m_LayerCharacter;
                GlobalUtill.SetChildLayer(m_ModelAniEvent.transform, m_ModelAniEvent.gameObject.layer);
            }

            // The model starts hidden with the flag kept in step; VehicleActive shows it when
            // riding starts.
            GlobalUtill.GameObjectActive(obj, false);
            m_VehicleActive = false;

            if (LoadEndCall != null)
                LoadEndCall();
        };

        string ModelFile = IGlobal.DataMgr.GetModelFileName(ModelFileId);
        // A null file name is treated like a failed load: the id is reset and no callback runs.
        if (ModelFile == null)
        {
            // A mount whose model file is not in the list loads nothing (as a failed load).
            Debug.LogWarning("vehicle model file not found Id:" + ModelFileId);
            m_ModelFileId = 0;
            return;
        }

        // LoadEndCallGlobal runs when the cache delivers the resource, which is after this method
        // has returned.
        IGlobal.AssetBundleMgr.LoadCache(ModelFile, LoadEndCallGlobal);
    }

    /// <summary>
    /// Clears the effect, model and load state but leaves m_VehicleDef and m_IsVehicle untouched,
    /// which SetVehicle(null) clears itself. With BaseDestroy true it also stops and clears the
    /// looping sound if this vehicle uses or started a summon loop.
    /// </summary>
    public void RemoveVehicle(bool BaseDestroy = false)
    {
        DeleteVehicleEff();

        if (BaseDestroy)
        {
            if (IsSummonSFXLoop || m_IsPlaySummonSFXLoop)
            {
                IGlobal.SoundAction.StopSFXLoop();
                IGlobal.SoundAction.ClearSFXLoop();
            }
        }

        m_Ani = null;
        // No instance but a nonzero id means the load is still pending, so the cache request is
        // cancelled instead of destroying an object.
        if (m_ModelAniEvent == null)
        {
            if (m_ModelFileId != 0)
            {
                string ModelFile = IGlobal.DataMgr.GetModelFileName(m_ModelFileId);
                IGlobal.AssetBundleMgr.StopCacheAsync(ModelFile, null);
            }
        }

        if (m_ModelAniEvent != null)
        {
            UnityEngine.Object.Destroy(m_ModelAniEvent.gameObject);
            m_ModelAniEvent = null;
        }

        m_ModelAniEvent = null;
        m_ModelFileId = 0;
        m_IsChangeModel = false;
    }

    /// <summary>
    /// A null item, or one whose ModelId has no vehicle definition, dismounts and clears all
    /// vehicle state. Otherwise the definition is stored before loading; when the same model id is
    /// already loaded, LoadModelVehicle returns without running LoadEndCall.
    /// </summary>
    public void SetVehicle(SItemDEF? VehicleItem)
    {
        if (VehicleItem == null)
        {
            VehicleEnd();
            RemoveVehicle();
            m_VehicleDef = null;
            m_VehicleItem = null;
            m_IsVehicle = false;
            return;
        }

        m_VehicleItem = VehicleItem;
        m_VehicleDef = IGlobal.DataMgr.GetVehicleLDef(VehicleItem.Value.ModelId);

        if (m_VehicleDef == null)
        {
            VehicleEnd();
            RemoveVehicle();
            m_VehicleDef = null;
            m_VehicleItem = null;
            m_IsVehicle = false;
            return;
        }

        // Runs only after a successful load, does nothing unless riding was turned on meanwhile,
        // and picks the idle or run pose from whether the rider is moving at that moment.
        Action LoadEndCall = () =>
        {
            if (m_IsVehicle)
            {
                if (!m_BaseObject.IsMove())
                {
                    VehicleStart();
                }
                else
                {
                    MoveStartCall();
                }
            }
        };

        LoadModelVehicle(VehicleItem.Value.ModelId, LoadEndCall);
    }

    /// <summary>
    /// Turns riding on and, for the hero only, plays the summon sound: looped when the attribute
    /// bit is set and it is not already running or the model just changed, otherwise once. Returns
    /// false only when the rider, its unit or the definition is missing; if the model is still
    /// loading, VehicleActive and VehicleAni do nothing and the load callback starts riding again.
    /// </summary>
    public bool VehicleStart()
    {
        if (m_BaseObject == null)
            return false;
        if (m_BaseObject.Unit == null)
            return false;
        if (m_VehicleDef == null)
            return false;

        m_IsVehicle = true;
        VehicleEff();

        if (IsHero)
        {
            if (IsSummonSFXLoop)
            {
                if ((!m_IsPlaySummonSFXLoop) || (m_IsChangeModel == true))
                {
                    m_IsPlaySummonSFXLoop = true;
                    IGlobal.SoundAction.PlaySFXLoop(m_VehicleDef.Value.SummonID);
                }
            }
            else
            {
                IGlobal.SoundAction.PlaySFX(m_VehicleDef.Value.SummonID);
            }
        }

        // A newly loaded model gets its animation stopped once before the idle clip is chosen.
        if (m_IsChangeModel == true)
        {
            VehicleAni(EVehicleAni.None);
            m_IsChangeModel = false;
        }

        if (!m_BaseObject.IsMove())
        {
            VehicleActive(true);
            VehicleAni(EVehicleAni.Idle);
            // The rider's end-of-animation event is cleared before its riding idle pose is looped.
            m_BaseObject.Unit.m_AniContorl.SetAniEndEvent(0, null, null);
            m_BaseObject.Unit.m_AniContorl.PlayNotEvent(m_VehicleDef.Value.AniHeroIdle, WrapMode.Loop);

            // The costume right-weapon slot takes priority, falling back to the normal right
            // weapon when the costume has no parts; the chosen weapon is hidden while mounted and
            // shown again by VehicleEnd.
            if (m_BaseObject.EquipItemInfo != null)
            {
                CEquipItemInfo.CItemInfo WeaponItem = m_BaseObject.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON];

                if (WeaponItem == null || WeaponItem.PartsInfo == null)
                    WeaponItem = m_BaseObject.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];

                if (WeaponItem != null && WeaponItem.PartsInfo != null)
                    GlobalUtill.GameObjectActive(WeaponItem.PartsInfo.m_Go, false);
            }
        }
        else
        {
            MoveStartCall();
        }

        return true;
    }

    /// <summary>
    /// Turns riding off even without a definition, hides the model and stops its effects, and for
    /// the hero stops run and summon loops. The rider returns to its own run or idle loop by
    /// whether its unit is moving; the model stays loaded for a later VehicleStart.
    /// </summary>
    public bool VehicleEnd()
    {
        if (m_BaseObject == null)
            return false;
        if (m_BaseObject.Unit == null)
            return false;

        m_IsVehicle = false;
        VehicleActive(false);

        m_BaseObject.Unit.m_AniContorl.Stop();

        if (m_ModelAniEvent != null)
            m_ModelAniEvent.StopFX();

        if (IsHero)
        {
            if (m_ModelAniEvent != null)
                m_ModelAniEvent.StopSFXLoop();

            if (m_IsPlaySummonSFXLoop)
            {
                m_IsPlaySummonSFXLoop = false;
                IGlobal.SoundAction.StopSFXLoop();
            }
        }

        if (m_BaseObject.Unit.IsMove())
        {
            m_BaseObject.Unit.m_AniContorl.CrossFade(m_BaseObject.Unit.m_AniContorl[EAnimationType.Run], WrapMode.Loop);
        }
        else
        {
            m_BaseObject.Unit.m_AniContorl.Play(m_BaseObject.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop, false);
        }

        if (m_BaseObject.EquipItemInfo != null)
        {
            CEquipItemInfo.CItemInfo WeaponItem = m_BaseObject.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON];

            if (WeaponItem == null || WeaponItem.PartsInfo == null)
                WeaponItem = m_BaseObject.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];

            if (WeaponItem != null && WeaponItem.PartsInfo != null)
                GlobalUtill.GameObjectActive(WeaponItem.PartsInfo.m_Go, true);
        }

        return true;
    }

    /// <summary>
    /// Same as the idle branch of VehicleStart but with the Idle1 clips and without sound or
    /// effect; while the rider moves it only sets m_IsVehicle.
    /// </summary>
    public bool VehicleIdle()
    {
        if (m_BaseObject == null)
            return false;
        if (m_BaseObject.Unit == null)
            return false;
        if (m_VehicleDef == null)
            return false;

        m_IsVehicle = true;

        if (!m_BaseObject.IsMove())
        {
            VehicleActive(true);
            VehicleAni(EVehicleAni.Idle1);
            m_BaseObject.Unit.m_AniContorl.SetAniEndEvent(0, null, null);
            m_BaseObject.Unit.m_AniContorl.PlayNotEvent(m_VehicleDef.Value.AniHeroIdle1, WrapMode.Loop);

            if (m_BaseObject.EquipItemInfo != null)
            {
                CEquipItemInfo.CItemInfo WeaponItem = m_BaseObject.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON];

                if (WeaponItem == null || WeaponItem.PartsInfo == null)
                    WeaponItem = m_BaseObject.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];

                if (WeaponItem != null && WeaponItem.PartsInfo != null)
                    GlobalUtill.GameObjectActive(WeaponItem.PartsInfo.m_Go, false);
            }
        }

        return true;
    }

    /// <summary>
    /// Moves the shadow between rider and mount; mounted, the name height is set to 2.5, and
    /// unmounted, UpdateNameCard recomputes it. The flag changes only when a model exists, so a
    /// call made before loading finishes leaves it as it was.
    /// </summary>
    void VehicleActive(bool bActive)
    {
        if (m_VehicleActive == bActive)
            return;
        if (m_ModelAniEvent == null)
            return;
        if (m_BaseObject == null)
            return;
        if (m_BaseObject.Unit == null)
            return;

        GlobalUtill.GameObjectActive(m_ModelAniEvent.gameObject, bActive);

        if (bActive)
        {
            m_BaseObject.Unit.SetShadow(false);
            m_ModelAniEvent.SetShadow(true);

            m_BaseObject.Unit.SetNameHeight(2.5f);
        }
        else
        {
            m_BaseObject.Unit.SetShadow(true);
            m_ModelAniEvent.SetShadow(false);

            m_BaseObject.UpdateNameCard();
        }

        m_VehicleActive = bActive;
    }

    /// <summary>
    /// Plays the clip whose name equals the enum name, so Run plays "Run", looped; None stops all
    /// clips. Nothing happens on a hidden model, and a clip already playing is not restarted.
    /// </summary>
    void VehicleAni(EVehicleAni Ani)
    {
        if (m_ModelAniEvent == null)
            return;
        if (!m_ModelAniEvent.gameObject.activeSelf)
            return;

        if (m_BaseObject == null)
            return;
        if (m_BaseObject.Unit == null)
            return;
        if (m_Ani == null)
            return;

        if (Ani == EVehicleAni.None)
        {
            m_Ani.Stop();
            return;
        }

        string AniName = Ani.ToString();
        if (m_Ani.IsPlaying(AniName))
            return;

        //play ani
        m_Ani[AniName].wrapMode = WrapMode.Loop;

        m_Ani.Play(AniName);
    }

    /// <summary>
    /// Switches mount and rider to running. If riding is on but the rider is transformed, it
    /// dismounts and returns false. For the hero the summon loop is stopped, as running takes its
    /// place.
    /// </summary>
    public bool MoveStartCall()
    {
        if (m_ModelAniEvent == null)
            return false;
        if (m_BaseObject == null)
            return false;
        if (m_BaseObject.Unit == null)
            return false;
        if (m_VehicleDef == null)
            return false;

        if (m_IsVehicle)
        {
            if (m_BaseObject.ObjectState.IsTransform == true)
            {
                VehicleEnd();
                return false;
            }
        }

        VehicleActive(true);

        VehicleAni(CVehicle.EVehicleAni.Run);

        if (IsHero)
        {
            if (m_IsPlaySummonSFXLoop)
            {
                m_IsPlaySummonSFXLoop = false;
                IGlobal.SoundAction.StopSFXLoop();
            }
        }

        m_BaseObject.Unit.m_AniContorl.SetAniEndEvent(0, null, null);
        m_BaseObject.Unit.m_AniContorl.PlayNotEvent(m_VehicleDef.Value.AniIHeroRun, WrapMode.Loop);

        if (m_BaseObject.EquipItemInfo != null)
        {
            CEquipItemInfo.CItemInfo WeaponItem = m_BaseObject.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON];

            if (WeaponItem == null || WeaponItem.PartsInfo == null)
                WeaponItem = m_BaseObject.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];

            if (WeaponItem != null && WeaponItem.PartsInfo != null)
                GlobalUtill.GameObjectActive(WeaponItem.PartsInfo.m_Go, false);
        }

        return true;
    }

    /// <summary>
    /// Returns mount and rider to idle when movement stops, only while riding. For the hero it
    /// stops the model's run loop and restarts the summon loop when the attribute bit is set and it
    /// is not already marked playing.
    /// </summary>
    public bool MoveEndCall()
    {
        if (m_ModelAniEvent == null)
            return false;
        if (m_BaseObject == null)
            return false;
        if (m_BaseObject.Unit == null)
            return false;
        if (m_VehicleDef == null)
            return false;

        if (m_IsVehicle)
        {
            if (m_BaseObject.ObjectState.IsTransform == true)
            {
                VehicleEnd();
                return false;
            }
        }

        if (!m_IsVehicle)
            return false;

        VehicleAni(CVehicle.EVehicleAni.Idle);
        m_BaseObject.Unit.m_AniContorl.SetAniEndEvent(0, null, null);
        m_BaseObject.Unit.m_AniContorl.PlayNotEvent(m_VehicleDef.Value.AniHeroIdle, WrapMode.Loop);

        if (m_ModelAniEvent != null)
            m_ModelAniEvent.StopFX();

        if (IsHero)
        {
            m_ModelAniEvent.StopSFXLoop();

            if (IsSummonSFXLoop)
            {
                if (!m_IsPlaySummonSFXLoop)
                {
                    m_IsPlaySummonSFXLoop = true;
                    IGlobal.SoundAction.PlaySFXLoop(m_VehicleDef.Value.SummonID);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Creates the effect only for the hero, or for any rider when no hero exists, and only if none
    /// exists yet. Creation is asynchronous; the callback keeps the effect only if the rider's unit
    /// still exists and ends it otherwise.
    /// </summary>
    void VehicleEff()
    {
        if (m_ModelAniEvent == null)
            return;
        if (m_BaseObject == null)
            return;
        if (m_BaseObject.Unit == null)
            return;
        if (m_VehicleDef == null)
            return;

        if (m_VehicleEff != null)
            return;

        if (Global.HERO != null)
            if (Global.HERO != m_BaseObject)
                return;

        Global.EffectMgr.CreateEffect(
            69,
            m_BaseObject.Unit.AttachTransform,
            (CEffect eff) =>
            {
                if (eff == null)
                    return;

                if (m_BaseObject.Unit != null)
                {
                    m_VehicleEff = eff;
                    // The effect takes the rider model's local rotation so it faces the same way.
                    m_VehicleEff.transform.localRotation = m_BaseObject.Unit.GetModelLocalRotation();
                    // The end callback clears m_VehicleEff when the effect finishes by itself,
                    // letting the next VehicleStart create a new one.
                    m_VehicleEff.SetEffectEndCallBack(new CallBackEffectEnd(VehicleEffEndCall));
                    m_VehicleEff.Play();
                }
                else
                {
                    eff.EffectEnd();
                }
            });
    }

    void VehicleEffEndCall(System.Object Rtn)
    {
        m_VehicleEff = null;
    }

    /// <summary>
    /// Ends the effect early and drops the reference; RemoveVehicle calls it first.
    /// </summary>
    void DeleteVehicleEff()
    {
        if (m_VehicleEff != null)
        {
            m_VehicleEff.EffectEnd();
            m_VehicleEff = null;
        }
    }

    /// <summary>
    /// Plays again any loop this vehicle counts as active: the summon loop if this class started
    /// it, and the run loop if the model reports a loop playing, each only when its attribute bit
    /// is set.
    /// </summary>
    public void ReplaySFXLoop()
    {
        if (m_VehicleDef == null)
            return;

        if (IsSummonSFXLoop)
        {
            if (m_IsPlaySummonSFXLoop)
            {
                IGlobal.SoundAction.PlaySFXLoop(m_VehicleDef.Value.SummonID);
            }
        }

        if (IsRunSFXLoop)
        {
            if (m_ModelAniEvent != null)
            {
                if (m_ModelAniEvent.IsPlayLoop)
                {
                    IGlobal.SoundAction.PlaySFXLoop(m_VehicleDef.Value.RunID);
                }
            }
        }
    }

    /// <summary>
    /// Value names double as clip names on the mount's Animation, so renaming one needs the
    /// matching clip renamed; None only stops.
    /// </summary>
    public enum EVehicleAni
    {
        None,
        Idle,
        Idle1,
        Run,
    }
}
