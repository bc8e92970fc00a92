/*
 * Caches textures downloaded by URL. LoadTexture hands back a cached texture at once, adds the
 * callback to a pending download for the same URL, or starts an uncached web request together with
 * one polling coroutine. Once per end of frame the coroutine hands each finished texture to every
 * waiting callback, caches it, and disposes and removes the request. The coroutine stops when no
 * request is pending. DeleteTexture destroys cached textures, for one URL or for all of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;


public class CNetTextureManager : MonoBehaviour
{
	/// <summary>
	/// Finished textures keyed by URL; the DeleteTexture methods destroy them.
	/// </summary>
	public Dictionary<string, Texture2D> 		m_ListTexture		= new Dictionary<string, Texture2D>();	
	/// <summary>
	/// Downloads in flight keyed by URL, so a second caller for the same URL joins the existing
	/// request.
	/// </summary>
	public Dictionary<string, CTextureDown> 	m_DownListTexture	= new Dictionary<string, CTextureDown>();
	public class CTextureDown
	{
		public UnityWebRequest www;
		public string url;
		public List<WWWLoadCall> LoadCall;
	}


    public delegate void WWWLoadCall(string url, Texture2D texture);
	static CNetTextureManager instance = null;
    public static CNetTextureManager Instance
	{
		get{ return instance; }
	}

    /// <summary>
    /// The first instance to start becomes the singleton; Instance is null until then.
    /// </summary>
    void Start()
	{
        if (instance == null)
			instance = this;
	}

	/// <summary>
	/// True while the polling coroutine runs; LoadTexture starts the coroutine only when this is
	/// false.
	/// </summary>
	bool m_bDown = false;
	/// <summary>
	/// Stops polling, destroys every cached texture and drops pending downloads without calling
	/// their callbacks.
	/// </summary>
	public void DeleteTexture()
	{
        StopCoroutine("CO_LoadWWWTexture");
		m_bDown = false;

		Dictionary<string, Texture2D>.Enumerator IE = m_ListTexture.GetEnumerator();
		while( IE.MoveNext() )
		{
            DestroyImmediate(IE.Current.Value);
		}
		m_ListTexture.Clear();
		Resources.UnloadUnusedAssets();

		m_DownListTexture.Clear();
	}
	public void DeleteTexture(string Url)
	{
		if(m_ListTexture.ContainsKey(Url))
		{
			if (m_ListTexture[Url] != null)
				DestroyImmediate(m_ListTexture[Url]);
			m_ListTexture.Remove(Url);
			Resources.UnloadUnusedAssets();
		}
	}



	// WWW &  Coroutine
    public void LoadTexture(string Url, bool bReload, WWWLoadCall LoadCall)
	{
		if(string.IsNullOrEmpty(Url) == true)
         	return;
		// bReload destroys any cached copy first, so the URL is downloaded again.
		if(bReload)
		{
			DeleteTexture(Url);
		}

		if(m_ListTexture != null && m_ListTexture.ContainsKey(Url) == true)
		{ 
			if(LoadCall != null)
				LoadCall(Url, m_ListTexture[Url]); 
			return;
        }


		if(m_DownListTexture != null && m_DownListTexture.ContainsKey(Url) == true)
		{    
			if(m_DownListTexture[Url].LoadCall != null)
            	m_DownListTexture[Url].LoadCall.Add(LoadCall); 
			return;
		}
        
		
		
        CTextureDown Down = new CTextureDown();
        Down.url = Url;
        Down.www = UnityWebRequest.GetTexture(Url);
		if(Down.www == null)
		{
			return;
		}
        // Asks servers and proxies not to answer from a cache.
        Down.www.SetRequestHeader("Cache-Control", "max-age=0, no-cache, no-store");
        Down.www.SetRequestHeader("Pragma", "no-cache");
		Down.www.Send();
		Down.LoadCall = new List<WWWLoadCall>();
		Down.LoadCall.Add(LoadCall);
		m_DownListTexture.Add(Url, Down);
		if(m_bDown == false)
		{
			m_bDown = true;
			StopCoroutine("CO_LoadWWWTexture");
			StartCoroutine("CO_LoadWWWTexture");
		}
       
    }

    IEnumerator CO_LoadWWWTexture()
    {
        WaitForEndOfFrame Wait = new WaitForEndOfFrame();


        List<string> RemoveList = new List<string>();
		while(m_bDown == true)
		{

			yield return Wait;

            // Walks a copy of the values, because finished entries are removed afterwards.
            List<CTextureDown>.Enumerator IE = new List<CTextureDown>(m_DownListTexture.Values).GetEnumerator();
			while( IE.MoveNext() )
			{
				CTextureDown Down = IE.Current;
				if(Down == null || Down.www == null )
					continue;
				if(Down.www.isDone == false)
					continue;
			
				if(Down.www.isError == false && Down.www.downloadHandler != null)
				{
					DownloadHandlerTexture DownTex2D = Down.www.downloadHandler as DownloadHandlerTexture;
					if(DownTex2D != null) 
					{
						// If the URL was cached in the meantime, the new texture is destroyed and
						// this download's callbacks do not run.
						if(m_ListTexture.ContainsKey(Down.url) == false)
						{
							if( DownTex2D.texture != null)
							{ 
								if(Down.LoadCall != null)
								{
									for(int i=0; i<Down.LoadCall.Count; ++i)
									{
										if(Down.LoadCall[i] != null)
											Down.LoadCall[i](Down.url, DownTex2D.texture); 
									}
								}
								m_ListTexture.Add(Down.url, DownTex2D.texture);
							}
						}
						else
						{
							DestroyImmediate(DownTex2D.texture);
						}
					}
				}
				// Every finished request is queued for removal whether or not it produced a
				// texture, so requests that ended in error never call their callbacks.
				RemoveList.Add(Down.url);
			}
			// Removal happens after the loop, once every finished request has been handled.
			for (int i =0; i<RemoveList.Count;++i) 
			{
				if(m_DownListTexture[RemoveList[i]].www != null)
				{
					m_DownListTexture[RemoveList[i]].www.Dispose();
					m_DownListTexture[RemoveList[i]].www = null;
				}
				m_DownListTexture.Remove(RemoveList[i]);
			}
			RemoveList.Clear();
			// Ends the loop; the next LoadTexture that starts a download restarts the coroutine.
			if(m_DownListTexture.Count<=0)
				m_bDown = false;
        }
    }
}
