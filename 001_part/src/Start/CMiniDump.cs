/*
 * Subscribes to Unity's log callback while the component is enabled, keeps only exception logs,
 * and posts each new message once as a URL-encoded form from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Crash reporter on the game manager's object: every distinct exception the game logs is posted
/// once, with its stack, to the customer-service dump page of the locale (GlobalLocal.DumpUrl).
/// </summary>
public class CMiniDump : MonoBehaviour
{
    readonly HashSet<string> m_Sent = new HashSet<string>();

    void OnEnable()
    {
        Application.logMessageReceived += OnLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= OnLog;
    }

    void OnLog(string Condition, string StackTrace, LogType Type)
    {
        if (Type != LogType.Exception)
            return;
        // Duplicates are judged by message text alone, so the same message from another stack is
        // not sent again; the set is never cleared.
        if (!m_Sent.Add(Condition))
            return;

        StartCoroutine(Co_Send(Condition, StackTrace));
    }

    IEnumerator Co_Send(string Condition, string StackTrace)
    {
        // Escaping keeps an "&" or "=" inside the message or stack from splitting the form;
        // AppVersion prints with two decimals, so 1.5 becomes "1.50".
        string Body = string.Format("version={0}&character={1}&message={2}&stack={3}",
            WWW.EscapeURL(GlobalValue.AppVersion.ToString("0.00")),
            WWW.EscapeURL(GlobalValue.CharacterIdx.ToString()),
            WWW.EscapeURL(Condition),
            WWW.EscapeURL(StackTrace ?? string.Empty));

        using (UnityWebRequest www = new UnityWebRequest(GlobalLocal.DumpUrl, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), System.Text.Encoding.UTF8.GetBytes(Body)))
        {
            www.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            yield return www.SendWebRequest();
            // A failed post is not retried, and its message stays in m_Sent; the warning is not an
            // exception, so it does not feed back into OnLog.
            if (!string.IsNullOrEmpty(www.error))
                Debug.LogWarning("MiniDump not sent: " + www.error);
        }
    }
}
