/*
 * Receives network packets into a locked queue and dispatches them on the caller's thread,
 * choosing the handler by the command in each packet's header. AddPacket may run while Update
 * drains the queue, so m_PacketQueue is only touched under its own lock; Update moves a whole
 * batch into m_BackPacketQueue and runs the handlers outside the lock. Init must run once before
 * Update, because it fills m_FuncPointerMap through AddFunc. A handler that returns false stops
 * dispatch for the rest of the batch and closes the connection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;
using ICSharpCode.SharpZipLib.Zip;

public partial class CRecvParser
{

	#region Member Variables
	static private MsgBoxEvent ms_ShowStepUnlock = null;
	static private MsgBoxEvent ms_ReqAddFriend = null;
	static private System.Action<string> ms_InitResult = null;
	static private MsgBoxEvent ms_IndunExit = null;
	static private MsgBoxEvent ms_MatchingExit = null;
	static private MsgBoxEvent ms_ReqJoinParty = null;
	static private MsgBoxEvent ms_ReqIndunRanking = null;
	static private MsgBoxEvent ms_AnsReqJoinParty = null;
	static private MsgBoxEvent ms_AnsReqIndunRanking = null;
	#endregion

	/// <summary>
	/// Compares commands by value and uses the command's integer value as its hash code.
	/// </summary>
	public class PacketCmdComparer : IEqualityComparer<PacketDef.EPAKCETCMD>
	{
		bool IEqualityComparer<PacketDef.EPAKCETCMD>.Equals(PacketDef.EPAKCETCMD x, PacketDef.EPAKCETCMD y)
		{
			return x == y;
		}

		int IEqualityComparer<PacketDef.EPAKCETCMD>.GetHashCode(PacketDef.EPAKCETCMD obj)
		{
			return (int)obj;
		}
	}

	public delegate bool FuncPointer(CBuffer Packet);
	/// <summary>
	/// Filled by AddFunc with Dictionary.Add, which throws on a repeated command, so each command
	/// maps to exactly one handler and Init can run only once per instance.
	/// </summary>
	public Dictionary<PacketDef.EPAKCETCMD, FuncPointer> m_FuncPointerMap = new Dictionary<PacketDef.EPAKCETCMD, FuncPointer>(new PacketCmdComparer());
	public Queue<CBuffer> m_PacketQueue = new Queue<CBuffer>(); // 패킷 큐
	/// <summary>
	/// Holds the batch taken from m_PacketQueue; Update and ClearPacket fill and drain it outside
	/// the lock.
	/// </summary>
	public Queue<CBuffer> m_BackPacketQueue = new Queue<CBuffer>();

	#region Initialize
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void DisplayPacket(string MethodName, string Value)
	{
	}
	#endregion

	#region Func Wrapper
	protected CRecvParser_Character m_RecvParser_Character = new CRecvParser_Character();
	protected CRecvParser_Monster m_RecvParser_Monster = new CRecvParser_Monster();
	protected CRecvParser_Npc m_RecvParser_Npc = new CRecvParser_Npc();
	protected CRecvParser_Item m_RecvParser_Item = new CRecvParser_Item();
	protected CRecvParser_Skill m_RecvParser_Skill = new CRecvParser_Skill();
	protected CRecvParser_Cheat m_RecvParser_Cheat = new CRecvParser_Cheat();
	protected CRecvParser_Quest m_RecvParser_Quest = new CRecvParser_Quest();
	protected CRecvParser_Achieve m_RecvParser_Achieve = new CRecvParser_Achieve();
	protected CRecvParser_Mail m_RecvParser_Mail = new CRecvParser_Mail();
	protected CRecvParser_Chat m_RecvParser_Chat = new CRecvParser_Chat();
	protected CRecvParser_InDun m_RecvParser_InDun = new CRecvParser_InDun();
	protected CRecvParser_Guild m_RecvParser_Guild = new CRecvParser_Guild();
	protected CRecvParser_Attendance m_RecvParser_Attend = new CRecvParser_Attendance();
	protected CRecvParser_Party m_RecvParser_Party = new CRecvParser_Party();
	protected CRecvParser_Cash m_RecvParser_Cash = new CRecvParser_Cash();
	#endregion

	#region Message Queue
	/// <summary>
	/// Drops every queued packet without parsing it: the batch is moved out under the lock, then
	/// each buffer goes back to the pool.
	/// </summary>
	public void ClearPacket()
	{
		CBuffer buffer = null;

		lock(m_PacketQueue)
		{
			while(m_PacketQueue.Count != 0) 
			{
				buffer = m_PacketQueue.Dequeue();
				m_BackPacketQueue.Enqueue(buffer);
			}
		}

		while(m_BackPacketQueue.Count != 0)
		{
			buffer = m_BackPacketQueue.Dequeue();
			CBufferPool.g_Instance.Free(buffer);
		}
	}

	public void AddPacket(CBuffer Packet)
	{
		lock (m_PacketQueue)
		{
			m_PacketQueue.Enqueue(Packet);
		}
	}

	/// <summary>
	/// Handles every packet queued so far, in arrival order.
	/// </summary>
	public void Update()
	{
		CBuffer Buffer = null;
		lock (m_PacketQueue)
		{
			while (m_PacketQueue.Count != 0)
			{
				Buffer = m_PacketQueue.Dequeue();
				m_BackPacketQueue.Enqueue(Buffer);
			}
		}

		// Once a handler returns false, each later packet in the batch goes back to the pool
		// unparsed, and after the loop the network locks are cleared and the connection is closed.
		bool bNetState = true;
		while (m_BackPacketQueue.Count != 0)
		{
			Buffer = m_BackPacketQueue.Dequeue();

			if (bNetState)
			{
				bNetState = NetworkParser(Buffer);
			}
			else
			{
				CBufferPool.g_Instance.Free(Buffer);
			}
		}

		if (!bNetState)
		{
			 Global.NetworkMgr.ClearNetLock(false);
			 Global.NetworkMgr.Close();
		}
	}

	/// <summary>
	/// Reads only the header to pick the handler. The handler gets the full buffer, which goes back
	/// to the pool as soon as the handler returns, so a handler must not keep it. A command with no
	/// handler yields true.
	/// </summary>
	public bool NetworkParser(CBuffer Packet)
	{
		int nSize = Marshal.SizeOf(typeof(PacketDef.PACKET_HEADER));
		// The reader is bounded to the header size, which is all this single header read needs.
		CPacketReader Reader = new CPacketReader(Packet.Buff, nSize);

		PacketDef.PACKET_HEADER PktHeader = Reader.Read<PacketDef.PACKET_HEADER>();

		bool retState = true;
		FuncPointer PointerFunc = null;
		if (m_FuncPointerMap.TryGetValue((PacketDef.EPAKCETCMD)PktHeader.Cmd, out PointerFunc) == true)
		{
			retState = PointerFunc(Packet);
			CBufferPool.g_Instance.Free(Packet);
		}

		return retState;
	}
	#endregion

	public void Init()
	{
        AddFunc();
	}
}
