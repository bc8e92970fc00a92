using System.Collections.Generic;

/// <summary>
/// 영지 진행 상황 매니져
/// </summary>
public class CTerritoryManager
{
    // 현재 영지 별 진행 상황을 저장한 배열
    PacketDataDef.CHARACTER_TERRITORY[] m_ProgressTerritory;   

    // when each territory's LeftTime came (realtimeSinceStartup): Get counts it down from there
    float[] m_SetTime;
 
    // 신규 영지 표시기능    
    bool m_bNewNewTerritory;   
    
    // 영지 알림이 신규 영지 업데이트가 가능 한가.
	bool m_bFirstUpGradeCheck;

    /// <summary>
    /// 생성자
    /// </summary>
    public CTerritoryManager()
    {
        // 배열 저장 공간 생성
        m_ProgressTerritory = new PacketDataDef.CHARACTER_TERRITORY[IGlobal.DataMgr.GetTerritoryMax()];
        m_SetTime = new float[m_ProgressTerritory.Length];
    }

    public bool NewTerritory
    {
        get
        {
            return m_bNewNewTerritory;
        }
        set
        {
            m_bNewNewTerritory = value;
        }
    }

    /// <summary>
    /// 초기화 
    /// </summary>
    public void Init()
    {
        // Slot i always holds territory type i, so Type doubles as the array index everywhere
        // else.
        for (ushort i = 0; i < m_ProgressTerritory.Length; i++)
        {
            m_ProgressTerritory[i].Type = i;
            m_ProgressTerritory[i].Grade = 0;
            m_ProgressTerritory[i].State = 0;
            m_ProgressTerritory[i].LeftTime = 0.0f;
            m_ProgressTerritory[i].Count = 0;
        }
        
        m_bNewNewTerritory = false;
        m_bFirstUpGradeCheck = false;
    }

    /// <summary>
    /// 영지별 횟수만 초기화
    /// </summary>
    public void InitCount()
    {
        for (ushort i = 0; i < m_ProgressTerritory.Length; i++)
        {
            m_ProgressTerritory[i].Count = 0;
        }
    }

    /// <summary>
    /// 영정별 진행 상황을 세팅
    /// </summary>
    public void Set(PacketDataDef.CHARACTER_TERRITORY Territory)
    {
        // Territory.Type must be below the array length, or this throws.
        m_ProgressTerritory[Territory.Type] = Territory;
        m_SetTime[Territory.Type] = UnityEngine.Time.realtimeSinceStartup;
    }

    /// <summary>
    /// 영정별 진행 상황을 가져오기
    /// </summary>
    public PacketDataDef.CHARACTER_TERRITORY? Get(ushort idx)
    {
        // Always returns a value; out-of-range idx throws rather than returning null. The time
        // left is what the server gave less the time since.
        PacketDataDef.CHARACTER_TERRITORY Territory = m_ProgressTerritory[idx];
        Territory.LeftTime = System.Math.Max(0f, Territory.LeftTime - (UnityEngine.Time.realtimeSinceStartup - m_SetTime[idx]));
        return Territory;
    }

    /// <summary>
    /// 영정별 진행 상황을 업그레이드 시키기
    /// </summary>
    public void LevelUp(ushort Type, ushort Grade)
    {
        // 영지 타입 체크
        if (m_ProgressTerritory.Length - 1 < Type)
        {
            // 없는 영지는 넘어간다.
            return;
        }

        // 데이터 체크
        if (false == IGlobal.DataMgr.GetTerritoryList(Type, 1).HasValue)
        {
            // 해당 등급 데이터가 없으면 다음으로 넘어간다.
            return;
        }

        // 해당 영정의 등급 변경
        m_ProgressTerritory[Type].Grade = Grade;
    }

    /// <summary>
    /// 영정별 시작 여부
    /// </summary>
    public void Start(ushort Idx, float Time)
    {
        // 시작하는 순간 남은 시간을 설정
        m_ProgressTerritory[Idx].LeftTime = Time;
        m_SetTime[Idx] = UnityEngine.Time.realtimeSinceStartup;
        // State 1 means in progress, 2 finished and awaiting reward, 0 idle.
        m_ProgressTerritory[Idx].State = 1;
    }

    /// <summary>
    /// 영정별 완료 여부
    /// </summary>
    public void End(ushort Idx)
    {
        // 완료할때 남은 시간을 리셋한다.
        m_ProgressTerritory[Idx].LeftTime = 0.0f;
        m_ProgressTerritory[Idx].State = 2;
    }

