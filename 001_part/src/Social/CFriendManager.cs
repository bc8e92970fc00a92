using System;
using System.Collections.Generic;
using System.Text;
using PacketDataDef;
using UnityEngine;

/// <summary>
/// Friends, the block list and the social (Facebook) friends of the current character. The
/// friend list comes from the server; the block list is kept on the device per character
/// (PlayerPrefs key "BL_" + character index), loaded when the character is chosen and written back
/// on quit. Social friend rows are paged in from the server by ReqSocialFriendInfo.
/// </summary>
public class CFriendManager
{
    public struct sBLockInfo
    {
        public ulong CharacterIdx;
        public byte Race;
        public byte Class;
        public string szName;
    }

    const string BlockListKey = "BL_";

    List<FRIEND_INFO> m_FriendList = new List<FRIEND_INFO>();
    List<sBLockInfo> m_BlockList = new List<sBLockInfo>();
    /// <summary>Character whose block list is loaded; 0 when none is.</summary>
    ulong m_BlockListCharacterIdx = 0;
    bool m_BlockListChanged = false;

    /// <summary>Social friend rows by the friend's social user id (szUId).</summary>
    Dictionary<string, USER_SOCIALFRIENDINFO> m_SocialFriends = new Dictionary<string, USER_SOCIALFRIENDINFO>();
    /// <summary>Facebook invite tokens already sent, with the user id the request went to.</summary>
    Dictionary<string, string> m_SocialInvites = new Dictionary<string, string>();
    /// <summary>Answer of the running ReqSocialFriendInfo; null when no request is running.</summary>
    Action<bool> m_SocialFriendCallBack = null;

    public List<FRIEND_INFO> FriendList { get { return m_FriendList; } }
    public List<sBLockInfo> BlockList { get { return m_BlockList; } }

    /// <summary>Most social friends the server counts (ANS_SOCIALFRIENDLIST.MaxFriendNum).</summary>
    public int SocialFriendMax { get; set; }

    /// <summary>Drops the friend and social data of the session. The block list is kept.</summary>
    public void Clear()
    {
        m_FriendList.Clear();
        m_SocialFriends.Clear();
        m_SocialInvites.Clear();
        m_SocialFriendCallBack = null;
        SocialFriendMax = 0;
    }

    #region Friends
    /// <summary>Adds a friend, or replaces the row of the same character.</summary>
    public void InsertFriend(FRIEND_INFO Info)
    {
        int idx = m_FriendList.FindIndex(f => f.Idx == Info.Idx);
        if (idx >= 0)
            m_FriendList[idx] = Info;
        else
            m_FriendList.Add(Info);
    }

    /// <summary>A friend's level, gear score or connection changed.</summary>
    public void SynFriendInfo(PacketDef.SYN_FRIENDINFO Packet)
    {
        InsertFriend(Packet.FriendInfo);
    }

    public void DeleteFriend(ulong FriendIdx)
    {
        m_FriendList.RemoveAll(f => f.Idx == FriendIdx);
    }

    public bool IsFriend(ulong CharacterIdx)
    {
        return m_FriendList.Exists(f => f.Idx == CharacterIdx);
    }
    #endregion

    #region Block list
    public bool IsBlockUser(ulong CharacterIdx)
    {
        return m_BlockList.Exists(b => b.CharacterIdx == CharacterIdx);
    }

    /// <summary>Blocks a character: it joins the block list, which is written back to the device.</summary>
    public void InsertBlock(ulong CharacterIdx, byte Race, byte Class, string Name)
    {
        if (IsBlockUser(CharacterIdx))
            return;
        sBLockInfo info;
        info.CharacterIdx = CharacterIdx;
        info.Race = Race;
        info.Class = Class;
        info.szName = Name ?? string.Empty;
        m_BlockList.Add(info);
        m_BlockListChanged = true;
        EndWriteBlockList();
    }

    public void DeleteBlock(ulong CharacterIdx)
    {
        if (m_BlockList.RemoveAll(b => b.CharacterIdx == CharacterIdx) > 0)
        {
            m_BlockListChanged = true;
            EndWriteBlockList();
        }
    }

