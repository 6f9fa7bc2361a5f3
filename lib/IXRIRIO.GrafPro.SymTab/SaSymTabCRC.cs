using System.Text;

namespace IXRIRIO.GrafPro.SymTab
{
  /// <summary>
  /// The checksum of a symbol table: CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320, start
  /// 0xFFFFFFFF, result inverted) over the UTF-8 bytes of the texts given to BuildCRC one after
  /// another.
  /// </summary>
  public class SaSymTabCRC
  {
    private static uint[] s_table;
    private uint m_crc = 0xFFFFFFFF;

    private static uint[] Table
    {
      get
      {
        if (s_table == null)
        {
          uint[] t = new uint[256];
          for (uint n = 0; n < 256; n++)
          {
            uint c = n;
            for (int k = 0; k < 8; k++)
              c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            t[n] = c;
          }
          s_table = t;
        }
        return s_table;
      }
    }

    public void BuildCRC(byte[] data)
    {
      uint[] t = Table;
      foreach (byte b in data)
        m_crc = t[(m_crc ^ b) & 0xFF] ^ (m_crc >> 8);
    }

    public void BuildCRC(string strText)
    {
      BuildCRC(Encoding.UTF8.GetBytes(strText ?? ""));
    }

    /// <summary>The checksum of all given so far.</summary>
    public uint Final()
    {
      return m_crc ^ 0xFFFFFFFF;
    }
  }
}
