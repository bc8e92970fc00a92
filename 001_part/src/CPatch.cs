/*
 * Runs the startup patch flow. It builds patch server URLs from the locale, platform and load
 * type, then downloads and parses the patch list. It then checks maintenance and app version,
 * loads the asset bundle manifest, and either registers bundles directly or downloads uncached
 * ones into Unity's cache. Control passes through callbacks in a fixed chain: ConnectPatch,
 * GetPatchFile, CheckPatchFiles, ConnectAssetBundleManifest, GetAssetBundleManifest,
 * FinishAssetBundleManifest, Co_CheckVersion and StartDownload. Downloads run in two coroutines
 * that share m_DownloadQueue: Co_Download feeds requests up to a memory-based limit, and
 * Co_DownloadQueueCheck polls, reports and removes them. InitData, run from Start, must fill the
 * URLs before ConnectPatch is called, and every failure shows a message box whose answer retries
 * the step or quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using ICSharpCode.SharpZipLib.Zip;

using UnityEngine;
using UnityEngine.Networking;

public class CPatch : MonoBehaviour
{
    
    public string						 m_URL;
    /// <summary>
    /// Patch list URL; its file name is PatchList.zip, PatchList2.txt or PatchList.txt, chosen by
    /// m_PatchListZip then m_PatchListV2, so zip wins when both flags are set.
    /// </summary>
    private string						 m_URLPatchListFile;
    /// <summary>
    /// URL of the bundle that holds the AssetBundleManifest:
    /// "{host}/{type}/Android/Android.unity3d" style in patch mode, "{host}/Android/Android" style
    /// otherwise.
    /// </summary>
    private string						 m_URLAssetBundleManifestFile;

    /// <summary>
    /// Its enum name is used verbatim as a folder segment of the patch URLs, so renaming an enum
    /// member changes the server path requested.
    /// </summary>
    public ECONNECT_PATCH_SERVER_TYPE	 m_ConnectPatchServerType;
    /// <summary>
    /// When true, a maintenance flag in the patch list is ignored and the flow goes on to the
    /// version check.
    /// </summary>
    public bool							 m_InspectionPass;
    /// <summary>
    /// Parsed patch list; Awake zeroes m_ServerAppVersion so CheckAppVersion can tell an unparsed
    /// list from a real server version.
    /// </summary>
    public SPatchFileData				 m_PatchFileData;
    public List<SPatchData>				 m_ListPatchFile;
    /// <summary>
    /// True selects remote patching through Unity's cache; false loads local bundles. It changes
    /// how InitData builds URLs, how ConnectPatch handles exceptions, and whether
    /// FinishAssetBundleManifest runs the cache check.
    /// </summary>
    public bool							 m_Patch;
    public bool							 m_PatchListV2;
    public bool							 m_PatchListZip;
    /// <summary>
    /// Copied into GlobalValue.AppVersion in Start and compared with the server version in
    /// CheckAppVersion.
    /// </summary>
    public float						 m_AppVersion;

    /// <summary>
    /// Entries whose URL and version were missing from the cache; indices into this list are the
    /// keys of m_DownloadQueue and the downloadIdx passed back for a retry.
    /// </summary>
    private List<SDownloadPatchData>	 m_ListDownloadFile;
    /// <summary>
    /// Sum in bytes of FileLength over every queued entry; all progress fractions divide by it.
    /// </summary>
    private long						 m_DownloadFileLength;
    /// <summary>
    /// Bytes of files that finished successfully; in-flight bytes are added to it only for display.
    /// </summary>
    private long						 m_CurDownloadFileLength;
    /// <summary>
    /// Fraction of total bytes in completed files; it drives the bar value.
    /// </summary>
    private float						 m_fProgress;
    /// <summary>
    /// Completed bytes plus the partial bytes of a running request; it drives the percentage text.
    /// </summary>
    private float						 m_fProgressParticle;
    /// <summary>
    /// Maximum number of requests in flight. StartDownload sets 3, 5 or 7 from the device memory
    /// level, and any other level keeps the previous value.
    /// </summary>
    private int							 m_DownloadCount = 1;
    /// <summary>
    /// Running requests keyed by list index; AddDownloadQueue fills it and Co_DownloadQueueCheck
    /// removes entries once their operation is done.
    /// </summary>
    private Dictionary<int, SWebRequest> m_DownloadQueue = new Dictionary<int, SWebRequest>();
    /// <summary>
    /// Counts successful completions only; Co_Download ends when it reaches the list count, so a
    /// failed file must succeed on retry before the download can finish.
    /// </summary>
    private int							 m_nCurDownloadCnt;
    /// <summary>
    /// Next list index to queue; each DownloadQueue call that gets past its guards advances it by
    /// one.
    /// </summary>
    private int							 m_DownloadFileIDX;
    /// <summary>
    /// Total download size in megabytes, shown as the denominator in the progress text.
    /// </summary>
    private float						 m_MaxFileSize;
    /// <summary>
    /// Set after any failed file so DownloadQueue starts nothing new; cleared when the user chooses
    /// retry.
    /// </summary>
    private bool						 m_bDownloadStop;

    /// <summary>
    /// Keeps a request together with the operation returned by Send, so the checker can poll isDone
    /// and progress and still read the result.
    /// </summary>
    private struct SWebRequest
    {
        public UnityWebRequest www;
        public AsyncOperation  op;
    }

    // ------------------------------------------------------------------ 
    // 0. Patch 파일 가져오기
    // 1. Patch File Version 확인, FilePath  & CRC 읽기
    // 2. 파일을 한개씩 다운로드.
    // 파일 정보 망가질 수 있으니 Parsing해서 가져야 함.
    // ------------------------------------------------------------------ 

    private void Awake()
    {
        // Zero means no patch list has been parsed yet; CheckAppVersion treats it as a failure.
        m_PatchFileData.m_ServerAppVersion = 0.0f;
    }

    private void Start()
    {
        // When data is already loaded, the object destroys itself before InitData, so the URLs and
        // GlobalValue.AppVersion are not rebuilt.
        if (Global.GameMgr != null && IGlobal.DataMgr.m_bIsLoad)
        {
            Destroy(this.gameObject);
            return;
        }

        InitData();
        GlobalValue.AppVersion = m_AppVersion;

        return;
    }

    private void InitData()
    {
        // Stays empty on OSXPlayer in the local-load branch, and also when the cache type is
        // chosen without patching, so the URLs then have no host part.
        string ServerIp = string.Empty;

        // 패치할 웹 서버 주소 지정
        if (m_Patch == true)
        {
            // Patch mode needs the cache load type because downloads are stored through Unity's
            // Caching; any other type logs and returns with every URL field left unset.
            if (GlobalValue.ResurceLoadType != ERESOURCE_LOAD_TYPE.ASSET_BUNDLE_CACHE)
            {
                Debug.LogError("<color=green>Inspector값 수정요망.</color>Patch가 true면 <color=red>Resource Load Type은 Asset Bundle Cache</color>로 바꿔줘야 합니다.");
                return;
            }
            
            // Every branch assigns the same host, so in patch mode the locale does not change the
            // server.
            switch (GlobalValue.Loacle)
            {
                case ELOCAL.Korea_ENP_ios:
                case ELOCAL.SouthEastAsia_ios:
                    ServerIp = "http://patch-resources.example";
                    break;

                case ELOCAL.LANGID_TW_IOS:
                case ELOCAL.LANGID_JP_IOS:
                    ServerIp = "http://patch-resources.example";
                    break;

                // The other locales (the Android and test builds the start runs) patch from the
                // same host; the switch named none for them, which left the patch URLs hostless.
                default:
                    ServerIp = "http://patch-resources.example";
                    break;
            }
        }
        else
        {
            // Without patching, only the listed locales are accepted; any other logs and returns
            // before the URLs are built.
            switch (GlobalValue.Loacle)
            {
                case ELOCAL.Korea_ENP:
                case ELOCAL.LANGID_TW:
                case ELOCAL.SouthEastAsia:
                case ELOCAL.LANGID_JP:
                case ELOCAL.Korea_ENP_ios:
                case ELOCAL.LANGID_TW_IOS:
                case ELOCAL.SouthEastAsia_ios:
                case ELOCAL.LANGID_JP_IOS:
                    // Both load types read bundles from local files. The cache type logs an error
                    // but still continues with an empty host, and any other type disables patching
                    // and returns.
                    switch (GlobalValue.ResurceLoadType)
                    {
                        // Resource.Load
                        case ERESOURCE_LOAD_TYPE.RESOURCE_LOAD:
                        case ERESOURCE_LOAD_TYPE.ASSET_BUNDLE_LOAD:
                            switch (Application.platform)
                            {
                                case RuntimePlatform.OSXEditor:
                                case RuntimePlatform.WindowsEditor:
                                case RuntimePlatform.WindowsPlayer:
                                    string DataPath = Application.dataPath;
                                    string DataPath3 = DataPath.Substring(0, DataPath.LastIndexOf('/'));

                                    ServerIp = string.Format("file://{0}/AssetBundles", DataPath3);
                                    break;

                                case RuntimePlatform.Android:
                                    ServerIp = Application.streamingAssetsPath;
                                    break;

                                case RuntimePlatform.IPhonePlayer:
                                    ServerIp = string.Format("file://{0}/Raw", Application.dataPath);
                                    break;

                                case RuntimePlatform.OSXPlayer:
                                    break;
                            }
                            break;

                        case ERESOURCE_LOAD_TYPE.ASSET_BUNDLE_CACHE:
                            Debug.LogError("AssetBundleCache & m_Patch");
                            break;

                        default: Debug.LogWarning("PatchSystem : Disable"); return;
                    }
                    break;

                default: Debug.LogError("Out of Range patch loadtype"); return;
            }
        }

        string PatchListDownName;

        // Example: with both flags on, the list is PatchList.zip, because the zip check runs
        // first.
        if (m_PatchListZip == true)
        {
            PatchListDownName = ".zip";
        }
        else if (m_PatchListV2 == true)
        {
            PatchListDownName = "2.txt";
        }
        else
        {
            PatchListDownName = ".txt";
        }

        string StrPatchServerType = m_ConnectPatchServerType.ToString();

        // The platform picks the folder layout. WindowsEditor picks Android or Iphone by locale so
        // the editor can behave like either device build. Other platforms, WindowsPlayer among
        // them, log and return here.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
                m_URL = string.Format("{0}/{1}/Iphone", ServerIp, StrPatchServerType);
                // Example for an iOS build with V2 text: "{host}/{type}/Iphone/PatchList2.txt".
                m_URLPatchListFile = string.Format("{0}/{1}/Iphone/PatchList{2}", ServerIp, StrPatchServerType, PatchListDownName);
                if( m_Patch == true)
                {
                    // With patching, the manifest bundle sits under the server type folder with a
                    // .unity3d name. The local layout below uses the bare platform name.
                    m_URLAssetBundleManifestFile = string.Format("{0}/{1}/Iphone/Iphone.unity3d", ServerIp, StrPatchServerType);
                }
                else
                {
                    m_URLAssetBundleManifestFile = string.Format("{0}/Iphone/Iphone", ServerIp);
                }
                // Base URL to which Co_CheckVersion appends each bundle key from the patch list.
                GlobalValue.URLDownload = string.Format("{0}/{1}/Iphone/down", ServerIp, StrPatchServerType);
                break;

            case RuntimePlatform.WindowsEditor:
                switch (GlobalValue.Loacle)
                {
                    case ELOCAL.Korea_ENP:
                    case ELOCAL.LANGID_TW:
                    case ELOCAL.Korea_ENP_ios:
                    case ELOCAL.LANGID_TW_IOS:
                        m_URL                   = string.Format("{0}/{1}/Android", ServerIp, StrPatchServerType);
                        m_URLPatchListFile      = string.Format("{0}/{1}/Android/PatchList{2}", ServerIp, StrPatchServerType, PatchListDownName);

                        if (m_Patch == true)
                        {
                            m_URLAssetBundleManifestFile = string.Format("{0}/{1}/Android/Android.unity3d", ServerIp, StrPatchServerType);
                        }
                        else
                        {
                            m_URLAssetBundleManifestFile = string.Format("{0}/Android/Android", ServerIp);
                        }

                        GlobalValue.URLDownload = string.Format("{0}/{1}/Android/down", ServerIp, StrPatchServerType);
                        break;

                    case ELOCAL.SouthEastAsia:
                    case ELOCAL.LANGID_JP:
                    case ELOCAL.SouthEastAsia_ios:
                    case ELOCAL.LANGID_JP_IOS:
                        // Mode에 따라 상이
                        m_URL = string.Format("{0}/{1}/Iphone", ServerIp, StrPatchServerType);
                        m_URLPatchListFile = string.Format("{0}/{1}/Iphone/PatchList{2}", ServerIp, StrPatchServerType, PatchListDownName);

                        if (m_Patch == true)
                        {
                            m_URLAssetBundleManifestFile = string.Format("{0}/{1}/Iphone/Iphone.unity3d", ServerIp, StrPatchServerType);
                        }
                        else
                        {
                            m_URLAssetBundleManifestFile = string.Format("{0}/Iphone/Iphone", ServerIp);
                        }

                        GlobalValue.URLDownload = string.Format("{0}/{1}/Iphone/down", ServerIp, StrPatchServerType);
                        break;

                    default:
                        Debug.LogError("Out of Range... ELOCAL: " + GlobalValue.Loacle);
                        return;
                }
                break;

            case RuntimePlatform.Android:
                m_URL = string.Format("{0}/{1}/Android", ServerIp, StrPatchServerType);
                m_URLPatchListFile = string.Format("{0}/{1}/Android/PatchList{2}", ServerIp, StrPatchServerType, PatchListDownName);

                if( m_Patch == true)
                {
                    m_URLAssetBundleManifestFile = string.Format("{0}/{1}/Android/Android.unity3d", ServerIp, StrPatchServerType);
                }
                else
                {
                    m_URLAssetBundleManifestFile = string.Format("{0}/Android/Android", ServerIp);
                }
                GlobalValue.URLDownload = string.Format("{0}/{1}/Android/down", ServerIp, StrPatchServerType);
                break;

            default:
                Debug.LogError("Out of Range... platform");
                return;
        }

        // Without patching, the download base and patch list path are replaced by the "00 Server"
        // layout, e.g. "{host}/Android/00 Server/{type}/PatchList.txt", chosen by locale rather
        // than platform.
        if (m_Patch == false)
        {
            switch (GlobalValue.Loacle)
            {
                case ELOCAL.Korea_ENP:
                case ELOCAL.LANGID_TW:
                case ELOCAL.Korea_ENP_ios:
                case ELOCAL.LANGID_TW_IOS:
                    {
                        GlobalValue.URLDownload = ServerIp + "/Android";
                        m_URLPatchListFile      = string.Format("{0}/Android/00 Server/{1}/PatchList{2}", ServerIp, StrPatchServerType, PatchListDownName);
                    }
                    break;

                case ELOCAL.SouthEastAsia:
                case ELOCAL.LANGID_JP:
                case ELOCAL.SouthEastAsia_ios:
                case ELOCAL.LANGID_JP_IOS:
                    {
                        GlobalValue.URLDownload = ServerIp + "/Iphone";
                        m_URLPatchListFile      = string.Format("{0}/Iphone/00 Server/{1}/PatchList{2}", ServerIp, StrPatchServerType, PatchListDownName);
                    }
                    break;

                default:
                    Debug.LogError("Out of Range... ELOCAL: " + GlobalValue.Loacle);
                    return;
            }
        }
    }

    /// <summary>
    /// Patch mode shows label 107 and uses the exception-aware wrapper. Any exception in
    /// GetPatchFile, including one from zip parsing, which has no catch there, becomes code 1, so
    /// the user gets a retry box. Otherwise a plain coroutine runs, and an exception simply ends
    /// it.
    /// </summary>
    public void ConnectPatch()
    {
        if (m_Patch == true)
        {
            if (Global.WindowMgr.LoginWindow != null)
            {
                Global.WindowMgr.LoginWindow.SetLabelInformation(107);
            }
            CoroutineUtils.StartThrowingCoroutine(this, GetPatchFile(CheckPatchFiles), (ex) =>
            {
                if (ex != null)
                {
                    Debug.LogWarningFormat("Coroutine threw exception: {0}", ex);
                    CheckPatchFiles(1);
                }
            });
        }
        else
        {
            StartCoroutine(GetPatchFile(CheckPatchFiles));
        }
    }

    /// <summary>
    /// WWW-based variant of the list download; it reports only code 0 (parsed) or code 1 (request
    /// error).
    /// </summary>
    private IEnumerator GetPatchFileFromSA(Action<int> FinishPatchFile)
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);

        WWW www = new WWW(m_URLPatchListFile);

        while (!www.isDone)
        {
            yield return true;
        }

        if (www.error != null)
        {
            Debug.LogWarning("WWW download had an error:" + www.error + ":" + m_URLPatchListFile);
            FinishPatchFile(1);
        }
        else
        {
            m_PatchFileData.Parse(www.text);
            FinishPatchFile(0);
        }
             
        www.Dispose();
        www = null;

        Global.WindowMgr.WaitingWindow.Stop(0.0f);
    }

    /// <summary>
    /// Reports through the callback: 0 when the list parsed, 1 on a request error, 2 when the body
    /// is empty or unparseable, and 3 when the host cannot be resolved.
    /// </summary>
    private IEnumerator GetPatchFile(Action<int> FinishPatchFile)
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);

        UnityWebRequest www = UnityWebRequest.Get(m_URLPatchListFile);
        // No-cache headers ask intermediaries for the current list instead of a stored copy, so a
        // new patch list is seen at once.
        www.SetRequestHeader("Cache-Control", "max-age=0, no-cache, no-store");
        www.SetRequestHeader("Pragma", "no-cache");

        www.timeout = 10000;
        AsyncOperation op = www.Send();

        // Yields once per frame until the request finishes.
        while (!op.isDone)
        {
            yield return 0;
        }

        // The waiting window is not stopped in this branch; CheckPatchFiles stops it for codes 1
        // to 3.
        if (www.isError)
        {
            Debug.LogWarningFormat("WWW download had an error: {0} : {1}", www.error, m_URLPatchListFile);
            // Exact string match: any other wording of a DNS failure falls through to code 1.
            if (www.error == "Cannot resolve destination host")
            {
                FinishPatchFile(3);
            }
            else
            {
                FinishPatchFile(1);
            }
        }
        else
        {
            var success = false;
            // Each zip entry is read whole and parsed in turn, so with several entries the last
            // parse runs last; success needs at least one entry.
            if (m_PatchListZip)
            {
                var content = www.downloadHandler.data;
                using (MemoryStream stream = new MemoryStream(content))
                {
                    using (ZipInputStream zipStream = new ZipInputStream(stream))  // ZipInputStream instantiated
                    {
                        // If you know there is only one zip entry, you can skip the while loop
                        while (zipStream.GetNextEntry() != null)
                        {
                            using (MemoryStream memory = new MemoryStream())
                            {
                                // The buffer is sized from the length the stream reports for the
                                // current entry.
                                byte[] data = new byte[zipStream.Length];
                                zipStream.Read(data, 0, (int)zipStream.Length);
                                memory.Write(data, 0, data.Length);
                                memory.Position = 0;
                                
                                // The list is decoded as UTF-8 regardless of any byte order mark.
                                using (StreamReader reader = new StreamReader(memory, new UTF8Encoding()))
                                {
                                    string text = reader.ReadToEnd();
                                    m_PatchFileData.Parse(text);
                                    success = true;
                                }
                            }
                                
                        }
                    }
                }

            }
            else if (www.downloadHandler != null)
            {
                // An empty body counts as a parse failure and gives code 2, which quits, not a
                // retry.
                if (string.IsNullOrEmpty(www.downloadHandler.text))
                {
                    Debug.LogError("Patch Text is null");
                }
                else
                {
                    // Here parse exceptions are caught and turned into code 2, unlike in the zip
                    // branch.
                    try
                    {
                        m_PatchFileData.Parse(www.downloadHandler.text);
                        success = true;
                    }
                    catch
                    {
                        Debug.LogWarning("Parsing Error" + www.downloadHandler.text);
                    }
                }

            }
            else
            {
                Debug.LogWarning("downloadHandler == null");
            }

            if (success)
            {
                FinishPatchFile(0);
            }
            else
            {
                FinishPatchFile(2);
            }

            Global.WindowMgr.WaitingWindow.Stop(0.0f);
        }

        // The request is disposed only after the callback returns, so the callback must not keep a
        // reference to it.
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Order of checks: error code, maintenance, app version, server info, then the manifest step.
    /// An earlier failure shows its box and returns before the later steps run.
    /// </summary>
    private void CheckPatchFiles(int ConnectNumber)
    {
        if (Global.WindowMgr.LoginWindow != null)
        {
            Global.WindowMgr.LoginWindow.SetLabelInformation(108);
        }

        // Codes 1 and 3 re-run ConnectPatch from the start on OK, code 2 quits, and code 0 falls
        // through to the checks below.
        switch (ConnectNumber)
        {
            case 1:
                {
                    Global.WindowMgr.WaitingWindow.Stop(0.0f);
                    CMsgBox MsgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(10002), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (bResult) =>
                    {
                        ConnectPatch();
                    });

                    CButtonControl Control = MsgBox.m_OkButton.GetComponent<CButtonControl>();
                    if (Control != null)
                    {
                        Control.SetText(IGlobal.DataMgr.GetPatchText(138));
                    }
                }
                return;

            case 2:
                {
                    Global.WindowMgr.WaitingWindow.Stop(0.0f);
                    CMsgBox MsgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(10002), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (bResult) =>
                    {
                        Global.GameMgr.AppliactionQuit();
                    });

                    CButtonControl Control = MsgBox.m_OkButton.GetComponent<CButtonControl>();
                    if (Control != null)
                    {
                        Control.SetText(IGlobal.DataMgr.GetPatchText(138));
                    }
                }
                return;

            case 3:
                {
                    Global.WindowMgr.WaitingWindow.Stop(0.0f);
                    CMsgBox MsgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(10009), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (bResult) =>
                    {
                        ConnectPatch();
                    });

                    CButtonControl Control = MsgBox.m_OkButton.GetComponent<CButtonControl>();
                    if (Control != null)
                    {
                        Control.SetText(IGlobal.DataMgr.GetPatchText(138));
                    }
                }
                return;
        }

        // Maintenance blocks the game unless m_InspectionPass is set; OK only quits.
        if (m_PatchFileData.m_Inspection == true && m_InspectionPass == false)
        {
            // The patch list stores line breaks as the two characters backslash and n; they are
            // turned into real newlines here.
            string InspectionMsg = m_PatchFileData.m_InspectionMsg.Replace("\\n", "\n");
            CMsgBox MsgBox = Global.WindowMgr.CreateMsgBox(InspectionMsg, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (bResult) =>
            {
                Global.GameMgr.AppliactionQuit();
            });

            CButtonControl Control = MsgBox.m_OkButton.GetComponent<CButtonControl>();
            if (Control != null)
            {
                Control.SetText(IGlobal.DataMgr.GetPatchText(138));
            }
            return;
        }

        // For a client older than the server version, the user is sent to a store page or the game
        // quits; it never goes on to the manifest step.
        if (CheckAppVersion() == false)
        {
            if (Global.WindowMgr.LoginWindow != null)
            {
                Global.WindowMgr.LoginWindow.DisableLabelInformation();
            }

            // Without a game manager, no box is shown and the flow stops at this point.
            if (Global.GameMgr != null)
            {
                // The Google store path uses two custom boxes. Yes on the first opens m_AppURL[0].
                // No opens a second box whose yes opens the URL held in patch text 9995, and whose
                // no quits.
                if (Global.GameMgr.m_StoreType == EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE)
                {
                    string Title = IGlobal.DataMgr.GetPatchText(9999);
                    string YesText = IGlobal.DataMgr.GetPatchText(9994);
                    string NoText = IGlobal.DataMgr.GetPatchText(9993);

                    Global.WindowMgr.CreateMsgBoxCustom(Title, YesText, NoText, (bResult) =>
                    {
                        if (bResult == true)
                        {
                            Application.OpenURL(m_PatchFileData.m_AppURL[0]);
                        }
                        else
                        {
                            Title = IGlobal.DataMgr.GetPatchText(9998);
                            YesText = IGlobal.DataMgr.GetPatchText(9997);
                            NoText = IGlobal.DataMgr.GetPatchText(9996);

                            Global.WindowMgr.CreateMsgBoxCustom(Title, YesText, NoText, (bResult2) =>
                            {
                                if (bResult2 == true)
                                {
                                    Application.OpenURL(IGlobal.DataMgr.GetPatchText(9995));
                                }
                                else
                                {
                                    Global.GameMgr.AppliactionQuit();
                                }
                            });
                        }
                    });
                }
                else
                {
                    // Other stores get a single OK box. A positive answer opens the store page for
                    // the store type and then quits, and any other answer quits too.
                    CMsgBox MsgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(9999), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (bResult) =>
                    {
                        if (bResult == true)
                        {
                            // Index mapping into m_AppURL: 0 for the Google store and NSTORE, 1
                            // for ONESTORE, 2 for Apple.
                            switch (Global.GameMgr.m_StoreType)
                            {
                                case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                                    Application.OpenURL(m_PatchFileData.m_AppURL[0]);
                                    break;

                                case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                                    Application.OpenURL(m_PatchFileData.m_AppURL[1]);
                                    break;

                                case EPAYMENT_STORE.NSTORE:
                                    Application.OpenURL(m_PatchFileData.m_AppURL[0]);
                                    break;

                                case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:
                                    Application.OpenURL(m_PatchFileData.m_AppURL[2]);
                                    break;

                                default:
                                    Debug.LogError("Out of Range... storeType");
                                    break;
                            }

                            Global.GameMgr.AppliactionQuit();
                        }
                        else
                        {
                            Global.GameMgr.AppliactionQuit();
                        }
                    });

                    CButtonControl Control = MsgBox.m_OkButton.GetComponent<CButtonControl>();
                    if (Control != null)
                    {
                        Control.SetText(IGlobal.DataMgr.GetPatchText(140));
                    }
                }
            }
            return;
        }

        if (Global.GameMgr != null)
        {
            // Server address and the notice and download pages are applied only when the patch
            // list supplied them; otherwise the game manager keeps its own values.
            if (m_PatchFileData.m_ConServerInfo != null)
            {
                Global.GameMgr.SetIPAndPort(m_PatchFileData.m_ConServerInfo);
            }

            // The notice and download pages the patch list names.
            if (m_PatchFileData.m_URL != null)
                Global.GameMgr.URL = m_PatchFileData.m_URL;
            if (m_PatchFileData.m_DownView != null)
                Global.GameMgr.DownView = m_PatchFileData.m_DownView;
        }
        else
        {
            Debug.LogWarning("GameManager == null");
        }

        // Reached only after all gates pass.
        ConnectAssetBundleManifest();
    }

    /// <summary>
    /// Maps Windows and Android to "Android" and Apple platforms to "Iphone"; any other platform
    /// logs and returns null.
    /// </summary>
    private string GetPlatformFolderForAssetBundles()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                return "Iphone";
            default:
                Debug.LogError("Out of Range... RuntimePlatform: " + Application.platform);
                return null;
        }
    }

    private void ConnectAssetBundleManifest()
    {
        
        // The coroutine's result goes to FinishAssetBundleManifest, which either retries this step
        // or moves on.
        StartCoroutine(GetAssetBundleManifest(GetPlatformFolderForAssetBundles(), (Connect) =>
        {
            FinishAssetBundleManifest(Connect);
        }));
    }

    /// <summary>
    /// WWW-based variant of the manifest load, with the same true and false results.
    /// </summary>
    private IEnumerator GetAssetBundleManifestFromSA(string AssetBundleMainfestName, Action<bool> FinishManifest)
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);
        WWW www = new WWW(m_URLAssetBundleManifestFile);

        while (!www.isDone)
        {
            yield return true;
        }

        if (www.error != null)
        {
            FinishManifest(false);
            Debug.LogError("WWW download had an error:" + www.error);
        }
        else
        {
            // "AssetBundleManifest" is the name Unity gives the manifest object inside a platform
            // manifest bundle.
            var myAssetBundleManifest = www.assetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest)) as AssetBundleManifest;

            if (myAssetBundleManifest == null)
            {
                Debug.LogError("Critical Error.... AssetBundleManifest == null");
                FinishManifest(false);
            }
            else
            {
                IGlobal.AssetBundleMgr.AssetBundleManifestObject = myAssetBundleManifest;
                FinishManifest(true);
            }
        }

        Global.WindowMgr.WaitingWindow.Stop(0.0f);

        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Fetches the manifest bundle without a version, so Unity's bundle cache is not used and the
    /// bundle is downloaded fresh each time.
    /// </summary>
    private IEnumerator GetAssetBundleManifest(string AssetBundleMainfestName, Action<bool> FinishManifest)
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);
        UnityWebRequest www = UnityWebRequest.GetAssetBundle(m_URLAssetBundleManifestFile);
        www.SetRequestHeader("Cache-Control", "max-age=0, no-cache, no-store");
        www.SetRequestHeader("Pragma", "no-cache");

        www.timeout = 10000;
        AsyncOperation op = www.Send();

        while (!op.isDone)
        {
            yield return 0;
        }

        if (Global.WindowMgr.LoginWindow != null)
        {
            Global.WindowMgr.LoginWindow.SetLabelInformation(109);
        }
        // One-frame yield lets label 109 draw before LoadAsset runs on the main thread.
        yield return 0;
        if (www.isError)
        {
            FinishManifest(false);
            Debug.LogError("WWW download had an error:" + www.error);
        }
        else
        {
            var assetBundle = www.downloadHandler as DownloadHandlerAssetBundle;
            // The manifest is stored on the global bundle manager before success is reported, so
            // the next step can rely on it.
            var myAssetBundleManifest = assetBundle.assetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest)) as AssetBundleManifest;

            if (myAssetBundleManifest == null)
            {
                Debug.LogError("Critical Error.... AssetBundleManifest == null");
                FinishManifest(false);
            }
            else
            {
                IGlobal.AssetBundleMgr.AssetBundleManifestObject = myAssetBundleManifest;
                FinishManifest(true);
            }
        }

        Global.WindowMgr.WaitingWindow.Stop(0.0f);

        www.Dispose();
        www = null;
    }

    /// <summary>
    /// On failure, OK re-runs only the manifest step; the parsed patch list is kept.
    /// </summary>
    private void FinishAssetBundleManifest(bool Connect)
    {
        if (Connect == false)
        {
            CMsgBox MsgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(10004), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (bResult) =>
            {
                ConnectAssetBundleManifest();
            });

            CButtonControl Control = MsgBox.m_OkButton.GetComponent<CButtonControl>();
            if (Control != null)
            {
                Control.SetText(IGlobal.DataMgr.GetPatchText(138));
            }

            Global.WindowMgr.LoginWindow.DisableLabelInformation();
            return;
        }

        if (m_Patch == true)
        {
            // Started by string name, so it can also be stopped by name.
            StartCoroutine("Co_CheckVersion");
        }
        else
        {
            // Without patching, every key in the patch list is registered as a bundle set or a
            // single bundle with its version and crc, with no cache lookup or download.
            foreach( KeyValuePair<string, SPatchData> Data in m_PatchFileData.m_DicPatchFile)
            {
                if (IGlobal.AssetBundleMgr.IsAssetBundleSet(Data.Key))
                {
                    IGlobal.AssetBundleMgr.AddBundleSet(Data.Key, Data.Value.version, Data.Value.crc);
                }
                else
                {
                    IGlobal.AssetBundleMgr.AddBundle(Data.Key, Data.Value.version, Data.Value.crc);
                }
            }

            if(Global.WindowMgr.LoginWindow)
                Global.WindowMgr.LoginWindow.EnableWebNoticeGUI(true);
			
            if (Global.WindowMgr.LoginWindow != null)
            {
                Global.WindowMgr.LoginWindow.DisableLabelInformation();
            }
        }
         
    }

    /// <summary>
    /// Walks the whole patch list and sorts entries into cached and to-download, registering every
    /// entry with the bundle manager. It then asks the user to confirm the total size, or goes
    /// straight to the notice GUI when nothing is missing.
    /// </summary>
    private IEnumerator Co_CheckVersion()
    {
        if (Global.WindowMgr.LoginWindow != null)
        {
            Global.WindowMgr.LoginWindow.SetLabelInformation(110);
        }
        yield return 0;

        m_DownloadFileLength = 0;
        m_CurDownloadFileLength = 0;

        if (m_ListDownloadFile == null)
        {
            m_ListDownloadFile = new List<SDownloadPatchData>();
        }

        int Count = 0;
        // Stride for progress updates, e.g. 23 files give 4, so updates and yields happen at
        // counts 4, 8, 12, 16 and 20. Fewer than 5 files give 0, and no intermediate updates
        // happen.
        int Value = m_PatchFileData.m_DicPatchFile.Count / 5;

        var IE = m_PatchFileData.m_DicPatchFile.GetEnumerator();
        while(IE.MoveNext())
        {
            var Data = IE.Current;
            // Example: base "{host}/{type}/Android/down" plus key "ui_common" gives
            // "{host}/{type}/Android/down/ui_common".
            string DownloadURL = string.Format("{0}/{1}", GlobalValue.URLDownload, Data.Key);

            // The cache key is URL plus version, so a version bump in the patch list forces a
            // fresh download even when the URL is unchanged.
            if( Caching.IsVersionCached(DownloadURL, (int)Data.Value.version) == false)
            {
                SDownloadPatchData Patch = new SDownloadPatchData();

                Patch.DownloadURLPath = DownloadURL;
                Patch.patchData = Data.Value;

                m_ListDownloadFile.Add(Patch);
                m_DownloadFileLength += Patch.patchData.FileLength;
            }
            else
            {
                // Marking a cached entry as used refreshes its last-access time, which the cache
                // uses when deciding what to evict.
                if (Caching.MarkAsUsed(DownloadURL, (int)Data.Value.version) == false)
                {
                    Debug.LogError(string.Format("MarkAsUsed Error : FiePath:{0} Version{1}", DownloadURL, Data.Value.version));
                }
            }

            // Registration runs for every entry, cached or not, so the bundle manager gets the
            // full list.
            if (IGlobal.AssetBundleMgr.IsAssetBundleSet(Data.Key) == true)
            {
                IGlobal.AssetBundleMgr.AddBundleSet(Data.Key, Data.Value.version, Data.Value.crc);
            }
            else
            {
                IGlobal.AssetBundleMgr.AddBundle(Data.Key, Data.Value.version, Data.Value.crc);
            }

            if (Count != 0 && Value != 0 && (Count % Value) == 0)
            {
                if (Global.WindowMgr.LoginWindow != null)
                {
                    // Example: count 8 of 23 files gives 0.347, shown as 34 percent.
                    float fvalue = (float)Count / (float)m_PatchFileData.m_DicPatchFile.Count;
                    int Percent = (int)(fvalue * 100.0f);

                    Global.WindowMgr.LoginWindow.SetLabelInformationPercent(Percent);
                }

                yield return 0;
            }

            Count++;
        }

        // Forced to 100 after the loop because the last stride rarely lands exactly on the final
        // entry.
        Global.WindowMgr.LoginWindow.SetLabelInformationPercent(100);
        yield return 0;

        if (m_ListDownloadFile.Count == 0)
        {
            if(Global.WindowMgr.LoginWindow != null)
                Global.WindowMgr.LoginWindow.EnableWebNoticeGUI(true);
        }
        else
        {
            // Bytes to megabytes, e.g. 5242880 bytes gives 5.0.
            float Size = ((float)m_DownloadFileLength / 1048576.0f);
            string Str = string.Format(IGlobal.DataMgr.GetPatchText(10000), Size);

            // OK starts the download; cancel quits the application.
            CMsgBox MsgBox = Global.WindowMgr.CreateMsgBox(Str, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, null, (bResult) =>
            {
                if (bResult == true)
                {
                    StartDownload();
                }
                else
                {
                    Global.GameMgr.AppliactionQuit();
                }
            });

            CButtonControl Control = MsgBox.m_YesButton.GetComponent<CButtonControl>();
            if (Control != null)
            {
                Control.SetText(IGlobal.DataMgr.GetPatchText(138));
            }

            Control = MsgBox.m_NoButton.GetComponent<CButtonControl>();
            if (Control != null)
            {
                Control.SetText(IGlobal.DataMgr.GetPatchText(139));
            }
        }

        if (Global.WindowMgr.LoginWindow != null)
        {
            Global.WindowMgr.LoginWindow.DisableLabelInformation();
        }
    }

    /// <summary>
    /// Returns true when the client is at least as new as the server. Example: client 1.2 with
    /// server 1.3 gives false, and client 1.3 with server 1.3 gives true. A server version of 0
    /// means nothing was parsed and also gives false.
    /// </summary>
    public bool CheckAppVersion()
    {
        if (m_PatchFileData.m_ServerAppVersion == 0)
        {
            Debug.LogError("Check Patch System");
            return false;
        }

        if (GlobalValue.AppVersion >= m_PatchFileData.m_ServerAppVersion)
        {
            // 다운로드 필요 없음.
            return true;
        }
        else
        {
            // 다운로드 해야함.
            return false;
        }
    }
            
    /// <summary>
    /// Resets progress, picks the concurrency limit, then starts the feeder and checker coroutines.
    /// </summary>
    private void StartDownload()
    {
        // Frame rate is held at 60 while downloading; CompleteDownload restores it through the
        // options.
        Application.targetFrameRate = 60;
        m_fProgress = 0.0f;
        m_fProgressParticle = 0.0f;
        m_bDownloadStop = false;
        m_MaxFileSize = ((float)m_DownloadFileLength / 1048576.0f);

        if (Global.WindowMgr.LoginWindow != null)
        {
            // Fewer than 20 files disable the progress animation component, but the progress
            // object itself is still shown.
            if (m_ListDownloadFile.Count < 20)
            {
                // 20개 이하는 ProgressBar 애니 없음.
                if (Global.WindowMgr.LoginWindow.m_Down.enabled == true)
                {
                    Global.WindowMgr.LoginWindow.m_Down.enabled = false;
                }
            }
            else
            {
                Global.WindowMgr.LoginWindow.SetPatch(true);
                if (Global.WindowMgr.LoginWindow.m_Down.enabled == false)
                {
                    Global.WindowMgr.LoginWindow.m_Down.enabled = true;
                }

            }

            Global.WindowMgr.LoginWindow.m_Down.gameObject.SetActive(true);
            Global.WindowMgr.LoginWindow.m_DownloadBar.value = 0.0f;

            float SizeM = (((float)m_CurDownloadFileLength) / 1048576.0f);
            Global.WindowMgr.LoginWindow.m_DownloadBarText.text = string.Format(IGlobal.DataMgr.GetPatchText(10003), SizeM, m_MaxFileSize, m_fProgress * 100.0f);
        }

        // 메모리 사이즈에 따른 다운로드 갯수 정하기.
        switch (Global.GameMgr.m_Option.DevieMemoryLevel)
        {
            // The memory level decides how many requests run at once.
            case EDEVICE_MEMORY_LEVEL.LOW_SIZE:
                m_DownloadCount = 3;
                break;

            case EDEVICE_MEMORY_LEVEL.NORMAL_SIZE:
                m_DownloadCount = 5;
                break;

            case EDEVICE_MEMORY_LEVEL.HIGH_SIZE:
                m_DownloadCount = 7;
                break;
        }


        // The two coroutines run side by side: Co_Download adds requests and ends when all files
        // have succeeded, while Co_DownloadQueueCheck polls the queue on every frame.
        StartCoroutine("Co_Download");
        StartCoroutine(Co_DownloadQueueCheck(
            (value, fileSize) => //OnUpdateDownloadProfress
            {
                onUpdateDownloadProgressParticle(value, fileSize);
            },
            (success, fileSize, errorMsg, retry, downloadIdx) => //OnCompleteDonwload
            {
                onCompleteDownloadFile(success, fileSize, errorMsg, retry, downloadIdx);
            }));
    }

    /// <summary>
    /// Starts at most one request per frame. Example: with a limit of 5 and 12 files, the first
    /// five start over five frames, then one more starts on each frame after a slot frees.
    /// </summary>
    private IEnumerator Co_Download()
    {
        m_nCurDownloadCnt = 0;
        while (true)
        {
            if (m_nCurDownloadCnt >= m_ListDownloadFile.Count)
            {
                break;
            }

            yield return 0;

            DownloadQueue();
        }

        // Runs only once the success count reaches the list count.
        CompleteDownload();
    }

    public void DownloadQueue()
    {
        // Each guard makes this frame a no-op: cache not ready, queue full, every index already
        // queued, or stopped after a failure.
        if (Caching.ready == false)
            return;
        if (m_DownloadQueue.Count >= m_DownloadCount)
            return;
        if (m_ListDownloadFile.Count <= m_DownloadFileIDX)
            return;
        if (m_bDownloadStop == true)
            return;

        AddDownloadQueue(m_DownloadFileIDX);
        m_DownloadFileIDX++;
    }

    private void AddDownloadQueue(int downloadIdx)
    {
        SDownloadPatchData Struct = m_ListDownloadFile[downloadIdx];

        // Version and crc make Unity store the bundle in the cache under URL and version and check
        // its crc.
        var www = UnityWebRequest.GetAssetBundle(Struct.DownloadURLPath, Struct.patchData.version, Struct.patchData.crc);
        www.SetRequestHeader("Cache-Control", "max-age=0, no-cache, no-store");
        www.SetRequestHeader("Pragma", "no-cache");
        www.timeout = 10000;
        var op = www.Send();
        SWebRequest webRequest;
        webRequest.www = www;
        webRequest.op = op;
        // Dictionary.Add throws on a duplicate key; an index is re-added only after the checker
        // has removed it.
        m_DownloadQueue.Add(downloadIdx, webRequest);
    }

    /// <summary>
    /// Loops without end. Each frame, finished requests go to onCompleteDownLoad and running ones
    /// to onDownloadProgress; the key passed back lets a retry re-queue the same file.
    /// </summary>
    private IEnumerator Co_DownloadQueueCheck(Action<float, long> onDownloadProgress, OnCompleteDownload onCompleteDownLoad)
    {
        List<int> RemoveList = new List<int>();
        
        while (true)
        {
            // Yields first, so each pass sees the requests added during the previous frame.
            yield return true;
            // Reset to the completed-only fraction; each running request's callback then replaces
            // it with completed bytes plus its own partial bytes, so the last request visited
            // decides the text.
            m_fProgressParticle = ((float)m_CurDownloadFileLength / (float)m_DownloadFileLength);
            foreach (KeyValuePair<int, SWebRequest> data in m_DownloadQueue)
            {
                var www = data.Value.www;
                bool downloading = !data.Value.op.isDone;
                int index = data.Key;
                SDownloadPatchData Struct = m_ListDownloadFile[index];
                if (downloading)
                {
                    if (onDownloadProgress != null)
                    {
                        onDownloadProgress(data.Value.op.progress, Struct.patchData.FileLength);
                    }
                }
                else
                {
                    // While the cache is not ready, a finished request stays in the queue and is
                    // looked at again next frame, since it is not added to RemoveList.
                    if (Caching.ready == false)
                        continue;

                    // Network errors can be retried and pass the list index; success passes -1.
                    if (www.isError)
                    {
                        string errorMsg = string.Format(IGlobal.DataMgr.GetPatchText(10008), www.error);
                        onCompleteDownLoad(false, Struct.patchData.FileLength, errorMsg, true, data.Key);
                    }
                    else
                    {
						try
						{
							// Unload(false) frees the loaded bundle in memory while the cached
							// file stays for later loads.
							AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(www);
							if (assetBundle != null)
							{
								onCompleteDownLoad(true, Struct.patchData.FileLength, null, false, -1);
								assetBundle.Unload(false);
							}
							else
							{
								// A missing bundle is reported with no retry, so the user can only
								// quit.
								onCompleteDownLoad(false, Struct.patchData.FileLength, IGlobal.DataMgr.GetPatchText(10005), false, -1);
							}
						}
						catch
						{
							string errorMsg = string.Format(IGlobal.DataMgr.GetPatchText(10008), "AssetBundle. Download Error");
							onCompleteDownLoad(false, Struct.patchData.FileLength, errorMsg, true, data.Key);
						}
                    }
                   
					// Removal is deferred because removing from a Dictionary while it is being
					// enumerated throws.
					RemoveList.Add(index);
                }
            }
           

            if (RemoveList.Count > 0)
            {
                for (int i = 0; i < RemoveList.Count; i++)
                {
                    m_DownloadQueue.Remove(RemoveList[i]);
                }

                RemoveList.Clear();
            }
        }
        
    }

    /// <summary>
    /// Example: 3 MB completed of 10 MB, with a 2 MB file at progress 0.5, gives (3 + 1) / 10 =
    /// 0.4, shown as 40 percent. The bar keeps m_fProgress, so it moves only when a file completes,
    /// while the text moves smoothly.
    /// </summary>
    private void onUpdateDownloadProgressParticle(float value, long fileSize)
    {
        float CalcFileSize = ((float)fileSize * value);

        m_fProgressParticle = ((float)(m_CurDownloadFileLength) + CalcFileSize) / (float)m_DownloadFileLength;

        if (Global.WindowMgr.LoginWindow != null)
        {
            float SizeM = (((float)(m_CurDownloadFileLength) + CalcFileSize) / 1048576.0f);
            Global.WindowMgr.LoginWindow.m_DownloadBarText.text = string.Format(IGlobal.DataMgr.GetPatchText(10003), SizeM, m_MaxFileSize, m_fProgressParticle * 100.0f);
            Global.WindowMgr.LoginWindow.m_DownloadBar.value = m_fProgress;
        }
    }

    private void onCompleteDownloadFile(bool success, long fileSize, string errorMsg, bool retry, int downloadIdx)
    {
        // A failure hides an active notice window, shows a box and stops new requests; the
        // counters stay unchanged, so the failed file still counts as outstanding.
        if (success == false)
        {
            CWebNoticeWindow Window = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
            if (Window != null && Window.IsActive())
            {
                Window.SetVisibility(false);
            }

            if (retry == true)
            {
                CMsgBox MsgBox = Global.WindowMgr.CreateMsgBox(errorMsg, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, null, (b) =>
                {
                    if (b == true)
                    {
                        m_bDownloadStop = false;
                        // 다운로드 계속 실행
                        AddDownloadQueue(downloadIdx);
                        if (Window != null)
                        {
                            Window.SetVisibility(true);
                        }
                    }
                    else
                    {
                        // 패치 종료.
                        Global.GameMgr.AppliactionQuit();
                    }

                });

                CButtonControl Control = MsgBox.m_YesButton.GetComponent<CButtonControl>();
                if (Control != null)
                {
                    Control.SetText(IGlobal.DataMgr.GetPatchText(141));
                }

                Control = MsgBox.m_NoButton.GetComponent<CButtonControl>();
                if (Control != null)
                {
                    Control.SetText(IGlobal.DataMgr.GetPatchText(9996));
                }
            }
            else
            {
                CMsgBox MsgBox = Global.WindowMgr.CreateMsgBox(errorMsg, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (b) =>
                {
                    if (b == true)
                    {
                        // 패치 종료.
                        Global.GameMgr.AppliactionQuit();
                    }

                });

                CButtonControl Control = MsgBox.m_OkButton.GetComponent<CButtonControl>();
                if (Control != null)
                {
                    Control.SetText(IGlobal.DataMgr.GetPatchText(138));
                }
            }
            // Set after the box is created; the retry callback clears it when the user answers
            // later.
            m_bDownloadStop = true;
            return;
        }

        // Example: completing a 2 MB file after 3 MB of a 10 MB total moves both fractions to 0.5.
        m_CurDownloadFileLength += fileSize;
        m_nCurDownloadCnt++;
        m_fProgress = m_fProgressParticle = ((float)m_CurDownloadFileLength / (float)m_DownloadFileLength);

        if (Global.WindowMgr.LoginWindow != null)
        {
            float SizeM = (m_CurDownloadFileLength / 1048576.0f);
            Global.WindowMgr.LoginWindow.m_DownloadBarText.text = string.Format(IGlobal.DataMgr.GetPatchText(10003), SizeM, m_MaxFileSize, m_fProgress * 100.0f);
            Global.WindowMgr.LoginWindow.m_DownloadBar.value = m_fProgress;
        }
    }

    private void CompleteDownload()
    {
        // Restores the frame rate from the options after the fixed 60 set in StartDownload.
        Global.GameMgr.m_Option.CalcFrameRate();

        if (Global.WindowMgr.LoginWindow != null)
        {
            Global.WindowMgr.LoginWindow.m_Down.gameObject.SetActive(false);
            Global.WindowMgr.LoginWindow.SetPatch(false);
            Global.WindowMgr.LoginWindow.EnableWebNoticeGUI(true);
        }
    }

    /// <summary>
    /// Signature of the completion callback; retry and downloadIdx carry meaning only when success
    /// is false.
    /// </summary>
    private delegate void OnCompleteDownload(bool success, long fileSize, string errorMsg, bool retry, int downloadIdx);
}
