/*
 * Plays game audio through three AudioSources on this object, each added on first use: looping
 * music, one-shot effects and looping effects. The first instance to wake registers itself as
 * IGlobal.SoundAction. Clips load asynchronously from asset bundles, or for PlayBGM from the
 * resource manager, so asset-bundle playback happens in load callbacks. The IsBGM and IsSE
 * switches are checked before any load starts. Music asked for while off is remembered for
 * RePlayBGM, and skill effects are throttled per file id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CSoundAction : MonoBehaviour
{
	public bool	m_EnableBGM		= true;
	public bool	m_EnableSE		= true;
	public bool IsBGM
	{
		get
		{
			return m_EnableBGM;
		}
		
		set
		{
			m_EnableBGM	=  value;
			
			if (m_BGMSource)
			{
				m_BGMSource.enabled	= value;
			}
		}
	}
	
	public bool IsBGMPlay
	{
		get
		{
			return m_BGMSource != null ? m_BGMSource.isPlaying : false ;
		}
	}
	
	public bool IsSE
	{
		get
		{
			return m_EnableSE;
		}
		
		set
		{
			m_EnableSE	=  value;
			
			if (m_SESource)
			{
				m_SESource.enabled	= value;
			}
		}
	}
	
	/// <summary>
	/// The volume is not stored: with no music source yet, the value is dropped.
	/// </summary>
	public float BGMVolume			{ set { if (m_BGMSource == null) return; m_BGMSource.volume = value; } }
	/// <summary>
	/// One volume drives both effect sources; CreateSELoop copies the one-shot volume into a loop
	/// source it creates later.
	/// </summary>
	public float SEVolume			{ set { if (m_SESource != null) m_SESource.volume = value; if (m_SESourceLoop != null) m_SESourceLoop.volume = value; } }
	
	public AudioSource m_BGMSource		= null;
	public AudioSource m_SESource		= null;
	public AudioSource m_SESourceLoop	= null;
	
    /// <summary>
    /// Only the first instance registers; later instances are not reachable through
    /// IGlobal.SoundAction.
    /// </summary>
    void Awake()
    {
		if( null != IGlobal.SoundAction )
		{
			return ;
		}
		IGlobal.SoundAction = this;
    }
    
    
    void CreateBGM()
    {
		if ( m_BGMSource == null )
		{
			m_BGMSource		= gameObject.AddComponent <AudioSource>() as AudioSource;
		}
		
		m_BGMSource.loop	= true;
    }
    
    void CreateSE()
    {
		if ( m_SESource == null )
		{
			m_SESource	= gameObject.AddComponent <AudioSource>() as AudioSource;
		}
    }
    
    void CreateSELoop()
    {
		if ( m_SESourceLoop == null )
		{
			m_SESourceLoop		= gameObject.AddComponent <AudioSource>() as AudioSource;
			m_SESourceLoop.loop	= true;
		
			if ( m_SESource != null )
			{
				m_SESourceLoop.volume	= m_SESource.volume;
			}
		}
    }
	
	/// <summary>
	/// Maps each file id to the Time.time its skill effect last started; an entry blocks repeats
	/// for 0.2 s. m_bStartOverlapChecker keeps a single cleanup coroutine running.
	/// </summary>
	Dictionary<uint,float>	m_DicOverlap	= new Dictionary<uint, float>();
	bool					m_bStartOverlapChecker = false;
	/// <summary>
	/// Each frame, removes entries at least 0.2 s old, then ends and clears the flag once the
	/// dictionary is empty. Example: an id played at 1.00 is still kept at 1.15 and is removed on
	/// the first frame at or after 1.20.
	/// </summary>
	IEnumerator Co_OverlapChecker()
	{
		float DelayTime = 0.2f;
		List<uint>	Remove	= new List<uint>();

		while(true)
		{
			if( m_DicOverlap.Count == 0 )
			{
				m_bStartOverlapChecker		= false;
				yield break;
			}
			
			Dictionary<uint,float>.Enumerator IE	= m_DicOverlap.GetEnumerator();
			float curTime = Time.time;
			while(IE.MoveNext())
			{
				if( IE.Current.Value + DelayTime <= curTime )
					Remove.Add(IE.Current.Key);
			}
			if(Remove.Count!=0)
			{
				for(int i=0;i<Remove.Count;++i)
				{
					m_DicOverlap.Remove(Remove[i]);
				}
				
				Remove.Clear();
			}


			yield return 0;
		}
	}
	
	
	/// <summary>
	/// The overlap check repeats inside the load callback. Two calls in the same window can both
	/// pass the first check before either clip has loaded, and only the first to finish plays.
	/// </summary>
	public void PlaySFXFromSkill(uint FileId, float Speed=1.0f)
	{
		if( !IsSE ) return ;
		
		if( m_DicOverlap.ContainsKey(FileId) )
		{
			return ;
		}
	
		if( m_SESource == null )
		{
			CreateSE();
		}

	string strFile	= IGlobal.DataMgr.GetFileListPath(FileId);
	if (!string.IsNullOrEmpty(strFile))
	{
		
	IGlobal.AssetBundleMgr.LoadCache(strFile, (obj) =>
		{
			if( obj == null )
				return ;
			
			AudioClip Clip = obj as AudioClip;
			if ( Clip == null )
			{
				return ;
			}

			if( m_DicOverlap.ContainsKey(FileId) == false )
			{
				// The pitch stays on the shared source for later one-shots until a call passes a
				// different speed.
				if( Speed != m_SESource.pitch )
					m_SESource.pitch = Speed;
				
				m_SESource.PlayOneShot(Clip);
				
				m_DicOverlap.Add(FileId, Time.time);
				
				if( m_bStartOverlapChecker == false )
				{
					m_bStartOverlapChecker	= true;

					StartCoroutine("Co_OverlapChecker");
				}
			}
		});
		}
	}
	
	
	/// <summary>
	/// Turns the music and one-shot sources on or off only for channels whose switch is on, and
	/// stops them when turning off; the looping effect source is not touched.
	/// </summary>
	public void Enable(bool bEnable)
	{	
        if (IsBGM && m_BGMSource != null)
        {
            m_BGMSource.enabled = bEnable;
        }
        
        if (IsSE && m_SESource != null)
        {
            m_SESource.enabled = bEnable;
        }

		if ( !bEnable )
		{
			if (true == IsBGM)
			{
				StopBGM();
			}
			
			if (true == IsSE)
			{
				StopSFX();
			}
		}
	}
	
	public void StopBGM()
	{
		if (false == IsBGM)
		{
			return ;
		}
		
		if ( m_BGMSource == null )
		{
			return ;
		}

		m_BGMSource.Stop();
	}
	
	public void StopSFX()
	{
		if ( m_SESource == null )
		{
			return;
		}
		
		
		m_SESource.Stop();
	}

	public void StopSFXLoop()
	{
		if ( m_SESourceLoop == null )
		{
			return;
		}
		
		
		m_SESourceLoop.Stop();
	}

	
	public void ClearSFX()
	{
		if ( m_SESource != null )
		{
			if ( m_SESource.clip != null )
			{
				m_SESource.clip	= null;
			}
		}
	}
	
	public void ClearSFXLoop()
	{
		if ( m_SESourceLoop != null )
		{
			if ( m_SESourceLoop.clip != null )
			{
				m_SESourceLoop.clip	= null;
		}
	}
	}
	
	public void ClearBGM()
	{
		if ( m_BGMSource == null )
		{
			return;
		}
		
		if ( m_BGMSource.clip!= null )
		{
			m_BGMSource.clip	= null;
		}
	}
	
	/// <summary>
	/// Tries three things in order. First, a track still pending in m_PlayBGMFileName is restarted
	/// by the route that recorded it. Otherwise, a clip already on the source resumes. Otherwise,
	/// CurFiledSoundFileID plays, from a bundle if the last request used one.
	/// </summary>
	public void RePlayBGM(string CurFiledSoundFileID)
	{
		if ( m_BGMSource == null )
		{
			CreateBGM();
		}
		
		if( !string.IsNullOrEmpty(m_PlayBGMFileName) )
		{
			if( IsAsset )
			{
				PlayBGMFromAssetBundle(m_PlayBGMFileName);
			}
			else
			{
			PlayBGM(m_PlayBGMFileName);
		}
		}
		else if( m_BGMSource.clip != null )
		{
			m_BGMSource.Play();
		}
		else if( !string.IsNullOrEmpty(CurFiledSoundFileID) )
		{
			if( IsAsset )
			{
				IGlobal.SoundAction.PlayBGMFromAssetBundle(CurFiledSoundFileID);
			}
			else
			{
				PlayBGM(CurFiledSoundFileID);
			}
		}

					
	}
	string m_PlayBGMFileName;
	bool	IsAsset=false;
	public void PlayBGM(string FilePath)
    {
		// The name is recorded before the IsBGM check so RePlayBGM can start the track later. It
		// is cleared only when the loaded clip differs from the current one.
		m_PlayBGMFileName = FilePath;
			
		IsAsset = false;
		
		if (false == IsBGM)
		{
			return ;
		}	
		
		       
		if ( m_BGMSource == null )
		{
			CreateBGM();
		}
		
		AudioClip	Clip = IGlobal.ResMgr.LoadAudioSource(FilePath);
		if ( m_BGMSource.clip != Clip )
		{
			m_BGMSource.clip = Clip;
			
			m_PlayBGMFileName = null;
		}
		
		m_BGMSource.Play();	
    }
	public void PlayBGMFromAssetBundle(string assetName)
	{
		// Same bookkeeping as PlayBGM, except the name is cleared once the loaded clip starts
		// playing, after which its bundle is unloaded.
		IsAsset = true;
		m_PlayBGMFileName = assetName;
			
		if (false == IsBGM)
		{
			return ;
		}	
		

		if ( m_BGMSource == null )
		{
			CreateBGM();
		}              
		
		IGlobal.AssetBundleMgr.LoadCacheAudio(assetName, (obj) =>
		{
			if( obj == null )
				return ;
			
			AudioClip Clip = obj as AudioClip;
			if ( Clip == null )
			{
				return ;
			}
			
			if ( m_BGMSource.clip != Clip )
			{
				m_BGMSource.clip = Clip;
			}
			
			
			m_BGMSource.Play();					
		
			m_PlayBGMFileName = null;

			IGlobal.AssetBundleMgr.UnloadBundle(assetName);
		});
	}

	
    public void PlaySFX(string assetName, float Speed=1.0f)
    {   
		if (false == IsSE)
		{
			return ;
		}  
		       
		if ( m_SESource == null )
		{
			CreateSE();
		}
		
		IGlobal.AssetBundleMgr.LoadCacheAudio(assetName, (obj) =>
		{
			if( obj == null )
				return ;

			AudioClip Clip = obj as AudioClip;
			if ( Clip == null )
			{
				return ;
			}
			
			if( Speed != m_SESource.pitch )
				m_SESource.pitch = Speed;
			
			m_SESource.PlayOneShot( Clip );
		});


    }
	
	/// <summary>
	/// Resolves the id to a file-list path and plays it at normal speed. With REF, the id goes to
	/// AddSoundREF whether or not a path was found.
	/// </summary>
	public void PlaySFX(uint FileId, bool REF = false)
	{
		if (false == IsSE)
		{
			return ;
		}  
		       
		if ( m_SESource == null )
		{
			CreateSE();
		}
		
		string FilePath = IGlobal.DataMgr.GetFileListPath(FileId);
		if ( !string.IsNullOrEmpty(FilePath) )
		{
			// Clip 교체 재생.
			PlaySFX(FilePath);
		}
		
		if( REF )
		{
			IGlobal.AssetBundleMgr.AddSoundREF(FileId);
		}
	}
	
	public void PlaySFXLoop(string assetName, float Speed=1.0f)
    {
		if (false == IsSE)
		{
			return ;
		}  
		       
		if ( m_SESourceLoop == null )
		{
			CreateSELoop();
		}
		
		IGlobal.AssetBundleMgr.LoadCacheAudio(assetName, (obj) =>
		{
			if( obj == null )
				return ;
			
			AudioClip Clip = obj as AudioClip;
			if ( Clip == null )
			{
				return ;
			}
			
			
			if( Speed != m_SESourceLoop.pitch )
				m_SESourceLoop.pitch = Speed;

			// The loop replaces the source's clip, so a new loop ends the one already playing.
			m_SESourceLoop.clip = Clip;
			m_SESourceLoop.Play();
			
		});
    }
	
	public void PlaySFXLoop(uint FileId, bool REF = false)
	{
		if (false == IsSE)
		{
			return ;
		}  
		       
		if ( m_SESourceLoop == null )
		{
			CreateSELoop();
		}
		
		string FilePath = IGlobal.DataMgr.GetFileListPath(FileId);
		if ( !string.IsNullOrEmpty(FilePath) )
		{
			// Clip 교체 재생.
			PlaySFXLoop(FilePath);
		}
		
		if( REF )
		{
			IGlobal.AssetBundleMgr.AddSoundREF(FileId);
		}
	}
}

/// <summary>File ids (file list) of the sound effects the windows play by name.</summary>
public enum SOUND_EFFECT : uint
{
    OTHER_03 = 9103,        // item extracted (CExtractWindow), enhanced (ANS_ENHANCE_ITEM)
    OTHER_04 = 9104,        // an enhance that failed (ANS_ENHANCE_ITEM)
}
