using UnityEngine;

public class CInfluenceInfo
{
    public SInfluenceDEF? m_InfluenceDEF;
    public CEffect m_InfluenceEffect;
    public float m_ApplyTime;
    public float m_Value;

    /******************************************
     * 현재 효과 중첩수 구하기
     ******************************************/
    public uint GetOverlapCount()
    {
        uint OverlapCount = 0;

        // 중첩할 수 있는 상태 속성 검사  GID - overlap 가능한 인플루언스 속성.
        if ((m_InfluenceDEF.Value.Attrib & (uint)EINFLUENCE_ATTRIB.GID) != 0)
            OverlapCount = (uint)Mathf.Abs(Mathf.RoundToInt(m_Value / m_InfluenceDEF.Value.Rate));

        return OverlapCount;
    }
}
