/*
 * Loads, pools and spawns effect and bullet prefabs by file id, using a data table that maps each
 * id to a path and a path type. Path type 39 goes through a dynamic pool: CheckEffectDynamicPool
 * creates the pool for that path, or waits on it, and only then runs the spawn or preload
 * callback. Every other path type loads through the asset bundle cache and instantiates the object
 * it returns. Each CreateEffect overload reports only through its Complete callback, which gets
 * null when the id, the loaded object, the pooled clone or the component is missing. New objects
 * go either under a Target or under a scene-persistent container that is created when first
 * needed, and the skill preload methods walk skill definitions and chained actions to warm every
 * effect they name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps no state except the container transform. Data lookups, loading and pooling are delegated
/// to IGlobal.DataMgr, IGlobal.AssetBundleMgr and Global.DynamicPoolMgr, and memory level and
/// effect options are read from Global.GameMgr.
/// </summary>
public class CEffectManager
{
    /// <summary>
    /// Stays null until Parents is first read. Once the object is destroyed, Unity's overloaded
    /// comparison treats it as null again, so Parents would build a new container.
    /// </summary>
    private Transform m_EffParent;
    /// <summary>
    /// The container is named Effects and marked DontDestroyOnLoad, so it and every effect parented
    /// to it survive scene loads. A scene change does not remove those effects; ClearSceneData ends
    /// them explicitly.
    /// </summary>
    private Transform Parents
    {
        get
        {
            if (m_EffParent == null)
            {
                GameObject Parent = new GameObject("Effects");
                UnityEngine.Object.DontDestroyOnLoad(Parent);
                m_EffParent = Parent.transform;
            }
            return m_EffParent;
        }
    }
    /// <summary>
    /// Calls EffectEnd(false) on each child that carries a CEffect and skips children without one;
    /// the container itself is kept. It reads the field rather than Parents, so calling it before
    /// any effect exists does not create the container.
    /// </summary>
    public void ClearSceneData()
    {
        if (m_EffParent == null)
            return;
        if (m_EffParent.childCount == 0)
            return;

        for (int i = 0; i < m_EffParent.childCount; ++i)
        {
            // Only direct children are checked; effects parented to a Target elsewhere are not
            // reached by this loop.
            CEffect effect = m_EffParent.GetChild(i).GetComponent<CEffect>();
            if (effect != null)
            {
                effect.EffectEnd(false);
            }
        }
    }
    /// <summary>
    /// Preloads the effects of a fixed table of skill ids. LinkAllocCnt is the instance count for
    /// skills that resolve through a link list, and AllocCnt the count for skills with a direct
    /// action chain. Both are passed to LoadSkill unchanged for each id.
    /// </summary>
    public void PrelaodSkillAll(int LinkAllocCnt, int AllocCnt)
    {
        ushort[] SkillID = new ushort[] { 10100, 10200, 10300, 10400, 10500, 10600, 10700, 20100, 20200,
            20300, 20400,20500,20600,20700,30100,30200,30300,30400,30500,30600,30700,};
        // A ushort index is enough here because the table holds 21 entries.
        for (ushort i = 0; i < SkillID.Length; ++i)
        {
            LoadSkill(SkillID[i], LinkAllocCnt, AllocCnt);
        }
    }
    /// <summary>
    /// Resolves one skill definition. A non-zero LinkId hands the work to PreloadSkill with
    /// LinkAllocCnt, and the skill's own ActionId is then not read. Otherwise its action chain is
    /// walked here with AllocCnt. An unknown skill id, an ActionId of 0 or a missing first action
    /// preloads nothing.
    /// </summary>
    private void LoadSkill(ushort SkillID, int LinkAllocCnt, int AllocCnt)
    {
        SSkillDEF? SkillDef = IGlobal.DataMgr.GetSkillDef(SkillID);
        if (!SkillDef.HasValue)
            return;

        if (SkillDef.Value.LinkId != 0)
        {
            PreloadSkill(SkillDef.Value.LinkId, LinkAllocCnt);
        }
        else
        {
            if (SkillDef.Value.ActionId == 0)
                return;
            SSkillAction? SkillAction = IGlobal.DataMgr.GetSkillAction(SkillDef.Value.ActionId);
            if (!SkillAction.HasValue)
                return;
            // Each action names up to five effects, and an id of 0 means that slot is empty. The
            // loop stops only when an action's LinkId is 0 or the linked action is not found.
            // Example: action A links to B and B has LinkId 0, so A's effects are preloaded, then
            // B's, and the loop ends.
            while (true)
            {
                if (SkillAction.Value.StartEffectId != 0)
                {
                    Preload(SkillAction.Value.StartEffectId, true, AllocCnt);
                }
                if (SkillAction.Value.RunEffectId != 0)
                {
                    Preload(SkillAction.Value.RunEffectId, true, AllocCnt);
                }
                if (SkillAction.Value.TargetStartEffectId != 0)
                {
                    Preload(SkillAction.Value.TargetStartEffectId, true, AllocCnt);
                }
                if (SkillAction.Value.TargetRunEffectId != 0)
                {
                    Preload(SkillAction.Value.TargetRunEffectId, true, AllocCnt);
                }
                if (SkillAction.Value.TargetHitEffectId != 0)
                {
                    Preload(SkillAction.Value.TargetHitEffectId, true, AllocCnt);
                }
                if (SkillAction.Value.LinkId == 0)
                    break;
                // The nullable is reassigned to the next action, so the checks at the top of the
                // loop read the linked action on the next pass.
                SkillAction = IGlobal.DataMgr.GetSkillAction(SkillAction.Value.LinkId);
                if (!SkillAction.HasValue)
                    break;
            }
        }
    }
    /// <summary>
    /// Preloads every skill in the link list for LinkSkillID, with AllocCnt instances per pooled
    /// effect. Entries whose skill definition or first action is missing, or whose ActionId is 0,
    /// are skipped with continue, so the rest of the list is still processed. Unlike LoadSkill, it
    /// does not follow a listed skill's own LinkId.
    /// </summary>
    public void PreloadSkill(ushort LinkSkillID, int AllocCnt)
    {
        List<SLinkSkill> mLinkSkillList = IGlobal.DataMgr.GetLinkSkillList(LinkSkillID);
        for (int i = 0; i < mLinkSkillList.Count; ++i)
        {
            SSkillDEF? SkillDef = IGlobal.DataMgr.GetSkillDef(mLinkSkillList[i].SkillId);
            if (!SkillDef.HasValue)
                continue;

            if (SkillDef.Value.ActionId == 0)
                continue;
            SSkillAction? SkillAction = IGlobal.DataMgr.GetSkillAction(SkillDef.Value.ActionId);
            if (!SkillAction.HasValue)
                continue;
            // The chain walk matches LoadSkill's: five effect slots per action, zero ids skipped,
            // ending on LinkId 0 or a failed action lookup.
            while (true)
            {
                if (SkillAction.Value.StartEffectId != 0)
                {
                    Preload(SkillAction.Value.StartEffectId, true, AllocCnt);
                }
                if (SkillAction.Value.RunEffectId != 0)
                {
                    Preload(SkillAction.Value.RunEffectId, true, AllocCnt);
                }
                if (SkillAction.Value.TargetStartEffectId != 0)
                {
                    Preload(SkillAction.Value.TargetStartEffectId, true, AllocCnt);
                }
                if (SkillAction.Value.TargetRunEffectId != 0)
                {
                    Preload(SkillAction.Value.TargetRunEffectId, true, AllocCnt);
                }
                if (SkillAction.Value.TargetHitEffectId != 0)
                {
                    Preload(SkillAction.Value.TargetHitEffectId, true, AllocCnt);
                }
                if (SkillAction.Value.LinkId == 0)
                    break;
                SkillAction = IGlobal.DataMgr.GetSkillAction(SkillAction.Value.LinkId);
                if (!SkillAction.HasValue)
                    break;
            }
        }
    }
    /// <summary>
    /// Warms one effect without showing an instance. For path type 39 it makes sure the pool
    /// exists, starting with AllocCnt instances when AllocPreload is true, and then calls
    /// PreloadPoolTime for the path. For other types it only asks the asset bundle cache to load
    /// the asset. An unknown FileID logs a warning and does nothing else.
    /// </summary>
    public void Preload(UInt32 FileID, Boolean AllocPreload, int AllocCnt)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            return;
        }
        // The same path-type test appears in every CreateEffect and CreateBullet overload, so the
        // two loading routes are chosen identically everywhere.
        if (FL.Value.PathType == 39)
        {
            // The lambda captures the local FL, which is never reassigned, so FL.Value still reads
            // this entry if the pool becomes ready later.
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, AllocPreload, AllocCnt, () =>
            {
                Global.DynamicPoolMgr.PreloadPoolTime(FL.Value.FilePath);
            });
        }
        else
        {
            // This callback only reports a failed load; the loaded object is left in the cache and
            // not instantiated.
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    Debug.LogError("obj == null assetName:" + FL.Value.FilePath);
                }
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }
    /// <summary>
    /// Spawns or instantiates the effect and parents it under the shared container, without setting
    /// its position. This overload passes whatever GetComponent returns, so Complete receives null
    /// for a clone without CEffect. When the pool is already in Complete state, Complete runs
    /// before this method returns; otherwise it runs later.
    /// </summary>
    public void CreateEffect(UInt32 FileID, Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        // A missing table entry is reported through Complete(null) as well as the log, so a caller
        // waiting on the callback still gets an answer.
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
                Complete(null);
            return;
        }
        if (FL.Value.PathType == 39)
        {
            // CreateEffect always passes Preload=false and AllocCnt=1, so a pool first created
            // from here starts with one instance; only a call through Preload can make it start
            // larger.
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, false, 1, () =>
            {
                GameObject clone = Global.DynamicPoolMgr.Spawn(FL.Value.FilePath);
                if (clone == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // Assigning transform.parent keeps the world pose, so the clone stays wherever
                // Spawn left it.
                clone.transform.parent = Parents;
                if (Complete != null)
                    Complete(clone.GetComponent<CEffect>());
            });
        }
        else
        {
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // Only reached with a non-null loaded object; each call makes a fresh instance
                // rather than reusing one.
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                clone.transform.parent = Parents;
                if (Complete != null)
                    Complete(clone.GetComponent<CEffect>());
            };
            // Whether LoadFinishedCB runs synchronously for an already cached asset is decided by
            // LoadCache, so a caller should not assume Complete has run when this method returns.
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }

    /// <summary>
    /// Same flow as the overload above, but the caller's Data object is handed back unchanged to
    /// Complete on every path, failures included. A caller can therefore match each result to its
    /// request without capturing state in a closure.
    /// </summary>
    public void CreateEffect(UInt32 FileID, object Data, Action<CEffect, object> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
                Complete(null, Data);
            return;
        }
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, false, 1, () =>
            {
                GameObject clone = Global.DynamicPoolMgr.Spawn(FL.Value.FilePath);
                if (clone == null)
                {
                    if (Complete != null)
                        Complete(null, Data);
                    return;
                }
                clone.transform.parent = Parents;
                if (Complete != null)
                    Complete(clone.GetComponent<CEffect>(), Data);
            });
        }
        else
        {
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                        Complete(null, Data);
                    return;
                }
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                clone.transform.parent = Parents;
                if (Complete != null)
                    Complete(clone.GetComponent<CEffect>(), Data);
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }

    /// <summary>
    /// Places the effect at Target's world position and makes it a child of Target. Target is
    /// checked inside the callback because the load or pool may finish later. Unity's overloaded
    /// null check also catches a Target that was destroyed in the meantime, and the result is then
    /// null. A clone without a CEffect also gives null, after a warning.
    /// </summary>
    public void CreateEffect(UInt32 FileID, Transform Target, Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
                Complete(null);
            return;
        }
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, false, 1, () =>
            {
                // In the pool branch Target is checked before Spawn, so no pooled instance is
                // taken when the target is already gone.
                if (Target == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = Global.DynamicPoolMgr.Spawn(FL.Value.FilePath);
                if (clone == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // A missing CEffect is reported here with a warning, and the spawned clone is not
                // handed to the caller.
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    Debug.LogWarning(String.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // The world position is set first. The following parent assignment keeps it and
                // converts it into Target's local space, so the effect starts on Target's origin
                // and afterwards moves with Target.
                eff.transform.position = Target.position;
                eff.transform.parent = Target;
                if (Complete != null)
                    Complete(eff);
            });
        }
        else
        {
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // In this branch Target is checked after the load result but before Instantiate,
                // so no clone is made for a target that has vanished.
                if (Target == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                eff.transform.position = Target.position;
                eff.transform.parent = Target;
                if (Complete != null)
                    Complete(eff);
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }

    /// <summary>
    /// Works like the Target overload, with a uniform scale factor added. When EffectScale is
    /// exactly 1 no scaling code runs. Otherwise the local scale is multiplied before parenting.
    /// Particle-only effects then get UpdateParticleScale with a value derived from the new local
    /// scale. SetSacleFormAttachControl receives the unmodified factor for every scaled effect.
    /// </summary>
    public void CreateEffect(UInt32 FileID, Transform Target, float EffectScale, Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
                Complete(null);
            return;
        }
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, false, 1, () =>
            {
                if (Target == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = Global.DynamicPoolMgr.Spawn(FL.Value.FilePath);
                if (clone == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                eff.transform.position = Target.position;
                if (EffectScale != 1f)
                {
                    // Multiplying before parenting scales the effect in world terms. The parent
                    // assignment then keeps that world scale by dividing the local scale by
                    // Target's scale.
                    eff.transform.localScale *= EffectScale;
                }
                eff.transform.parent = Target;

                if (EffectScale != 1f)
                {
                    if (eff.m_OnlyParticle)
                    {
                        // The vector holds a scale and is read after parenting, so Target's scale
                        // enters it. Example: prefab scale (1,1,1), EffectScale 2 and Target scale
                        // 1 give local scale (2,2,2), the vector (4,4,4) and a magnitude of about
                        // 6.93. With Target scale 2 the local scale is (1,1,1), the vector (2,2,2)
                        // and the magnitude about 3.46.
                        Vector3 eulers = eff.transform.localScale * EffectScale;
                        eff.UpdateParticleScale(eulers.magnitude);
                    }
                    // Runs for particle-only and other effects alike, always with the raw factor
                    // rather than the derived magnitude.
                    eff.SetSacleFormAttachControl(EffectScale);
                }
                if (Complete != null)
                    Complete(eff);
            });
        }
        else
        {
            // The asset branch checks the loaded object first and Target second, then runs the
            // same scale steps in the same order as the pool branch, so both routes give the same
            // placement and scale.
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                if (Target == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                eff.transform.position = Target.position;
                if (EffectScale != 1f)
                {
                    eff.transform.localScale *= EffectScale;
                }
                eff.transform.parent = Target;

                if (EffectScale != 1f)
                {
                    //粒子特效
                    if (eff.m_OnlyParticle)
                    {
                        Vector3 eulers = eff.transform.localScale * EffectScale;
                        eff.UpdateParticleScale(eulers.magnitude);
                    }

                    eff.SetSacleFormAttachControl(EffectScale);
                }

                if (Complete != null)
                    Complete(eff);
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }
    /// <summary>
    /// Puts the effect at the world position StartPos and then parents it to Target, which keeps
    /// that position as an offset in Target's space; Target's own position is not used. Example:
    /// Target at (10,0,0), unrotated and unscaled, with StartPos (12,0,0) leaves the effect 2 units
    /// along Target's x axis, and it follows Target from then on.
    /// </summary>
    public void CreateEffect(UInt32 FileID, Transform Target, Vector3 StartPos, Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
                Complete(null);
            return;
        }
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, false, 1, () =>
            {
                if (Target == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = Global.DynamicPoolMgr.Spawn(FL.Value.FilePath);
                if (clone == null)
                {
                    Debug.LogWarning(String.Format("DynamicPool Init? FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    Debug.LogWarning(String.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // The position is assigned before the parent for the same reason as in the other
                // Target overloads: the parent assignment turns it into a local offset.
                eff.transform.position = StartPos;
                eff.transform.parent = Target;
                if (Complete != null)
                    Complete(eff);
            });
        }
        else
        {
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                if (Target == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // No clone is created when Target is null, because the null check comes first.
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    Debug.LogWarning("Effect==null " + FL.Value.FilePath);
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                eff.transform.position = StartPos;
                eff.transform.parent = Target;
                if (Complete != null)
                    Complete(eff);
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }

    /// <summary>
    /// Parents the effect to Target. With EffectOriginalTransform false the world pose is kept, as
    /// in the other overloads. With true, the clone's world position, local scale and local
    /// rotation are read before parenting and written back as local values afterwards. They then
    /// act as offsets relative to Target rather than absolute values.
    /// </summary>
    public void CreateEffect(UInt32 FileID, Transform Target, bool EffectOriginalTransform, Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
                Complete(null);
            return;
        }
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, false, 1, () =>
            {
                if (Target == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = Global.DynamicPoolMgr.Spawn(FL.Value.FilePath);
                if (clone == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }

                if (EffectOriginalTransform)
                {
                    // Example: a prefab at world (0,1,0) with scale (1,1,1) ends up one unit along
                    // Target's local y from Target's origin, scaled and rotated with Target,
                    // instead of staying at world (0,1,0).
                    Vector3 vPos = eff.transform.position;
                    Vector3 vScale = eff.transform.localScale;
                    Vector3 vRot = eff.transform.localEulerAngles;

                    // The three values have to be captured before this line, because this
                    // assignment rewrites the local values to keep the world pose.
                    eff.transform.parent = Target;
                    eff.transform.localScale = vScale;
                    eff.transform.localEulerAngles = vRot;
                    eff.transform.localPosition = vPos;
                }
                else
                {
                    eff.transform.parent = Target;
                }

                if (Complete != null)
                    Complete(eff);
            });
        }
        else
        {
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                if (Target == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }

                if (EffectOriginalTransform)
                {
                    // An unparented Instantiate result has matching local and world values, so the
                    // captured position and scale are the prefab root's own.
                    Vector3 vPos = eff.transform.position;
                    Vector3 vScale = eff.transform.localScale;
                    Vector3 vRot = eff.transform.localEulerAngles;

                    eff.transform.parent = Target;
                    eff.transform.localScale = vScale;
                    eff.transform.localEulerAngles = vRot;
                    eff.transform.localPosition = vPos;
                }
                else
                {
                    eff.transform.parent = Target;
                }

                if (Complete != null)
                    Complete(eff);
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }

    /// <summary>
    /// Combines placement at StartPos with scaling. For scaled effects, particle-only ones get
    /// UpdateParticleScale with the magnitude of the scale vector, as in the Target-and-scale
    /// overload. Other effects get the parameterless UpdateParticleScale. This overload makes no
    /// SetSacleFormAttachControl call.
    /// </summary>
    public void CreateEffect(UInt32 FileID, Transform Target, Vector3 StartPos, float EffectScale, Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
                Complete(null);
            return;
        }
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, false, 1, () =>
            {
                if (Target == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = Global.DynamicPoolMgr.Spawn(FL.Value.FilePath);
                if (clone == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                eff.transform.position = StartPos;
                if (EffectScale != 1f)
                {
                    // The multiplication happens before parenting, so Target's scale then
                    // divides it as described above.
                    eff.transform.localScale *= EffectScale;
                }
                eff.transform.parent = Target;

                if (EffectScale != 1f)
                {
                    //粒子特效
                    if (eff.m_OnlyParticle)
                    {
                        // The vector is read after parenting, so Target's scale changes the
                        // magnitude here too, as in the worked numbers of the Target-and-scale
                        // overload.
                        Vector3 eulers = eff.transform.localScale * EffectScale;
                        eff.UpdateParticleScale(eulers.magnitude);
                    }
                    else
                    {
                        eff.UpdateParticleScale();
                    }
                }
                if (Complete != null)
                    Complete(eff);
            });
        }
        else
        {
            // The asset branch repeats the pool branch's steps after loading, with the Target
            // check placed before Instantiate.
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                if (Target == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                eff.transform.position = StartPos;
                if (EffectScale != 1f)
                {
                    eff.transform.localScale *= EffectScale;
                }
                eff.transform.parent = Target;

                if (EffectScale != 1f)
                {
                    //粒子特效
                    if (eff.m_OnlyParticle)
                    {
                        Vector3 eulers = eff.transform.localScale * EffectScale;
                        eff.UpdateParticleScale(eulers.magnitude);
                    }
                    else
                    {
                        eff.UpdateParticleScale();
                    }
                }

                if (Complete != null)
                    Complete(eff);
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }

    /// <summary>
    /// Places the effect at WorldPosition under the shared container. Parenting after the position
    /// is set keeps it at WorldPosition. The effect follows no character, and it survives scene
    /// loads along with the container until it is ended.
    /// </summary>
    public void CreateEffect(UInt32 FileID, Vector3 WorldPosition, Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
                Complete(null);
            return;
        }
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, false, 1, () =>
            {
                GameObject clone = Global.DynamicPoolMgr.Spawn(FL.Value.FilePath);
                if (clone == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    Debug.LogWarning(String.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // Position first, then parent, so the container's own transform does not shift the
                // effect away from WorldPosition.
                eff.transform.position = WorldPosition;
                eff.transform.parent = Parents;
                if (Complete != null)
                    Complete(eff);
            });
        }
        else
        {
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                eff.transform.position = WorldPosition;
                eff.transform.parent = Parents;
                if (Complete != null)
                    Complete(eff);
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }

    /// <summary>
    /// Sets the local position and scale first, then parents under the shared container, and the
    /// parent assignment keeps the resulting world pose. For scaled effects the two branches
    /// differ. The pool branch passes EffectScale straight to UpdateParticleScale for particle-only
    /// effects and makes the parameterless call for others. The asset branch always makes the
    /// parameterless call. Both pass EffectScale to SetSacleFormAttachControl.
    /// </summary>
    public void CreateEffect(UInt32 FileID, Vector3 localPosition, float EffectScale, Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
                Complete(null);
            return;
        }
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, false, 1, () =>
            {
                GameObject clone = Global.DynamicPoolMgr.Spawn(FL.Value.FilePath);
                if (clone == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    Debug.LogWarning(String.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // localPosition is relative to whatever parent the spawned clone has at this
                // point, since reparenting comes later in this callback.
                eff.transform.localPosition = localPosition;

                if (EffectScale != 1f)
                {
                    if (eff.m_OnlyParticle)
                    {
                        eff.transform.localScale *= EffectScale;
                        eff.UpdateParticleScale(EffectScale);
                    }
                    else
                    {
                        eff.transform.localScale *= EffectScale;
                        eff.UpdateParticleScale();
                    }
                    eff.SetSacleFormAttachControl(EffectScale);
                }

                eff.transform.parent = Parents;

                if (Complete != null)
                    Complete(eff);
            });
        }
        else
        {
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                CEffect eff = clone.GetComponent<CEffect>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // An Instantiate result has no parent, so localPosition acts as a world position
                // here, and the later parenting keeps it.
                eff.transform.localPosition = localPosition;
                if (EffectScale != 1f)
                {
                    eff.transform.localScale *= EffectScale;
                    eff.UpdateParticleScale();
                    eff.SetSacleFormAttachControl(EffectScale);
                }
                // Parenting comes after scaling, so the scale already applied is kept in world
                // terms under the container.
                eff.transform.parent = Parents;
                if (Complete != null)
                    Complete(eff);
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }

    /// <summary>
    /// Works like the first CreateEffect overload, but for CBullet components. The clone is
    /// parented under the shared container before its CBullet is looked up. Complete gets null if
    /// the component is absent or if any lookup or load fails.
    /// </summary>
    public void CreateBullet(UInt32 FileID, Action<CBullet> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (!FL.HasValue)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
                Complete(null);
            return;
        }
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, false, 1, () =>
            {
                GameObject clone = Global.DynamicPoolMgr.Spawn(FL.Value.FilePath);
                if (clone == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                // In the pool branch the clone is reparented right after Spawn, before the
                // component check, which matches the asset branch's order.
                clone.transform.parent = Parents;

                CBullet eff = clone.GetComponent<CBullet>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }

                if (Complete != null)
                    Complete(eff);
            });
        }
        else
        {
            Action<UnityEngine.Object> LoadFinishedCB = (obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                clone.transform.parent = Parents;
                CBullet eff = clone.GetComponent<CBullet>();
                if (eff == null)
                {
                    if (Complete != null)
                        Complete(null);
                    return;
                }
                if (Complete != null)
                    Complete(eff);
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, LoadFinishedCB);
        }
    }
    /// <summary>
    /// Unloads the asset bundle whose path the file table gives for EffectID. It makes no pool call
    /// itself, so it pairs with the asset-bundle branch of the create methods.
    /// </summary>
    public void ReleaseEffect(UInt32 EffectID)
    {
        IGlobal.AssetBundleMgr.UnloadBundle(IGlobal.DataMgr.GetFileListPath(EffectID));
    }

    /// <summary>
    /// Gets the dynamic pool for fileName ready and then runs PoolComplete. In EmptyPool state it
    /// creates the pool and passes PoolComplete on to its initialisation. In LoadAsset state the
    /// pool is already loading, so PoolComplete is queued. In Complete state it may call
    /// PreloadPool and then runs PoolComplete at once, on the caller's stack. For any other state
    /// the switch does nothing and PoolComplete is not called.
    /// </summary>
    private void CheckEffectDynamicPool(string fileName, int FileId, bool Preload, int AllocCnt, Action PoolComplete)
    {
        EDYNAMIC_POOL_STATE emState = Global.DynamicPoolMgr.GetPoolState(fileName);
        switch (emState)
        {
            case EDYNAMIC_POOL_STATE.EmptyPool:
                {
                    // Cnt comes from GetCalcEffectCullAboveCnt through Global.EffectMgr. It
                    // depends on the memory level and effect options in force when the pool is
                    // first created.
                    int Cnt = Global.EffectMgr.GetCalcEffectCullAboveCnt(FileId);
                    float ShowSecs = 300;
                    float RecycleSecs = 300;
                    bool AddDestroy = false;
                    int SceneWaitCnt = 0;
                    // Ids 51, 53 and 63 get ShowSecs 240, AddDestroy set, and SceneWaitCnt by
                    // memory level: 30 for low, 35 for normal, 50 for high. A level not named in
                    // the switch keeps 30.
                    if (FileId == 51 || FileId == 53 || FileId == 63)
                    {
                        ShowSecs = 240;
                        AddDestroy = true;
                        SceneWaitCnt = 30;
                        switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                        {
                            case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                                SceneWaitCnt = 30;
                                break;
                            case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                                SceneWaitCnt = 35;
                                break;
                            case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                                SceneWaitCnt = 50;
                                break;
                        }
                    }
                    // RecycleSecs stays 300 for ids 100 to 399, the same as the default; only 500
                    // to 699 lower it to 240. Example: id 520 gives 240, while id 63 keeps 300.
                    if (FileId >= 100 && FileId < 400)
                    {
                        RecycleSecs = 300;
                    }
                    else if (FileId >= 500 && FileId < 700)
                    {
                        RecycleSecs = 240;
                    }
                    // A pool created through Preload starts with AllocCnt instances; one created
                    // by a CreateEffect call starts with one.
                    int initCnt = 1;
                    if (Preload)
                    {
                        initCnt = AllocCnt;
                    }
                    Global.DynamicPoolMgr.AddPool(fileName, false, EDYNAMIC_POOL_TYPE.File, FileId, initCnt, 1, AddDestroy, SceneWaitCnt, true, Cnt, ShowSecs, RecycleSecs);
                    // PoolComplete is handed over here rather than called, so when the spawn
                    // callback runs is decided by InitNullPrefabPool.
                    Global.DynamicPoolMgr.InitNullPrefabPool(1, FileId, false, PoolComplete);
                }
                break;
            case EDYNAMIC_POOL_STATE.LoadAsset:
                // A request that arrives while the first is still loading is queued on the same
                // pool instead of creating a second one, so several CreateEffect calls for one id
                // share a single load.
                Global.DynamicPoolMgr.AddNullPrefabPoolEvent(1, FileId, PoolComplete);
                break;
            case EDYNAMIC_POOL_STATE.Complete:
                // For an existing pool, AllocCnt takes effect only through this call; in the
                // EmptyPool case it went into initCnt instead.
                if (Preload)
                {
                    Global.DynamicPoolMgr.PreloadPool(fileName, AllocCnt);
                }
                PoolComplete();
                break;
        }
    }

    /// <summary>
    /// Returns true for ids 51, 53, 57 and 63 and for the ranges 100 to 399, 500 to 699 and 1000 to
    /// 1999, with inclusive lower bounds. Examples: 399 gives true, 400 false, 54 false and 700
    /// false.
    /// </summary>
    public bool IsCullAbove(int FileId)
    {
        if (FileId == 51 ||
            FileId == 53 ||
            FileId == 63 ||
            FileId == 57)
        {
            return true;
        }
        if (FileId >= 100 && FileId < 400)
        {
            return true;
        }
        if (FileId >= 500 && FileId < 700)
        {
            return true;
        }
        if (FileId >= 1000 && FileId < 2000)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives a Min and Max per id, raised on higher memory levels; any id not listed gets 1 and 1.
    /// The values assigned before each switch are the result for a memory level the switch does not
    /// name. Examples: id 51 on HIGH_SIZE gives 10 and 35, id 250 on NORMAL_SIZE gives 3 and 5, and
    /// id 63 reaches the last branch with 1 and 1.
    /// </summary>
    public void GetLimit(int FileId, out int Min, out int Max)
    {
        if (FileId == 51)
        {
            Min = 10;
            Max = 20;

            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                    Max = 20;
                    break;
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    Max = 30;
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    Max = 35;
                    break;
            }
        }
        else if (FileId == 53)
        {
            Min = 5;
            Max = 10;

            // Low and normal memory repeat the defaults for id 53; only HIGH_SIZE raises it to 10
            // and 15.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                    Min = 5;
                    Max = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    Min = 5;
                    Max = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    Min = 10;
                    Max = 15;
                    break;
            }
        }
        else if (FileId == 57)
        {
            Min = 5;
            Max = 5;

            // For id 57 only HIGH_SIZE changes anything, raising Max to 10 while Min stays 5.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                    Min = 5;
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    Min = 5;
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    Min = 5;
                    Max = 10;
                    break;
            }
        }
        else if (FileId >= 100 && FileId < 400)
        {
            Min = 3;
            Max = 5;

            // Min stays 3 at every memory level for this range; only Max moves.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    Max = 10;
                    break;
            }
        }
        else if (FileId >= 500 && FileId < 700)
        {
            Min = 5;
            Max = 5;

            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    Max = 10;
                    break;
            }
        }
        else if (FileId >= 1000 && FileId < 2000)
        {
            // This range gets no memory-level adjustment.
            Min = 1;
            Max = 3;
        }
        else
        {
            Min = Max = 1;
        }
    }

    /// <summary>
    /// Returns the per-id count that CheckEffectDynamicPool passes to AddPool. It is chosen from
    /// the id, the device memory level and the Effect, EffectOtherUser and EffectMonster options.
    /// Each branch sets a default before its switch, which is used for any memory level the switch
    /// does not name.
    /// </summary>
    public int GetCalcEffectCullAboveCnt(int FileId)
    {
        int Msg;
        if (FileId == 51)
        {
            Msg = 10;

            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                    // For id 51 the count rises only when EffectOtherUser is on: 20, 30 or 35 by
                    // memory level. With the option off it is 10 at every level.
                    if (Global.GameMgr.m_Option.EffectOtherUser)
                    {
                        Msg = 20;
                    }
                    else
                    {
                        Msg = 10;
                    }
                    break;
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    if (Global.GameMgr.m_Option.EffectOtherUser)
                    {
                        Msg = 30;
                    }
                    else
                    {
                        Msg = 10;
                    }
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    if (Global.GameMgr.m_Option.EffectOtherUser)
                    {
                        Msg = 35;
                    }
                    else
                    {
                        Msg = 10;
                    }
                    break;
            }
        }
        else if (FileId == 53)
        {
            Msg = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                // LOW_SIZE and NORMAL_SIZE share one rule here, 10 with EffectOtherUser and 5
                // without; HIGH_SIZE gives 15 or 10.
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    if (Global.GameMgr.m_Option.EffectOtherUser)
                    {
                        Msg = 10;
                    }
                    else
                    {
                        Msg = 5;
                    }
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    if (Global.GameMgr.m_Option.EffectOtherUser)
                    {
                        Msg = 15;
                    }
                    else
                    {
                        Msg = 10;
                    }
                    break;
            }
        }
        else if (FileId == 54)
        {
            // Id 54 ignores memory level: 4 with EffectOtherUser and 1 without.
            if (Global.GameMgr.m_Option.EffectOtherUser)
            {
                Msg = 4;
            }
            else
            {
                Msg = 1;
            }

        }
        else if (FileId == 57)
        {
            // Id 57 ignores the options: 5 on low or normal memory, 10 on high.
            Msg = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                    Msg = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    Msg = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    Msg = 10;
                    break;
            }
        }
        else if (FileId == 61)
        {
            Msg = 3;
        }
        else if (FileId > 69 && FileId < 76)
        {
            // Covers ids 70 to 75: 70 to 73 give 1, and 74 and 75 give 5. The inner test repeats
            // the outer lower bound.
            if (FileId > 69 && FileId < 74)
            {
                Msg = 1;
            }
            else
            {
                Msg = 5;
            }
        }
        else if (FileId >= 80 && FileId < 100)
        {
            // Ids 80 to 99 give 5 on low memory and 10 on normal or high, whatever the options.
            Msg = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                    Msg = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    Msg = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    Msg = 10;
                    break;
            }
        }
        else if (FileId >= 100 && FileId < 400)
        {
            // These eight ids get a higher count than the rest of the 100 to 399 range. With both
            // Effect and EffectOtherUser off the result is 0, and with Effect on alone it is 1.
            // With EffectOtherUser on, with or without Effect, it is 8 on low memory and 16 on
            // normal or high. Example: id 312 on NORMAL_SIZE with both options on gives 16.
            if (FileId == 101 || FileId == 312 || FileId == 313 || FileId == 201 ||
                FileId == 322 || FileId == 301 || FileId == 318 || FileId == 319)
            {
                Msg = 8;
                switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                {
                    case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                        if (Global.GameMgr.m_Option.Effect == false && Global.GameMgr.m_Option.EffectOtherUser == false)
                        {
                            Msg = 0;
                        }
                        else if (Global.GameMgr.m_Option.Effect == true)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                Msg = 8;
                            }
                            else
                            {
                                Msg = 1;
                            }
                        }
                        else if (Global.GameMgr.m_Option.EffectOtherUser)
                        {
                            Msg = 8;
                        }
                        else
                        {
                            Msg = 0;
                        }
                        break;
                    case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                        if (Global.GameMgr.m_Option.Effect == false && Global.GameMgr.m_Option.EffectOtherUser == false)
                        {
                            Msg = 0;
                        }
                        else if (Global.GameMgr.m_Option.Effect == true)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                Msg = 16;
                            }
                            else
                            {
                                Msg = 1;
                            }
                        }
                        else if (Global.GameMgr.m_Option.EffectOtherUser)
                        {
                            Msg = 16;
                        }
                        else
                        {
                            Msg = 0;
                        }
                        break;
                }
            }
            else
            {
                // The other ids in 100 to 399 follow the same option rules, with 5 on low memory
                // and 10 on normal or high in place of 8 and 16. Effect alone still gives 1, and
                // both options off give 0.
                Msg = 5;
                switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                {
                    case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                        if (Global.GameMgr.m_Option.Effect == false && Global.GameMgr.m_Option.EffectOtherUser == false)
                        {
                            Msg = 0;
                        }
                        else if (Global.GameMgr.m_Option.Effect == true)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                Msg = 5;
                            }
                            else
                            {
                                Msg = 1;
                            }
                        }
                        else if (Global.GameMgr.m_Option.EffectOtherUser)
                        {
                            Msg = 5;
                        }
                        else
                        {
                            Msg = 0;
                        }
                        break;
                    case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                        if (Global.GameMgr.m_Option.Effect == false && Global.GameMgr.m_Option.EffectOtherUser == false)
                        {
                            Msg = 0;
                        }
                        else if (Global.GameMgr.m_Option.Effect == true)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                Msg = 10;
                            }
                            else
                            {
                                Msg = 1;
                            }
                        }
                        else if (Global.GameMgr.m_Option.EffectOtherUser)
                        {
                            Msg = 10;
                        }
                        else
                        {
                            Msg = 0;
                        }
                        break;
                }
            }

        }
        else if (FileId >= 400 && FileId < 500)
        {
            // Ids 400 to 499 give 3 whatever the memory level or options.
            Msg = 3;
        }
        else if (FileId >= 500 && FileId < 700)
        {
            // Ids 500 to 699 drop to 0 at every listed memory level when EffectMonster is off;
            // with it on they give 5, or 15 on HIGH_SIZE.
            Msg = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                    if (Global.GameMgr.m_Option.EffectMonster)
                    {
                        Msg = 5;
                    }
                    else
                    {
                        Msg = 0;
                    }
                    break;
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    if (Global.GameMgr.m_Option.EffectMonster)
                    {
                        Msg = 5;
                    }
                    else
                    {
                        Msg = 0;
                    }
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    if (Global.GameMgr.m_Option.EffectMonster)
                    {
                        Msg = 15;
                    }
                    else
                    {
                        Msg = 0;
                    }
                    break;
            }
        }
        else if (FileId >= 700 && FileId < 800)
        {
            // Ids 700 to 799 give 3 on low memory and 6 otherwise; no option affects them.
            Msg = 3;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                    Msg = 3;
                    break;
                case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                    Msg = 6;
                    break;
                case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                    Msg = 6;
                    break;
            }
        }
        else if (FileId >= 1000 && FileId < 2000)
        {
            // Ids 1000 to 1999 ignore memory level and give 3 with EffectMonster or 0 without, so
            // the default set first is always overwritten.
            Msg = 3;
            if (Global.GameMgr.m_Option.EffectMonster)
            {
                Msg = 3;
            }
            else
            {
                Msg = 0;
            }
        }
        else
        {
            // Any id not matched above, such as 63 or 800, gets 5.
            Msg = 5;
        }
        return Msg;
    }
}
