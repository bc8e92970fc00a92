using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// How the user signs in. The number is what the server and the saved option keep ("AccountType"
/// in PlayerPrefs); -1 means no account chosen yet.
/// </summary>
public enum EACCOUNT_TYPE
{
    NONE = -1,
    GUEST = 0,              // device id, no SDK
    FACEBOOK = 1,
    GOOGLE = 2,
    GOOGLE_PLAY_GAMES = 3,
    GAMECENTER = 4,
}

/// <summary>
/// The company logos of the login intro (index into CLoginWindow.m_Logo2).
/// </summary>
public enum EGAME_LOGO
{
    NEW = 0,                // game logo
    CN,                     // company logo
    SCS,                    // partner logo (European builds)
}

/// <summary>
/// Which server the client is hopping to while it reconnects (CChannelManager.ConnectServer).
/// </summary>
public enum EFromToServer
{
    NONE = 0,
    MAP,                    // session server -> instance dungeon server
    SESSION,                // instance dungeon server -> session server
    AN_SESSION,             // session server -> another session server (channel change)
}

/// <summary>
/// VIP tiers (CVipManager), the monthly pass products (SCashProduct.Type) and the attendance
/// ticket grades (SAttendReward.TicketGrade), which count the same tiers.
/// </summary>
public enum EVIP_TYPE : byte
{
    IS_NONE = 0,
    IS_BRONZE = 1,
    IS_SILVER = 2,
    IS_GOLD = 3,
    IS_PLATINUM = 4,

    // SCashProduct.Type of the two monthly passes.
    EVIP_TYPE_VIP = 1,
    EVIP_TYPE_PVIP = 2,

    // Attendance ticket grades.
    FREE = 0,
    NORMAL = 1,
    SILVER = 2,
    GOLD = 3,
    EMERALD = 4,
}

/// <summary>
/// Result codes of the game server's payment replies (Header.Rtn); the store answers travel
/// through it with the Google IabHelper numbers.
/// </summary>
public enum EERROR_CODE : short
{
    BILLING_RESPONSE_RESULT_OK = 0,
    IABHELPER_BAD_RESPONSE = -1002,
    IABHELPER_USER_CANCELLED = -1005,

    PAYMENT_APPLE_FAIL_REQUEST = -6101,
    PAYMENT_APPLE_FAIL_RECEIPTVERIFICATE = -6102,
    PAYMENT_APPLE_FAIL_VERIFY = -6103,
}

/// <summary>
/// The Response field of the Google billing plug-in's purchase JSON (SPurchase.Response).
/// </summary>
public enum EIABHELPER_ERROR
{
    BILLING_RESPONSE_RESULT_OK = 0,
    IABHELPER_ITEM_ALREADY_OWNED = 7,
    IABHELPER_BAD_RESPONSE = -1002,
    IABHELPER_USER_CANCELLED = -1005,
    IABHELPER_UNKNOWN_PURCHASE_RESPONSE = -1006,
}

/// <summary>
/// Memory class of the device (SGameOption.DevieMemoryLevel); decides how many patch files
/// download at once.
/// </summary>
public enum EDEVICE_MEMORY_LEVEL
{
    LOW_SIZE = 0,
    NORMAL_SIZE,
    HIGH_SIZE,
}

/// <summary>
/// A game server address of the patch list, or of the dev list in CGameManager.m_Addr.
/// </summary>
public struct SConnectServerInfo
{
    public string Ip;
    public int Port;
}

/// <summary>
/// One bundle of the patch list.
/// </summary>
public struct SPatchData
{
    public uint version;
    public uint crc;
    public long FileLength;
}

/// <summary>
/// A bundle CPatch still has to download into the cache.
/// </summary>
public struct SDownloadPatchData
{
    public string DownloadURLPath;
    public SPatchData patchData;
}

