using System;
using System.Runtime.InteropServices;
using System.Threading;
using PacketDef;

namespace NetWork
{
  namespace Tcp
  {
    //==================================================================================
    /// <summary>
    /// The game's connection over CSocket. Every received body is unpacked (CLHA) into a CBuffer of
    /// CBufferPool whose size is exactly the packet's, and handed to OnPacket. The end of a connect
    /// attempt and the loss of an open connection reach OnPacket the same way, as buffers holding
    /// only a USERPACKET_HEADER: ECA_ONCONNECT with Rtn 1 (connected) or 0 (failed), ECA_ONCLOSE.
    /// A connect that does not finish in CONNECT_TIME_OUT ms fails, and an open connection that
    /// receives nothing for RECV_TIME_OUT ms is closed; UpdateTimeOut counts both.
    /// </summary>
    public abstract partial class CTcp : CSocket
    {
      public const uint CONNECT_TIME_OUT = 10000;
      public const uint RECV_TIME_OUT = 60000;
      /// <summary>The largest body a frame may unpack to.</summary>
      public const int PACKET_BUFF_SIZE = SOCKET_BUFF_SIZE * 4;
      //------------------------------------------------------------------------------
      // Touched only on the receive callback, which runs for one frame at a time.
      byte[] m_Unpack = new byte[PACKET_BUFF_SIZE];
      // 1 from Connect until the attempt ends; whoever ends it first (callback, failure or
      // time-out) posts the single ECA_ONCONNECT.
      int m_Connecting = 0;
      // 1 while a connection is open; Close posts ECA_ONCLOSE only then, so a failed attempt or a
      // Disconnect posts nothing.
      int m_Open = 0;
      // Set by each received frame; UpdateTimeOut turns it into a reset of the idle time.
      int m_Recv = 0;
      uint m_ConnectElapsed = 0;
      uint m_IdleElapsed = 0;
      //==================================================================================
      /// <summary>A received packet or a pseudo-command; the receiver owns the buffer (and frees it to CBufferPool).</summary>
      protected abstract void OnPacket(CBuffer Packet);
      //----------------------------------------------------------------------------------
      //----------------------------------------------------------------------------------
      /// <summary>
      /// Starts a connect attempt; its end arrives as ECA_ONCONNECT. A closed socket keeps its
      /// handle value and cannot connect again, so an earlier connection's socket is replaced by a
      /// fresh one first; late callbacks of the old socket see that it is no longer m_Sock and
      /// return.
      /// </summary>
      public override bool Connect(ushort Port, string Ip)
      {
        CloseSilently();
        lock (m_SockLock) {
          if (null != m_Sock) {
            System.Net.Sockets.Socket Old = m_Sock;
            m_Sock = new System.Net.Sockets.Socket(m_Family, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            Old.Dispose();
          }
        }
        m_ConnectElapsed = 0;
        m_IdleElapsed = 0;
        Volatile.Write(ref m_Connecting, 1);
        bool bStarted = false;
        try {
          bStarted = base.Connect(Port, Ip);
        } catch (Exception E) {
          // Bad arguments and the like end the attempt like a refused connection.
          m_LastError = E.Message;
        }
        if (!bStarted && 1 == Interlocked.Exchange(ref m_Connecting, 0)) {
          PostHeader(EPAKCETCMD.ECA_ONCONNECT, 0);
        }
        return bStarted;
      }
      //----------------------------------------------------------------------------------
      /// <summary>
      /// Closes without ECA_ONCLOSE: the caller chose to leave, so nobody is told the connection was
      /// lost. An open connection is shut down and its receive, completing with nothing, closes it
      /// (CloseIf), as when the server ends it: a close here would dispose the socket under a receive
      /// that is still completing, whose RecvPost then throws.
      /// </summary>
      public virtual void Disconnect()
      {
        Volatile.Write(ref m_Connecting, 0);
        lock (m_SockLock) {
          if (1 == Interlocked.Exchange(ref m_Open, 0) && IsConnected) {
            try {
              m_Sock.Shutdown(System.Net.Sockets.SocketShutdown.Both);
            } catch (System.Net.Sockets.SocketException E) { m_LastError = E.Message; }
            return;
          }
        }
        Close();
      }
      //----------------------------------------------------------------------------------
      /// <summary>Ends a connect attempt or an open connection without posting anything.</summary>
      protected void CloseSilently()
      {
        Volatile.Write(ref m_Connecting, 0);
        Volatile.Write(ref m_Open, 0);
        Close();
      }
      //----------------------------------------------------------------------------------
      /// <summary>
      /// A receive or send that completes after a local Close closes again; CSocket.Close then
      /// touches the released socket and throws. The first Close already cleared the buffers and
      /// raised OnClose, so there is nothing left to do.
      /// </summary>
      public override void Close()
      {
        try {
          base.Close();
        } catch (ObjectDisposedException) {
          m_LastError = "socket already closed";
        }
      }
      //----------------------------------------------------------------------------------
      /// <summary>Sends a packet struct (its bytes as PacketToBytes lays them out).</summary>
      public bool SendPacket(object Packet)
      {
        if (!IsConnected) {
          return false;
        }
        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
      }
      //----------------------------------------------------------------------------------
      /// <summary>
      /// Counts the connect and receive time-outs; call once per frame with the ms since the last
      /// call. A connect that takes too long fails (ECA_ONCONNECT 0); an open connection that hears
      /// nothing too long is closed (ECA_ONCLOSE).
      /// </summary>
      protected void UpdateTimeOut(uint Elapsed)
      {
        if (0 != Volatile.Read(ref m_Connecting)) {
          m_ConnectElapsed += Elapsed;
          if (m_ConnectElapsed >= CONNECT_TIME_OUT && 1 == Interlocked.Exchange(ref m_Connecting, 0)) {
            m_LastError = "connect timed out";
            Close();
            PostHeader(EPAKCETCMD.ECA_ONCONNECT, 0);
          }
          return;
        }
        if (0 == Volatile.Read(ref m_Open)) {
          return;
        }
        if (1 == Interlocked.Exchange(ref m_Recv, 0)) {
          m_IdleElapsed = 0;
          return;
        }
        m_IdleElapsed += Elapsed;
        if (m_IdleElapsed >= RECV_TIME_OUT) {
          m_LastError = "receive timed out";
          m_IdleElapsed = 0;
          Close();
        }
      }
      //----------------------------------------------------------------------------------
      /// <summary>Forgets the idle time, e.g. after the application was paused and no frame could be counted.</summary>
      protected void ResetIdleTime()
      {
        m_IdleElapsed = 0;
      }
      //==================================================================================
      protected override void OnConnect(bool bConnected)
      {
        if (1 != Interlocked.Exchange(ref m_Connecting, 0)) {
          // The attempt already ended (timed out or given up); a late success is dropped with it.
          if (bConnected) {
            ThreadPool.QueueUserWorkItem(delegate { Close(); });
          }
          return;
        }
        if (bConnected) {
          m_IdleElapsed = 0;
          Volatile.Write(ref m_Recv, 0);
          Volatile.Write(ref m_Open, 1);
        }
        PostHeader(EPAKCETCMD.ECA_ONCONNECT, (short)(bConnected ? 1 : 0));
      }
      //----------------------------------------------------------------------------------
      protected override void OnClose()
      {
        if (1 == Interlocked.Exchange(ref m_Open, 0)) {
          PostHeader(EPAKCETCMD.ECA_ONCLOSE, 0);
        }
      }
      //----------------------------------------------------------------------------------
      /// <summary>
      /// Data is the packed body of one frame. A body that does not unpack, or is too short to hold
      /// a header, closes the connection.
      /// </summary>
      protected override bool OnRecv(byte[] Data, int DataSize)
      {
        Volatile.Write(ref m_Recv, 1);
        int Size = m_Unpack.Length;
        if (!Compression.CLHA.Decompress(Data, DataSize, m_Unpack, 0, ref Size)) {
          m_LastError = "packet does not unpack";
          return false;
        }
        if (Size < Marshal.SizeOf(typeof(PACKET_HEADER))) {
          m_LastError = "packet shorter than its header";
          return false;
        }
        CBuffer Packet = CBufferPool.g_Instance.Alloc(Size);
        Buffer.BlockCopy(m_Unpack, 0, Packet.Buff, 0, Size);
        Packet.Offset = Size;
        OnPacket(Packet);
        return true;
      }
      //----------------------------------------------------------------------------------
      void PostHeader(EPAKCETCMD Cmd, short Rtn)
      {
        USERPACKET_HEADER Header = new USERPACKET_HEADER(Cmd);
        Header.Rtn = Rtn;
        byte[] Data = CPacket.PacketToBytes(Header);
        CBuffer Packet = CBufferPool.g_Instance.Alloc(Data.Length);
        Buffer.BlockCopy(Data, 0, Packet.Buff, 0, Data.Length);
        Packet.Offset = Data.Length;
        OnPacket(Packet);
      }
      //==================================================================================
    }
    //==================================================================================
  }
}
