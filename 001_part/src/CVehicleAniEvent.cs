// 用來處理載具動畫FX事件
using UnityEngine;


/// <summary>
/// Component on a vehicle model that attaches configured effects to transforms, toggles run-only
/// effects through OnRun and StopFX, plays the hero's run sound and manages a pooled shadow.
/// </summary>
public class CVehicleAniEvent : MonoBehaviour
{
	[System.Serializable]
	public class AttachData
	{
		public Transform Attach;
		public int EffectId;
		public Vector3 pos;
		public CEffect effect;
		public EPLAY_TYPE playType;
	}

	/// <summary>
	/// Used by SetShadow: X and Z scale go to the shadow's local x and y because it is rotated 270
	/// degrees on x.
	/// </summary>
	public float ShadowScaleX = 0.0f;
	public float ShadowScaleZ = 0.0f;
	public float ShadowPosY = 0.0f;
	public float ShadowPosZ = 0.0f;

	CVehicle m_Parent;

	public AttachData[] m_AttachDatas;


	GameObject m_Shadow = null;

	public bool IsPlayLoop = false;



	/// <summary>
	/// OnRun returns while m_Parent is null, so this must be called first.
	/// </summary>
	public void init(CVehicle Parent)
	{
		this.m_Parent = Parent;
		EnterEffect();
	}

	void EnterEffect()
	{
		if (m_AttachDatas == null) return;

		for (int i = 0; i < m_AttachDatas.Length; i++)
		{
			if (m_AttachDatas[i].effect)
				continue;

			// The index is passed as user data so each callback writes back to its own entry.
			Global.EffectMgr.CreateEffect((uint)m_AttachDatas[i].EffectId, i, delegate (CEffect eff, object Data)
			{
				if (eff == null)
					return;

				eff.transform.parent = m_AttachDatas[(int)Data].Attach;
				eff.transform.localEulerAngles = Vector3.zero;
				eff.transform.localPosition = m_AttachDatas[(int)Data].pos;
				eff.transform.localScale = Vector3.one;
				m_AttachDatas[(int)Data].effect = eff;

				switch (m_AttachDatas[(int)Data].playType)
				{
					case EPLAY_TYPE.All:
						break;
					case EPLAY_TYPE.OnlyRun:
						eff.gameObject.SetActive(false);
						break;
					default:
						break;
				}
			});
		}

	}

	/// <summary>
	/// Ends every created effect; the shadow returns to the pool and is reparented to the pool base
	/// transform, or is destroyed when there is no pool manager.
	/// </summary>
	public void OnDestroy()
	{
		for (int i = 0; i < m_AttachDatas.Length; i++)
		{
			if (m_AttachDatas[i].effect)
			{
				m_AttachDatas[i].effect.EffectEnd();
				m_AttachDatas[i].effect = null;
			}
		}

		if (m_Shadow != null && IGlobal.PoolMgr != null)
		{
			IGlobal.PoolMgr.Despawn(m_Shadow);
			if (IGlobal.PoolMgr.BaseTransform != null &&
			   m_Shadow.transform.parent != IGlobal.PoolMgr.BaseTransform)
				m_Shadow.transform.parent = IGlobal.PoolMgr.BaseTransform;
			m_Shadow = null;
		}
		else if (m_Shadow != null)
		{
			Destroy(m_Shadow.gameObject);
			m_Shadow = null;
		}
	}

	/// <summary>
	/// Activates inactive OnlyRun effects for any vehicle, but sound plays only for the hero: a
	/// looping run sound starts once and IsPlayLoop blocks restarts until StopSFXLoop, while a
	/// one-shot sound plays on every call.
	/// </summary>
	public void OnRun()
	{
		if (this.m_Parent == null) return;

		for (int i = 0; i < m_AttachDatas.Length; i++)
		{
			if (m_AttachDatas[i].playType == EPLAY_TYPE.OnlyRun &&
				m_AttachDatas[i].effect != null &&
				m_AttachDatas[i].effect.gameObject.activeSelf == false)
				m_AttachDatas[i].effect.gameObject.SetActive(true);
		}

		if (this.m_Parent.IsHero == false)
			return;

		//sound
		if (m_Parent.IsRunSFXLoop)
		{
			if (IsPlayLoop == false)
			{
				IsPlayLoop = true;
				IGlobal.SoundAction.PlaySFXLoop(m_Parent.RunSFXId);
			}
		}
		else
			IGlobal.SoundAction.PlaySFX(m_Parent.RunSFXId);
	}
	public void StopFX()
	{
		for (int i = 0; i < m_AttachDatas.Length; i++)
		{
			if (m_AttachDatas[i].playType == EPLAY_TYPE.OnlyRun &&
				m_AttachDatas[i].effect != null &&
				m_AttachDatas[i].effect.gameObject.activeSelf)
				m_AttachDatas[i].effect.gameObject.SetActive(false);
		}
	}
	public void StopSFXLoop()
	{
		if (IsPlayLoop)
		{
			IsPlayLoop = false;
			IGlobal.SoundAction.StopSFXLoop();
		}
	}


	/// <summary>
	/// The shadow is spawned only on the first activation; a false request with no shadow does
	/// nothing.
	/// </summary>
	public void SetShadow(bool Active)
	{
		if (m_Shadow)
		{
			if (m_Shadow.activeSelf != Active)
				m_Shadow.SetActive(Active);
		}
		else
		{
			if (Active == false)
				return;
			m_Shadow = IGlobal.PoolMgr.Spawn("Shadow");
			if (m_Shadow)
			{
				m_Shadow.transform.parent = this.transform;
				m_Shadow.transform.localScale = new Vector3(ShadowScaleX, ShadowScaleZ, 1);
				m_Shadow.transform.localPosition = new Vector3(0, ShadowPosY, ShadowPosZ);
				m_Shadow.transform.localEulerAngles = new Vector3(270, 0, 0);
				m_Shadow.layer = this.gameObject.layer;
				if (m_Shadow.activeSelf != Active)
					m_Shadow.SetActive(Active);
			}
		}
	}
}