    /// <summary>Reads the character's block list from the device.</summary>
    public void LoadBlockList(ulong CharacterIdx)
    {
        m_BlockList.Clear();
        m_BlockListChanged = false;
        m_BlockListCharacterIdx = CharacterIdx;

        string saved = PlayerPrefs.GetString(BlockListKey + CharacterIdx.ToString(), string.Empty);
        if (string.IsNullOrEmpty(saved))
            return;

        // One row per line: index, race, class, name (the name is last, so it may hold tabs).
        foreach (string line in saved.Split('\n'))
        {
            string[] parts = line.Split(new char[] { '\t' }, 4);
            if (parts.Length < 4)
                continue;

            sBLockInfo info;
            if (!ulong.TryParse(parts[0], out info.CharacterIdx) ||
                !byte.TryParse(parts[1], out info.Race) ||
                !byte.TryParse(parts[2], out info.Class))
                continue;
            info.szName = parts[3];
            m_BlockList.Add(info);
        }
    }

    /// <summary>Writes the loaded block list back to the device if it changed.</summary>
    public void EndWriteBlockList()
    {
        if (m_BlockListCharacterIdx == 0 || m_BlockListChanged == false)
            return;

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < m_BlockList.Count; ++i)
        {
            if (i > 0)
                sb.Append('\n');
            sb.Append(m_BlockList[i].CharacterIdx).Append('\t')
              .Append(m_BlockList[i].Race).Append('\t')
              .Append(m_BlockList[i].Class).Append('\t')
              .Append(m_BlockList[i].szName);
        }

        PlayerPrefs.SetString(BlockListKey + m_BlockListCharacterIdx.ToString(), sb.ToString());
        PlayerPrefs.Save();
        m_BlockListChanged = false;
    }

    /// <summary>The character was deleted: its block list goes from memory and from the device.</summary>
    public void DeleteBlockList()
    {
        if (m_BlockListCharacterIdx != 0)
        {
            PlayerPrefs.DeleteKey(BlockListKey + m_BlockListCharacterIdx.ToString());
            PlayerPrefs.Save();
        }
        m_BlockList.Clear();
        m_BlockListCharacterIdx = 0;
        m_BlockListChanged = false;
    }
    #endregion

    #region Social friends
    /// <summary>
    /// Asks the server for the social friend list from its first page; the pages come in through
    /// AddSocialFriendInfo and the last one (or an error) calls CallBack through
    /// EndReqSocialFriendInfo.
    /// </summary>
    public void ReqSocialFriendInfo(Action<bool> CallBack)
    {
        m_SocialFriends.Clear();
        m_SocialFriendCallBack = CallBack;
        Global.NetworkMgr.ReqSocialFriendList(1, 50);
    }

    public void EndReqSocialFriendInfo()
    {
        Action<bool> callBack = m_SocialFriendCallBack;
        m_SocialFriendCallBack = null;
        if (callBack != null)
            callBack(true);
    }

    /// <summary>Adds or replaces the row of a social friend (keyed by the social user id).</summary>
    public void AddSocialFriendInfo(USER_SOCIALFRIENDINFO Info)
    {
        if (string.IsNullOrEmpty(Info.szUId))
            return;
        m_SocialFriends[Info.szUId] = Info;
    }

    public USER_SOCIALFRIENDINFO? GetSocialFriendInfo(string UserId)
    {
        USER_SOCIALFRIENDINFO info;
        if (UserId != null && m_SocialFriends.TryGetValue(UserId, out info))
            return info;
        return null;
    }

    public int GetSocialFriendCount()
    {
        return m_SocialFriends.Count;
    }

    /// <summary>The user id an invite token was sent to, or null when it was not sent.</summary>
    public string GetSocialInvite(string InviteId)
    {
        string sendUserId;
        if (InviteId != null && m_SocialInvites.TryGetValue(InviteId, out sendUserId))
            return sendUserId;
        return null;
    }

    public void AddSocialInvite(string InviteId, string SendUserId)
    {
        if (string.IsNullOrEmpty(InviteId))
            return;
        m_SocialInvites[InviteId] = SendUserId ?? string.Empty;
    }
    #endregion
}
