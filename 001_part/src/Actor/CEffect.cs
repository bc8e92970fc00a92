using UnityEngine;

/// <summary>
/// An effect instance (a prefab from the file list). It plays, can live a fixed time
/// (m_LifeTime seconds as its prefab sets it, kept for the next use from a pool; 0 = until
/// ended) and ends by going back to its dynamic pool, or by being
/// destroyed when it was loaded on its own. Whoever needs to know when it ends by itself registers
/// a callback with a value to hand back (a drop id, a quest id).
/// </summary>
public class CEffect : MonoBehaviour
{
    public bool m_OnlyParticle = false;     // the prefab holds particle systems only
    public float m_LifeTime = 0f;

    bool m_bPlay;
    float m_PlayTime;
    float m_ParticleScale = 1f;
    float m_AttachScale = 1f;
    CallBackEffectEnd m_EndCallBack;
    object m_CallBackRtn;

    /// <summary>Starts the effect (its life time counts from now); whether it shows is the owner's call.</summary>
    public void Play()
    {
        m_bPlay = true;
        m_PlayTime = Time.time;
    }

    public void SetEffectEndCallBack(CallBackEffectEnd CallBack, object Rtn = null)
    {
        m_EndCallBack = CallBack;
        m_CallBackRtn = Rtn;
    }

    /// <summary>The value given with the end callback (what this effect stands for).</summary>
    public object GetCallBackRtn()
    {
        return m_CallBackRtn;
    }

    /// <summary>Particle size of a particle-only effect.</summary>
    public void UpdateParticleScale(float Scale)
    {
        m_ParticleScale = Scale;
    }

    /// <summary>Particle size following the effect's own world scale.</summary>
    public void UpdateParticleScale()
    {
        Vector3 s = transform.lossyScale;
        m_ParticleScale = (s.x + s.y + s.z) / 3f;
    }

    /// <summary>Scale applied to the parts the effect attaches to others (trails, sub effects).</summary>
    public void SetSacleFormAttachControl(float Scale)
    {
        m_AttachScale = Scale;
    }

    /// <summary>
    /// Ends the effect. With CallBack the registered end callback runs (the effect ended on its
    /// own, e.g. its life ran out); the owner ending it itself passes false.
    /// </summary>
    public void EffectEnd(bool CallBack = false)
    {
        if (this == null)
            return;
        m_bPlay = false;
        CallBackEffectEnd End = m_EndCallBack;
        object Rtn = m_CallBackRtn;
        m_EndCallBack = null;
        m_CallBackRtn = null;
        m_ParticleScale = 1f;
        m_AttachScale = 1f;

        Global.DynamicPoolMgr.Despawn(gameObject);

        if (CallBack && End != null)
            End(Rtn);
    }

    void Update()
    {
        if (m_bPlay && m_LifeTime > 0f && Time.time - m_PlayTime >= m_LifeTime)
            EffectEnd(true);
    }
}

/// <summary>The cursor mark shown where the hero was sent by a tap on the ground.</summary>
public class CEffectMousePos : MonoBehaviour
{
    public float m_ShowTime = 1f;
    float m_HideAt;

    public void SetPos(Vector3 Pos)
    {
        transform.position = Pos;
        gameObject.SetActive(true);
        m_HideAt = Time.time + m_ShowTime;
    }

    void Update()
    {
        if (Time.time >= m_HideAt)
            gameObject.SetActive(false);
    }
}

/// <summary>A projectile effect of a skill (file list prefab with this component).</summary>
public class CBullet : MonoBehaviour
{
}

/// <summary>
/// A dropped item flying from where the monster fell to its place on the ground; when it lands
/// its collider is switched on so the hero can pick it up by touching it.
/// </summary>
public class CDropObject : MonoBehaviour
{
    public float m_FlyTime = 0.5f;

    Vector3 m_Start;
    Vector3 m_Dest;
    float m_Height;
    float m_StartTime;
    bool m_bMove;
    System.Action m_OnLand;

    public void Init(Vector3 StartPos, Vector3 DestPos, System.Action OnLand)
    {
        m_Start = StartPos;
        m_Dest = DestPos;
        m_OnLand = OnLand;
        transform.position = StartPos;
        EnableCollider(false);
    }

    /// <summary>Starts the flight, arcing up to Height.</summary>
    public void Move(float Height)
    {
        m_Height = Height;
        m_StartTime = Time.time;
        m_bMove = true;
    }

    public void EnableCollider(bool Enable)
    {
        foreach (Collider c in GetComponents<Collider>())
            c.enabled = Enable;
    }

    void Update()
    {
        if (!m_bMove)
            return;
        float t = m_FlyTime > 0f ? Mathf.Clamp01((Time.time - m_StartTime) / m_FlyTime) : 1f;
        Vector3 Pos = Vector3.Lerp(m_Start, m_Dest, t);
        Pos.y += m_Height * 4f * t * (1f - t);
        transform.position = Pos;
        if (t >= 1f)
        {
            m_bMove = false;
            EnableCollider(true);
            if (m_OnLand != null)
                m_OnLand();
        }
    }
}