/// <summary>
/// The patch list the patch server hands out. Plain text, one "key=value" per line ('#' starts a
/// comment):
///   AppVersion=1.00                       lowest app version the server accepts
///   Inspection=0|1                        1 while the servers are under maintenance
///   InspectionMsg=text                    shown then ("\n" for a line break)
///   AppURL=google,onestore,appstore       store pages of the app, by EPAYMENT_STORE order
///   Server=ip:port[,ip:port...]           game servers (CGameManager.SetIPAndPort)
///   URL=http://host/notice                web notice page (CGameManager.URL)
///   DownView=http://host/down             page shown while downloading (CGameManager.DownView)
///   File=name.unity3d,version,crc,length  one bundle (repeated)
/// </summary>
public struct SPatchFileData
{
    public float m_ServerAppVersion;
    public bool m_Inspection;
    public string m_InspectionMsg;
    public string[] m_AppURL;
    public List<SConnectServerInfo> m_ConServerInfo;
    public string m_URL;
    public string m_DownView;
    public Dictionary<string, SPatchData> m_DicPatchFile;

    public void Parse(string Text)
    {
        m_ServerAppVersion = 0.0f;
        m_Inspection = false;
        m_InspectionMsg = string.Empty;
        m_AppURL = new string[0];
        m_ConServerInfo = null;
        m_URL = null;
        m_DownView = null;
        m_DicPatchFile = new Dictionary<string, SPatchData>();

        using (StringReader Reader = new StringReader(Text))
        {
            string Line;
            while ((Line = Reader.ReadLine()) != null)
            {
                Line = Line.Trim();
                if (Line.Length == 0 || Line[0] == '#')
                    continue;

                int Sep = Line.IndexOf('=');
                if (Sep <= 0)
                    throw new FormatException("Patch list line without '=': " + Line);

                string Key = Line.Substring(0, Sep).Trim();
                string Value = Line.Substring(Sep + 1).Trim();
                switch (Key)
                {
                    case "AppVersion": m_ServerAppVersion = float.Parse(Value, CultureInfo.InvariantCulture); break;
                    case "Inspection": m_Inspection = Value == "1" || string.Equals(Value, "true", StringComparison.OrdinalIgnoreCase); break;
                    case "InspectionMsg": m_InspectionMsg = Value; break;
                    case "AppURL": m_AppURL = Value.Split(','); break;
                    case "URL": m_URL = Value; break;
                    case "DownView": m_DownView = Value; break;
                    case "Server":
                        m_ConServerInfo = new List<SConnectServerInfo>();
                        foreach (string Addr in Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] Part = Addr.Trim().Split(':');
                            SConnectServerInfo Info;
                            Info.Ip = Part[0];
                            Info.Port = int.Parse(Part[1], CultureInfo.InvariantCulture);
                            m_ConServerInfo.Add(Info);
                        }
                        break;
                    case "File":
                        {
                            string[] Part = Value.Split(',');
                            SPatchData Data;
                            Data.version = uint.Parse(Part[1].Trim(), CultureInfo.InvariantCulture);
                            Data.crc = uint.Parse(Part[2].Trim(), CultureInfo.InvariantCulture);
                            Data.FileLength = Part.Length > 3 ? long.Parse(Part[3].Trim(), CultureInfo.InvariantCulture) : 0;
                            m_DicPatchFile[Part[0].Trim()] = Data;
                        }
                        break;
                    default:
                        Debug.LogWarning("Patch list: unknown key " + Key);
                        break;
                }
            }
        }
    }
}

/// <summary>
/// Runs a coroutine and reports how it ended: the callback gets the exception that escaped it, or
/// null when it finished.
/// </summary>
public static class CoroutineUtils
{
    public static Coroutine StartThrowingCoroutine(MonoBehaviour Owner, System.Collections.IEnumerator Enumerator, Action<Exception> Done)
    {
        return Owner.StartCoroutine(Run(Enumerator, Done));
    }

    static System.Collections.IEnumerator Run(System.Collections.IEnumerator Enumerator, Action<Exception> Done)
    {
        while (true)
        {
            object Current;
            try
            {
                if (!Enumerator.MoveNext())
                    break;
                Current = Enumerator.Current;
            }
            catch (Exception e)
            {
                if (Done != null) Done(e);
                yield break;
            }
            yield return Current;
        }
        if (Done != null) Done(null);
    }
}

/// <summary>
/// Build number of this client, shown in the login window's version label.
/// </summary>
public static class BuildNumber
{
    public const uint Version = 1;
}