    /// <summary>
    /// 영정의 보상을 얻으면 
    /// </summary>
    public void TerritoryReward(ushort idx)
    {
        // Collecting the reward puts the territory back to idle, so IsUpGrade can consider it
        // again.
        m_ProgressTerritory[idx].State = 0;
        m_ProgressTerritory[idx].LeftTime = 0.0f;
    }

    /// <summary>
    /// 영정의 스킵
    /// </summary>
    public void TerritoryCount(ushort idx)
    {
        m_ProgressTerritory[idx].Count++;
    }

    /// <summary>
    /// 진행중인 타이머가 있나?
    /// </summary>
    /// <returns></returns>
    public bool IsRunningTimer()
    {
        for (int i = 0; i < m_ProgressTerritory.Length; i ++)
        {
            // 남은 시간이 있으면
            if (0.0f != m_ProgressTerritory[i].LeftTime)
            {
                return true;
            } 
        }
    
        return false;
    } 

    /// <summary>
    /// 보상 받을게 있어용??
    /// </summary>
    /// <returns></returns>
    public bool IsRecvReward()
    {
        // 영지 진행 상황이 존재하면
        for (int i = 0; i < m_ProgressTerritory.Length; i++)
        {
            if (2 == m_ProgressTerritory[i].State)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 확인했느냐
    /// </summary>
    public void CheckNew()
    {
        if (false == m_bNewNewTerritory)
        {
            // Once raised, the flag stays true here; only the setter or Init clears it.
            m_bNewNewTerritory = IsUpGrade();
        }
    }

    /// <summary>
    /// 확인했느냐
    /// </summary>
    public void CheckUpgradeNew( bool bFirstCheck = false )
    {
        // 영지 최초 체크(로그인/튜토리얼 끝난 뒤)
        if ( false == m_bFirstUpGradeCheck && bFirstCheck )
        {
            // The first-check pass runs once per Init; m_bFirstUpGradeCheck blocks repeats.
            CheckNew();
            m_bFirstUpGradeCheck = true;
        }

        // '영지' 체크는 최초에 1회,  그 후의 체크는 '영지 레벨' 조건 일치 시 체크 
        Global.ContentsMgr.CheckNoticContents();
    }

    /// <summary>
    /// 해당 영지가 업그레이드 가능 한가.
    /// </summary>
    public bool IsUpGrade(ushort Type)
    {
        // 영지 타입 10 이상은 체크하지 않음.
        if (10 <= Type)
        {
            return false;
        }

        // 영지 타입을 체크한다.
        if (Type > m_ProgressTerritory.Length - 1)
        {
            // 없는 영지면 false반환
            return false;
        }

        // 영지 최대 등급
        int TerritoryMax = IGlobal.DataMgr.GetTerritoryMax(m_ProgressTerritory[Type].Type);
        if (0 == TerritoryMax)
        {
            // 등급이 없는 영지면 false반환 
            return false;
        }

        // 영지 업그레이드가 만렙이 아니냐 
        if (m_ProgressTerritory[Type].Grade >= TerritoryMax)
        {
            // 만렙이면 false반환
            return false;
        }

        // 영지 업그레이드가 진행중인가
        if (0 != m_ProgressTerritory[Type].State)
        {
            // 진행중이면 false반환
            return false;
        }


        // 영지 업그레이드 레벨을 체크해 본다.
        STerritoryDef? TerritoryDef = IGlobal.DataMgr.GetTerritoryList(Type, (ushort)(m_ProgressTerritory[Type].Grade + 1));
        // The next grade's definition supplies both the level requirement and the material list.
        if (false == TerritoryDef.HasValue)
        {
            // 최종 등급의 영지라면 false반환
            return false;
        }

        // 현재 레벨이 업그레이드 할수 있는 최소 레벨인가.
        if (TerritoryDef.Value.Lev > Global.HERO.ObjectInfo.m_Lev)
        {
            // 대검사님 레벨이 부족 하다면 false 반환
            return false;
        }

        // 해당 영지의 업그레이드 재료 리스트를 받아본다.
        List<STerritoryMaterialList> MaterialList = IGlobal.DataMgr.GetTerritoryMaterialList(TerritoryDef.Value.MaterialListId);

        // A null material list yields false here, while the all-territories loop skips it.
        return CheckUpGradeMaterial(MaterialList);
    }

    /// <summary>
    /// 모든 영지의 업그레이드 가능 여부
    /// </summary>
    /// <returns></returns>
    public bool IsUpGrade()
    {
        // 체크해야하는 영지의 수만큼 루프한다.
        for (int i = 0; i < m_ProgressTerritory.Length; i++)
        {
            // 영지 최대 등급
            int TerritoryMax = IGlobal.DataMgr.GetTerritoryMax(m_ProgressTerritory[i].Type);
            if (0 == TerritoryMax)
            {
                // 등급이 없는 영지면 넘어간다.
                continue;
            }

            // 영지 업그레이드가 만렙이 아니냐 
            if (m_ProgressTerritory[i].Grade >= TerritoryMax)
            {
                // 만렙이면 넘어간다.
                continue;
            }

            // 영지 업그레이드가 진행중이면 넘어간다.
            if (0 != m_ProgressTerritory[i].State)
            {
                continue;
            }


            // 영지 업그레이드 레벨을 체크해 본다.
            STerritoryDef? TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_ProgressTerritory[i].Type, (ushort)(m_ProgressTerritory[i].Grade + 1));
            if (false == TerritoryDef.HasValue)
            {
                // 최종 등급의 영지라면 넘어간다.
                continue;
            }
            // 현재 레벨이 업그레이드 할수 있는 최소 레벨인가.
            if (TerritoryDef.Value.Lev > Global.HERO.ObjectInfo.m_Lev)
            {
                // 대검사님 레벨이 부족하면 넘어간다.
                continue;
            }

            // 해당 영지의 업그레이드 재료 리스트를 받아본다.
            List<STerritoryMaterialList> MaterialList = IGlobal.DataMgr.GetTerritoryMaterialList(TerritoryDef.Value.MaterialListId);

            if (null == MaterialList)
            {
                continue;
            }

            if (CheckUpGradeMaterial(MaterialList))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    ///  해당 영지 재료를 충족 했는가.
    /// </summary>
    /// <param name="MaterialList"></param>
    /// <returns></returns>
    private bool CheckUpGradeMaterial(List<STerritoryMaterialList> MaterialList)
    {
        if (null == MaterialList)
        {
            return false;
        }

        // 재료의 수만큼 체크한다.
        for (int j = 0; j < MaterialList.Count; j++)
        {
            // 타입에 따라 나누어 생각해 본다.
            EPROPERTY_TYPE eType = (EPROPERTY_TYPE)MaterialList[j].Type;

            switch (eType)
            {
                case EPROPERTY_TYPE.ITEM:
                    {
                        // 해당 재료를 가져온다.
                        SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(MaterialList[j].Id);

                        if (ItemDef.HasValue)
                        {
                            // 가지고 있는 수와 비교한후 레벨 업할수 없다면 false를 반환한다.
                            if (MaterialList[j].Amount > (uint)Global.ItemMgr.GetItemCount_Inven(ItemDef.Value.Id))
                            {
                                return false;
                            }
                        }
                    }
                    break;

                case EPROPERTY_TYPE.POINT:
                    {
                        // 해당 재료를 가져온다.
                        SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)MaterialList[j].Id);

                        if (PointDef.HasValue)
                        {
                            // 가지고 있는 수와 비교한후 레벨 업할수 없다면 false를 반환한다.
                            if (MaterialList[j].Amount > Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointDef.Value.Type))
                            {
                                return false;
                            }
                        }
                    }
                    break;

                case EPROPERTY_TYPE.BOOTY:
                    {
                        // 해당 재료를 가져온다.
                        CBooty Booty = Global.BootyMgr.GetBooty(MaterialList[j].Id);
                        // A booty that is not found counts as zero held, so only a requirement
                        // above zero fails.
                        if (null == Booty)
                        {
                            if (0 < MaterialList[j].Amount)
                            {
                                return false;
                            }
                        }
                        if (null != Booty)
                        {
                            // 가지고 있는 수와 비교한후 레벨 업할수 없다면 false를 반환한다.
                            if (MaterialList[j].Amount > Booty.GetAmount())
                            {
                                return false;
                            }
                        }
                    }
                    break;
 
                // Unknown material types do not block the upgrade.
                default:
                    break;
            }
        }

        // An empty material list counts as satisfied.
        return true;
    }
}
