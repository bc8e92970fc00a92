using System;
using System.Collections.Generic;

namespace NetWork
{
  namespace Tcp
  {
    //==================================================================================
    /// <summary>
    /// A growable byte buffer: Buff holds the bytes, Offset is the end of the data written so far
    /// and BuffSize the room the array has.
    /// </summary>
    public class CBuffer
    {
      public byte[] Buff;
      public int    Offset = 0;

      public CBuffer(int Size)
      {
        Buff = new byte[Size];
      }

      public int BuffSize
      {
        get { return Buff.Length; }
      }

      /// <summary>
      /// Makes sure Need bytes are free past Offset, keeping the data already written.
      /// </summary>
      public void Expand(int Need)
      {
        if (Offset + Need <= Buff.Length) {
          return;
        }
        int Size = Buff.Length;
        while (Size < Offset + Need) {
          Size *= 2;
        }
        Array.Resize(ref Buff, Size);
      }

      public void Clear()
      {
        Offset = 0;
      }
    }
    //==================================================================================
    /// <summary>
    /// Buffers handed from the socket thread to the packet parser come from here and go back
    /// through Free once the packet is handled.
    /// </summary>
    public class CBufferPool
    {
      public static readonly CBufferPool g_Instance = new CBufferPool();

      Dictionary<int, Stack<CBuffer>> m_Free = new Dictionary<int, Stack<CBuffer>>();

      /// <summary>
      /// A buffer whose BuffSize is exactly Size, so a reader given BuffSize sees the packet only.
      /// </summary>
      public CBuffer Alloc(int Size)
      {
        lock (m_Free) {
          Stack<CBuffer> Stack;
          if (m_Free.TryGetValue(Size, out Stack) && 0 < Stack.Count) {
            CBuffer Buffer = Stack.Pop();
            Buffer.Clear();
            return Buffer;
          }
        }
        return new CBuffer(Size);
      }

      public void Free(CBuffer Buffer)
      {
        if (null == Buffer) {
          return;
        }
        lock (m_Free) {
          Stack<CBuffer> Stack;
          if (!m_Free.TryGetValue(Buffer.BuffSize, out Stack)) {
            Stack = new Stack<CBuffer>();
            m_Free.Add(Buffer.BuffSize, Stack);
          }
          Stack.Push(Buffer);
        }
      }
    }
    //==================================================================================
  }
}
