using System;
using System.Runtime.InteropServices;

namespace NetWork
{
  namespace Tcp
  {
    //==================================================================================
    /// <summary>
    /// The frame header in front of every body on the wire. Ver and Size share VerAndSize: the
    /// version in the top 8 bits, the frame size (header and body) in the low 24. Crc is the CRC16
    /// of the compressed body and Seq counts frames from 1 after each connect.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCP_HEADER
    {
      public uint   VerAndSize;
      public ushort Crc;
      public ushort Protocol;
      public uint   Seq;

      public byte Ver
      {
        get { return (byte)(VerAndSize >> 24); }
        set { VerAndSize = (VerAndSize & 0x00FFFFFF) | ((uint)value << 24); }
      }

      public uint Size
      {
        get { return VerAndSize & 0x00FFFFFF; }
        set { VerAndSize = (VerAndSize & 0xFF000000) | (value & 0x00FFFFFF); }
      }
    }
    //==================================================================================
    public class CPacket
    {
      public const byte TCP_PACKET_HEADER_VER = 1;

      public static T BytesToStruct<T>(byte[] Data) where T : struct
      {
        return BytesToStruct<T>(Data, 0);
      }

      public static T BytesToStruct<T>(byte[] Data, int Offset) where T : struct
      {
        int Size = Marshal.SizeOf(typeof(T));
        IntPtr Ptr = Marshal.AllocHGlobal(Size);
        try {
          Marshal.Copy(Data, Offset, Ptr, Size);
          return (T)Marshal.PtrToStructure(Ptr, typeof(T));
        } finally {
          Marshal.FreeHGlobal(Ptr);
        }
      }

      public static byte[] PacketToBytes(object Packet)
      {
        int Size = Marshal.SizeOf(Packet);
        byte[] Data = new byte[Size];
        IntPtr Ptr = Marshal.AllocHGlobal(Size);
        try {
          Marshal.StructureToPtr(Packet, Ptr, false);
          Marshal.Copy(Ptr, Data, 0, Size);
        } finally {
          Marshal.FreeHGlobal(Ptr);
        }
        return Data;
      }
    }
    //==================================================================================
    /// <summary>
    /// Reads packed structs one after another from a packet body of Size bytes.
    /// </summary>
    public class CPacketReader
    {
      byte[] m_Buff;
      int    m_Size;
      int    m_Offset = 0;

      public CPacketReader(byte[] Buff, int Size)
      {
        m_Buff = Buff;
        m_Size = Math.Min(Size, Buff.Length);
      }

      /// <summary>
      /// A struct that runs past the end of the packet is not read: the reader logs it and gives
      /// the default value, and stays where it was.
      /// </summary>
      public T Read<T>() where T : struct
      {
        int Size = Marshal.SizeOf(typeof(T));
        if (m_Offset + Size > m_Size) {
          UnityEngine.Debug.LogError("CPacketReader: " + typeof(T).Name + " runs past the packet end");
          return default(T);
        }
        T Data = CPacket.BytesToStruct<T>(m_Buff, m_Offset);
        m_Offset += Size;
        return Data;
      }
    }
    //==================================================================================
    /// <summary>
    /// The game's TCP transport over CSocket; SOCKET_BUFF_SIZE is the largest read posted at once.
    /// The rest of the class (unpacking, connection events, time-outs) is in CTcp.cs.
    /// </summary>
    public abstract partial class CTcp : CSocket
    {
      public const int SOCKET_BUFF_SIZE = 64 * 1024;
    }
    //==================================================================================
  }
}
