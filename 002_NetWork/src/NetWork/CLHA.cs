using System;
using System.IO;
using System.IO.Compression;

namespace Compression
{
  //==================================================================================
  /// <summary>
  /// Packs a packet body for the wire: one flag byte, then the deflated body (flag 1) or, when
  /// deflating does not make it smaller, the body as it is (flag 0).
  /// </summary>
  public class CLHA
  {
    const byte STORED   = 0;
    const byte DEFLATED = 1;

    /// <summary>
    /// DstSize comes in as the room in Dst past DstOffset and goes out as the packed size; false
    /// when the packed body does not fit.
    /// </summary>
    public static bool Compress(byte[] Src, int SrcSize, byte[] Dst, int DstOffset, ref int DstSize)
    {
      byte[] Packed;
      using (MemoryStream Out = new MemoryStream()) {
        using (DeflateStream Deflate = new DeflateStream(Out, CompressionLevel.Fastest, true)) {
          Deflate.Write(Src, 0, SrcSize);
        }
        Packed = Out.ToArray();
      }
      bool bDeflate = Packed.Length < SrcSize;
      int Size = 1 + (bDeflate ? Packed.Length : SrcSize);
      if (Size > DstSize || DstOffset + Size > Dst.Length) {
        return false;
      }
      Dst[DstOffset] = bDeflate ? DEFLATED : STORED;
      if (bDeflate) {
        Buffer.BlockCopy(Packed, 0, Dst, DstOffset + 1, Packed.Length);
      } else {
        Buffer.BlockCopy(Src, 0, Dst, DstOffset + 1, SrcSize);
      }
      DstSize = Size;
      return true;
    }

    /// <summary>
    /// The reverse of Compress: DstSize comes in as the room in Dst past DstOffset and goes out as
    /// the body size; false on an unknown flag, a broken stream or a body that does not fit.
    /// </summary>
    public static bool Decompress(byte[] Src, int SrcSize, byte[] Dst, int DstOffset, ref int DstSize)
    {
      if (SrcSize < 1) {
        return false;
      }
      int Room = Math.Min(DstSize, Dst.Length - DstOffset);
      if (STORED == Src[0]) {
        if (SrcSize - 1 > Room) {
          return false;
        }
        Buffer.BlockCopy(Src, 1, Dst, DstOffset, SrcSize - 1);
        DstSize = SrcSize - 1;
        return true;
      }
      if (DEFLATED != Src[0]) {
        return false;
      }
      try {
        using (DeflateStream Inflate = new DeflateStream(new MemoryStream(Src, 1, SrcSize - 1), CompressionMode.Decompress)) {
          int Size = 0;
          int Read;
          while (0 < (Read = Inflate.Read(Dst, DstOffset + Size, Room - Size))) {
            Size += Read;
            if (Size == Room && 0 <= Inflate.ReadByte()) {
              return false;
            }
          }
          DstSize = Size;
          return true;
        }
      } catch (InvalidDataException) {
        return false;
      }
    }
  }
  //==================================================================================
}
