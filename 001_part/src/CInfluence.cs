/*
 * Keeps the influence entries of one game object in a dictionary keyed by a ushort index and
 * attaches their visual effects to that object. Entries are added, updated and removed by index
 * from outside this class. SyncApplyEffect, which Init also runs, requests an effect for each
 * entry that has none and places it over the model when it arrives. Clear ends the attached
 * effects and empties the dictionary. GetAttrib and GetUpdateUIType look up entries by attribute
 * bits and by UI update type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CInfluence
{
    private CBaseObject m_BaseObjcet = null;
    /// <summary>
    /// Keys are unique, and AddInfluenceInfo throws on a duplicate because it uses Dictionary.Add.
    /// </summary>
    private Dictionary<ushort, CInfluenceInfo> m_InfluenceInfo = new Dictionary<ushort, CInfluenceInfo>();

    /**************************************************************************************************************/
    //!	Comment(s) :  New
    /**************************************************************************************************************/
    public CInfluence(CBaseObject BaseObjcet)
    {
        m_BaseObjcet = BaseObjcet;
    }
    /**************************************************************************************************************/
    //!	Comment(s) :  Init
    /**************************************************************************************************************/
    public void Init()
    {
        // Init only syncs effects, so it does work only for entries already added.
        SyncApplyEffect();
    }
    /**************************************************************************************************************/
    //!	Comment(s) :  Clear
    /**************************************************************************************************************/
    public void Clear()
    {
        Dictionary<ushort, CInfluenceInfo>.Enumerator Enumerator = m_InfluenceInfo.GetEnumerator();

        while (Enumerator.MoveNext())
        {
            CInfluenceInfo InfluenceInfo = Enumerator.Current.Value;

            // Entries whose effect has not arrived yet are skipped; EffectEnd(true) is called only
            // for effects already attached.
            if (InfluenceInfo.m_InfluenceEffect != null)
                InfluenceInfo.m_InfluenceEffect.EffectEnd(true);
        }
        // The dictionary is emptied after the loop, because changing it while the enumerator is in
        // use would make MoveNext throw.
        m_InfluenceInfo.Clear();
    }
    /**************************************************************************************************************/
    //!	Comment(s) :  SyncApplyEffect
    /**************************************************************************************************************/
    public void SyncApplyEffect()
    {
        Dictionary<ushort, CInfluenceInfo>.Enumerator Enumerator = m_InfluenceInfo.GetEnumerator();

        while (Enumerator.MoveNext())
        {
            CInfluenceInfo InfluenceInfo = Enumerator.Current.Value;

            // With no Unit on the object nothing is requested, so a later call picks those entries
            // up.
            if (m_BaseObjcet.Unit != null)
            {
                if (InfluenceInfo.m_InfluenceEffect == null)
                {
                    // Entries with no definition or a FileListId of 0 never request an effect, and
                    // entries that already have one are left alone.
                    if (InfluenceInfo.m_InfluenceDEF != null && InfluenceInfo.m_InfluenceDEF.Value.FileListId != 0)
        {
                        // The callback checks the object and its Unit again before using the
                        // effect. If either is gone, or the model is marked IsDestroyModel, it
                        // ends the effect without playing it.
                        Global.InfluenceMgr.SetInfluenceEffect(InfluenceInfo.m_InfluenceDEF.Value.FileListId,
                                                               m_BaseObjcet, (CEffect eff) =>
                        {
                            if (eff == null)
                            {
                                Debug.LogWarning("eff==null");
                                return;
                            }
                            if (m_BaseObjcet == null || m_BaseObjcet.Unit == null)
                            {
                                eff.EffectEnd(false);
                                return;
                            }
                            if (m_BaseObjcet.Unit.IsDestroyModel)
                            {
                                eff.EffectEnd(false);
                                return;
                            }

                            if ((InfluenceInfo.m_InfluenceDEF.Value.Attrib & (uint)EINFLUENCE_ATTRIB.AUTO_SCALE_GID) != 0)
                            {
                                //model 크기에 비례해서 스케일 조절함.
                                float scale = m_BaseObjcet.GetModelAutoScaleValue();
                                // With AUTO_SCALE_GID set, the effect scales uniformly by
                                // GetModelAutoScaleValue, and a value of 0 leaves the scale
                                // untouched. For example, a value of 2 becomes 1 for a monster or
                                // MY_UNIT after halving, and stays 2 for other types.
                                if (scale != 0f)
                                {
                                    switch (m_BaseObjcet.ObjectIdentity.m_Type)
                                    {
                                        case EOBJECT_TYPE.OBJECT_MONSTER:
                                        case EOBJECT_TYPE.MY_UNIT:
                                            //적.아군의 경우 model 이랑 이펙트의 스케일을 맞추도록한다. - 언급하진 않았지만 현재 추가 되는 이펙트는 머리위에 표시되는 이펙트 이므로.
                                            scale *= 0.5f;
                                            break;
                                    }
                                    eff.gameObject.transform.localScale = new Vector3(scale, scale, scale);
                                }
                            }

                            float Center = m_BaseObjcet.Unit.ModelCenter;
                            // When ModelCenter is 0, monsters and MY_UNIT get a local height of
                            // 1.5, while other types stay at 0.
                            if (Center == 0f)
                            {
                                switch (m_BaseObjcet.ObjectIdentity.m_Type)
                                {
                                    case EOBJECT_TYPE.OBJECT_MONSTER:
                                    case EOBJECT_TYPE.MY_UNIT:
                                        Center = 1.5f;
                                        break;
                                }
                            }
                            eff.transform.localPosition = new Vector3(0f, Center, 0f);

                            // The effect is stored only after every check passes, so an effect
                            // that was ended is never kept in the entry.
                            InfluenceInfo.m_InfluenceEffect = eff;
                            eff.Play();
                        });
                    }
                }
            }
        }
    }
    /**************************************************************************************************************/
    //!	Comment(s) :  영향 효과 정보 가져 오기
    /**************************************************************************************************************/
    public CInfluenceInfo GetInfluenceInfo(ushort Idx)
    {
        // An unknown index returns null instead of throwing.
        if (!m_InfluenceInfo.ContainsKey(Idx))
            return null;

        return m_InfluenceInfo[Idx];
    }
    /**************************************************************************************************************/
    //!	Comment(s) :  영향 효과 정보 지우기
    /**************************************************************************************************************/
    public void DelInfluenceInfo(ushort Idx)
    {
        // Removing drops the entry without ending its effect; only Clear calls EffectEnd.
        m_InfluenceInfo.Remove(Idx);
    }
    /**************************************************************************************************************/
    //!	Comment(s) :  영향 효과 정보 추가
    /**************************************************************************************************************/
    public void AddInfluenceInfo(ushort Idx, CInfluenceInfo InfluenceInfo)
    {
        m_InfluenceInfo.Add(Idx, InfluenceInfo);
    }
    /**************************************************************************************************************/
    //!	Comment(s) :  영향 효과 정보 업데이트
    /**************************************************************************************************************/
    public void UpdateInfluenceInfo(ushort Idx, float ApplyTime, float Value)
    {
        if (!m_InfluenceInfo.ContainsKey(Idx))
            return;

        CInfluenceInfo InfluenceInfo = m_InfluenceInfo[Idx];
        if (InfluenceInfo == null)
            return;

        // For example, an ApplyTime of 2500 is stored as 2.5. Updates for an unknown index or a
        // null entry are ignored.
        InfluenceInfo.m_ApplyTime = ApplyTime / 1000f;
        InfluenceInfo.m_Value = Value;
    }
    /**************************************************************************************************************/
    //!	Comment(s) :  영향 효과 속성 가져 오기
    /**************************************************************************************************************/
    public void GetAttrib(EINFLUENCE_ATTRIB Type, ref List<ushort> List)
    {
        // Keys are appended to the caller's list without clearing it, so results build up across
        // calls. An entry matches if its Attrib shares any bit with Type.
        Dictionary<ushort, CInfluenceInfo>.Enumerator Enumerator = m_InfluenceInfo.GetEnumerator();

        while (Enumerator.MoveNext())
        {
            CInfluenceInfo InfluenceInfo = Enumerator.Current.Value;

            if (InfluenceInfo.m_InfluenceDEF != null)
                if ((InfluenceInfo.m_InfluenceDEF.Value.Attrib & (uint)Type) != 0)
                    List.Add(Enumerator.Current.Key);
        }
    }
    /**************************************************************************************************************/
    //!	Comment(s) :  영향 효과 속성 가져 오기 - 특정 UI 업데이트시 유효
    /**************************************************************************************************************/
    public List<CInfluenceInfo> GetUpdateUIType(EINFLUENCE_UI_UPDATE Type)
    {
        // The list is created only on the first match, so callers get null, not an empty list,
        // when nothing matches.
        List<CInfluenceInfo> List = null;
        Dictionary<ushort, CInfluenceInfo>.Enumerator Enumerator = m_InfluenceInfo.GetEnumerator();

        while (Enumerator.MoveNext())
        {
            CInfluenceInfo InfluenceInfo = Enumerator.Current.Value;

            if (InfluenceInfo.m_InfluenceDEF != null)
            {
                // UpdateUIType is compared for equality with the enum value cast to ushort.
                if (InfluenceInfo.m_InfluenceDEF.Value.UpdateUIType == (ushort)Type)
                {
                    if (List == null)
                        List = new List<CInfluenceInfo>();

                    List.Add(InfluenceInfo);
                }
            }
        }
        return List;
    }
}
