/*
 * Runs one asynchronous TCP connection: outgoing messages are compressed, framed and checksummed,
 * and incoming frames are checked and ordered before subclasses handle them through OnRecv,
 * OnSend, OnConnect and OnClose. Connect resolves the host and starts BeginConnect.
 * ConnectComplete reports the result and starts the read loop, where RecvComplete cuts whole
 * frames from m_Recv and posts the next read. Send queues frames in m_Send and swaps it with
 * m_SendPost whenever no send is in flight. Callbacks carry their socket as state and are dropped
 * once m_Sock has been replaced.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
//==================================================================================
namespace NetWork
{
  //==================================================================================
  namespace Tcp
  {
    //==================================================================================
    public class CSocket
    {
      protected const bool    ENABLE_IPV6         = true; // IPv6 ON
      //------------------------------------------------------------------------------
      protected ushort        m_Port              = 0;
      protected string        m_Ip                = "127.0.0.1";
      protected AddressFamily m_Family            = AddressFamily.InterNetwork;
      protected Socket        m_Sock              = null;
      protected object        m_SockLock          = new object();
      protected object        m_SendLock          = new object();
      /// <summary>
      /// Double buffer for sending: Send appends frames to m_Send while m_SendPost holds the bytes
      /// given to BeginSend. The two swap roles when m_SendPost empties, always under m_SendLock.
      /// </summary>
      protected CBuffer       m_Send              = new CBuffer(CTcp.SOCKET_BUFF_SIZE);
      protected CBuffer       m_SendPost          = new CBuffer(CTcp.SOCKET_BUFF_SIZE);
      /// <summary>
      /// Bytes collect from Offset 0 and whole frames are cut from the front, so a frame split
      /// across reads completes after a later read.
      /// </summary>
      protected CBuffer       m_Recv              = new CBuffer(CTcp.SOCKET_BUFF_SIZE * 2);
      //------------------------------------------------------------------------------
      protected int           m_SendSeq           = 0;
      protected int           m_RecvSeq           = 0;
      protected string        m_LastError         = string.Empty;
      //==================================================================================
      //----------------------------------------------------------------------------------
      public ushort Port
      {
        get
        {
          return m_Port;
        }
      }
      //----------------------------------------------------------------------------------
      public string Ip
      {
        get
        {
          return m_Ip;
        }
      }
      //----------------------------------------------------------------------------------
      public string LastError
      {
        get
        {
          return m_LastError;
        }
      }
      //----------------------------------------------------------------------------------
      public bool IsConnected
      {
        get
        {
          bool IsConnected = false;
          lock (m_SockLock) {
            IsConnected = ((null != m_Sock) && (0 < (int)m_Sock.Handle) && (m_Sock.Connected));
          }
          return IsConnected;
        }
      }
      //==================================================================================
      //----------------------------------------------------------------------------------
			protected virtual bool OnRecv(byte[] Data, int DataSize)
      {
        return true;
      }
      //----------------------------------------------------------------------------------
			protected virtual bool OnSend(int DataSize)
      {
        return true;
      }
      //----------------------------------------------------------------------------------
			protected virtual void OnConnect(bool bConnected)
      {
      }
      //----------------------------------------------------------------------------------
			protected virtual void OnClose()
      {
      }
      //==================================================================================
      //----------------------------------------------------------------------------------
			public virtual void Close()
      {
				// With a live socket, it lingers 0 and shuts down sending, closing in finally even
				// if shutdown throws; buffers and sequences are then reset and OnClose runs. With
				// no live socket, only the buffers are cleared and OnClose is not called.
				lock (m_SockLock) {
          if ((null != m_Sock) && (0 < (int)m_Sock.Handle)) {
            try {
              m_Sock.LingerState = new LingerOption(true, 0);
              m_Sock.Shutdown(SocketShutdown.Send);
            } catch(SocketException E) { m_LastError = E.Message;
            } finally {
              m_Sock.Close();
            }
          } else {
						lock (m_SendLock) {
							m_Send.Clear();
							m_SendPost.Clear();
						}
            m_Recv.Clear();
            return;
          }
				}
				lock (m_SendLock) {
					m_Send.Clear();
					m_SendPost.Clear();
				}
        m_Recv.Clear();
        m_SendSeq = m_RecvSeq = 0;
        OnClose();
      }
      //----------------------------------------------------------------------------------
			public virtual bool Connect(ushort Port, string Ip)
      {
        try {
          lock (m_SockLock) {
            m_Port = Port;
            m_Ip   = Ip;
            IPHostEntry  Info     = Dns.GetHostEntry(Ip); // DNS 조회
            IPEndPoint   EndPoint = null;
            for (int i = 0; i < Info.AddressList.Length; i++) {
              if (AddressFamily.InterNetwork == Info.AddressList[i].AddressFamily) {
                EndPoint = new IPEndPoint(IPAddress.Parse(Info.AddressList[i].ToString()), (int)m_Port);
                m_Family = EndPoint.AddressFamily;
                break;
              }
            }
            if (null == EndPoint) {
              for (int i = 0; i < Info.AddressList.Length; i++) {
                if (AddressFamily.InterNetworkV6 == Info.AddressList[i].AddressFamily) {
                  EndPoint = new IPEndPoint(IPAddress.Parse(Info.AddressList[i].ToString()), (int)m_Port);
                  m_Family = EndPoint.AddressFamily;
                  break;
                }
              }
            }
            if ((null == m_Sock) || (0 >= (int)m_Sock.Handle)) {
              if (null != m_Sock) {
                m_Sock = null;
              }
              m_Sock = new Socket(m_Family, SocketType.Stream, ProtocolType.Tcp);
            }
            // The socket itself is passed as state so callbacks from an earlier, replaced socket
            // can be recognised and ignored (a new socket may reuse the old handle value).
            m_Sock.BeginConnect(EndPoint, new AsyncCallback(ConnectComplete), m_Sock);
          }
        } catch(SocketException E) {
          m_LastError = E.Message;
          Close();
          return false;
        }
        return true;
      }
      //----------------------------------------------------------------------------------
      void ConnectComplete(IAsyncResult ar)
      {
        bool bConnected = false;
        try {
          // Another socket means this completion belongs to a socket that was closed and
          // replaced; it is dropped without closing the new one.
          if (!ReferenceEquals(m_Sock, ar.AsyncState)) {
            return;
          }
          m_Sock.EndConnect(ar);
          bConnected = m_Sock.Connected;
        } catch(SocketException E) { m_LastError = E.Message; }
        // OnConnect gets the result whether or not the connect succeeded; success starts the read
        // loop, and failure closes this socket.
        OnConnect(bConnected);
        if (bConnected) {
          RecvPost();
        } else {
          CloseIf(ar.AsyncState);
        }
      }
      //----------------------------------------------------------------------------------
      protected void RecvPost()
      {
        try {
          // Makes room in m_Recv for a full SOCKET_BUFF_SIZE read, which lands at Offset, after
          // any partial frame kept from earlier.
          m_Recv.Expand(CTcp.SOCKET_BUFF_SIZE);
          m_Sock.BeginReceive(m_Recv.Buff, m_Recv.Offset, CTcp.SOCKET_BUFF_SIZE, SocketFlags.None, new AsyncCallback(RecvComplete), m_Sock);
        } catch(SocketException E) {
          m_LastError = E.Message;
        }
      }
      //----------------------------------------------------------------------------------
      void RecvComplete(IAsyncResult ar)
      {
        int DataSize = 0;
        try {
          if (!ReferenceEquals(m_Sock, ar.AsyncState)) {
            return;
          }
          DataSize = ((Socket)ar.AsyncState).EndReceive(ar);
        } catch(SocketException E) {
          m_LastError = E.Message;
        }
        // Zero bytes, which EndReceive returns when the peer closes and which also follows a
        // caught exception, close the connection below.
        if (0 < DataSize) {
          bool bProc = true;
          m_Recv.Offset += DataSize;
          int HeaderSize = Marshal.SizeOf(typeof(TCP_HEADER));
          // Cuts as many whole frames as are buffered. Example: 80 bytes holding frames of 50 and
          // 30. The first pass handles 50 and shifts 30 to the front; the second handles 30 and
          // leaves Offset 0; the size check then ends the loop.
          while (true) {
            int BufSize = m_Recv.Offset;
            if (BufSize < HeaderSize) {
              break;
            }
            TCP_HEADER Header = CPacket.BytesToStruct<TCP_HEADER>(m_Recv.Buff);
            // Any of these stops parsing and closes the connection: a wrong header version, a
            // frame no larger than the header or larger than the whole buffer, a CRC mismatch, an
            // out-of-order sequence number, or OnRecv returning false.
            if (Header.Ver != CPacket.TCP_PACKET_HEADER_VER) {
                bProc = false;
            } else {
              // An incomplete frame that fits the buffer stays in it and parsing resumes after
              // the next receive.
              if (BufSize < Header.Size && Header.Size <= m_Recv.BuffSize) {
                break;
              }
              if ((Header.Size > HeaderSize) && (Header.Size <= m_Recv.BuffSize)) {
                // Dropping the header shifts the rest to the front, so the payload starts at 0 for
                // the CRC and OnRecv; the payload is later shifted out the same way.
                m_Recv.Offset -= HeaderSize;
                Buffer.BlockCopy(m_Recv.Buff, HeaderSize, m_Recv.Buff, 0, m_Recv.Offset);
                int PacketSize = (int)(Header.Size - HeaderSize);
                if (Header.Crc == Encryption.CCRC.CRC16(m_Recv.Buff, PacketSize)) {
			            // m_RecvSeq advances before the compare, so frames must arrive numbered 1,
			            // 2, 3 and so on with no gap.
			            if (Header.Seq == (uint)(++m_RecvSeq)) {
                    bProc = OnRecv(m_Recv.Buff, PacketSize);
                  } else {
                    bProc = false;
                  }
                } else {
                  bProc = false;
                }
                m_Recv.Offset -= PacketSize;
                if (0 < m_Recv.Offset) {
                  Buffer.BlockCopy(m_Recv.Buff, PacketSize, m_Recv.Buff, 0, m_Recv.Offset);
                } else if (0 > m_Recv.Offset) {
                  bProc = false;
                }
              } else {
                bProc = false;
              }
            }
            if (!bProc) {
              break;
            }
          }
          if (bProc) {
            RecvPost();
          } else {
            CloseIf(ar.AsyncState);
          }
        } else {
          CloseIf(ar.AsyncState);
        }
      }
      //----------------------------------------------------------------------------------
      /// <summary>
      /// Closes only while Sock is still the connection's socket: the check and the close hold the
      /// socket lock, so a late callback of a socket that Connect has just replaced (a server move)
      /// cannot close the new connection.
      /// </summary>
      void CloseIf(object Sock)
      {
        lock (m_SockLock) {
          if (ReferenceEquals(m_Sock, Sock)) {
            Close();
          }
        }
      }
      //----------------------------------------------------------------------------------
      protected void SendPost()
      {
        try {
          // Sends all of m_SendPost from 0; SendComplete trims what was written and posts the
          // remainder.
          m_Sock.BeginSend(m_SendPost.Buff, 0, m_SendPost.Offset, SocketFlags.None, new AsyncCallback(SendComplete), m_Sock);
        } catch(SocketException E) {
          m_LastError = E.Message;
        }
      }
      //----------------------------------------------------------------------------------
			public virtual bool Send(byte[] Data, int DataSize)
      {
        if (!m_Sock.Connected) {
          return false;
        }
        bool bSend = false;
        lock (m_SendLock) {
          int HeaderSize = Marshal.SizeOf(typeof(TCP_HEADER));
          // PackSize goes in as the room allowed for compressed output, the payload plus 4 bytes,
          // and comes back as the compressed length. The output goes after space left for the
          // header, and the CRC covers only the compressed bytes.
          int PackSize = DataSize+4;
          m_Send.Expand(PackSize + HeaderSize);
          if (Compression.CLHA.Compress(Data, DataSize, m_Send.Buff, m_Send.Offset+HeaderSize, ref PackSize)) {
            TCP_HEADER Header;
            int        Size = HeaderSize + PackSize;
            Header = new TCP_HEADER();
            Header.VerAndSize = 0;
            Header.Crc        = Encryption.CCRC.CRC16(m_Send.Buff, m_Send.Offset + HeaderSize, PackSize);
            Header.Protocol   = 0;
            Header.Seq        = (uint)(++m_SendSeq);
            Header.Ver        = CPacket.TCP_PACKET_HEADER_VER;
            Header.Size       = (uint)Size;
            Buffer.BlockCopy(CPacket.PacketToBytes(Header), 0, m_Send.Buff, m_Send.Offset, HeaderSize);
            m_Send.Offset += Size;
            bSend = true;
            // The filled buffer becomes m_SendPost and is posted only when nothing is in flight;
            // otherwise the frame waits in m_Send until SendComplete swaps it in.
            if (0 == m_SendPost.Offset) {
              CBuffer Temp = m_SendPost;
              m_SendPost = m_Send;
              m_Send = Temp;
              SendPost();
            }
          }
        }
        // A failed compression closes the connection and returns false.
        if (!bSend) {
          Close();
        }
        return bSend;
      }
      //----------------------------------------------------------------------------------
      void SendComplete(IAsyncResult ar)
      {
        int     DataSize = 0;
        try {
          if (!ReferenceEquals(m_Sock, ar.AsyncState)) {
            return;
          }
          DataSize = ((Socket)ar.AsyncState).EndSend(ar);
        } catch(SocketException E) {
          m_LastError = E.Message;
        }
        // OnSend sees every completion, including 0 bytes; returning false stops further posting
        // and closes.
        bool bNext = OnSend(DataSize);
        if (0 < DataSize) {
          lock (m_SendLock) {
            // A partial write keeps the unsent tail at the front and posts it again: with 300
            // bytes posted and 200 written, the last 100 are resent. Once m_SendPost is empty,
            // frames queued in m_Send are swapped in and posted.
            m_SendPost.Offset -= DataSize;
            if (0 < m_SendPost.Offset) {
              Buffer.BlockCopy(m_SendPost.Buff, DataSize, m_SendPost.Buff, 0, m_SendPost.Offset);
              if (bNext) {
                SendPost();
              }
            } else if (0 < m_Send.Offset) {
              CBuffer Temp = m_Send;
              m_Send = m_SendPost;
              m_SendPost = Temp;
              if (bNext) {
                SendPost();
              }
            }
          }
        } else {
          bNext = false;
        }
        if (!bNext) {
          CloseIf(ar.AsyncState);
        }
      }
    }
    //==================================================================================
  }
  //==================================================================================
}
//==================================================================================
