namespace Encryption
{
  //==================================================================================
  /// <summary>
  /// CRC-16 (polynomial 0x8005 reflected, initial value 0) over a byte range, used to check each
  /// frame body on the wire.
  /// </summary>
  public class CCRC
  {
    static readonly ushort[] s_Table = MakeTable();

    static ushort[] MakeTable()
    {
      ushort[] Table = new ushort[256];
      for (int i = 0; i < 256; i++) {
        ushort Crc = (ushort)i;
        for (int Bit = 0; Bit < 8; Bit++) {
          Crc = (0 != (Crc & 1)) ? (ushort)((Crc >> 1) ^ 0xA001) : (ushort)(Crc >> 1);
        }
        Table[i] = Crc;
      }
      return Table;
    }

    public static ushort CRC16(byte[] Buff, int Length)
    {
      return CRC16(Buff, 0, Length);
    }

    public static ushort CRC16(byte[] Buff, int Offset, int Length)
    {
      ushort Crc = 0;
      for (int i = Offset; i < Offset + Length; i++) {
        Crc = (ushort)((Crc >> 8) ^ s_Table[(Crc ^ Buff[i]) & 0xFF]);
      }
      return Crc;
    }
  }
  //==================================================================================
}
