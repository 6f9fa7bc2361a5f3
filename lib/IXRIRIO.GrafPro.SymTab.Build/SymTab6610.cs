using System;
using System.IO;
using System.Text;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.SymTab.Build
{
  /// <summary>
  /// The binary form of a symbol table as the controller (type 6610) keeps it; the program makes it
  /// from the table's sections (ConvertToBin) and reads it back (ConvertToGPro). All numbers are
  /// little-endian:
  /// <code>
  ///   magic    4 bytes ASCII: "GPST" static table, "GPSD" dynamic table
  ///   version  uint16 = 1
  ///   sections uint32, then for each section:
  ///     name   string, the section's name without brackets ("0x01000000")
  ///     lines  uint32, then for each line: string "ITEM=value"
  ///   crc      uint32, CRC-32 (SaSymTabCRC) of all bytes before it
  ///   string = uint32 number of bytes + the UTF-8 bytes
  /// </code>
  /// The sections and lines keep their order. On failure LastError tells why.
  /// </summary>
  public abstract class SymTab6610
  {
    public const ushort VERSION = 1;

    private Exception m_lastError = null;

    /// <summary>The first four bytes of this kind of table.</summary>
    protected abstract string Magic { get; }

    /// <summary>Why the last conversion failed; null after a successful one.</summary>
    public Exception LastError
    {
      get { return m_lastError; }
    }

    private static void WriteString(BinaryWriter w, string str)
    {
      byte[] b = Encoding.UTF8.GetBytes(str ?? "");
      w.Write((uint)b.Length);
      w.Write(b);
    }

    private static string ReadString(BinaryReader r)
    {
      uint uiLen = r.ReadUInt32();
      if (uiLen > r.BaseStream.Length - r.BaseStream.Position)
        throw new InvalidDataException("text longer than the data");
      return Encoding.UTF8.GetString(r.ReadBytes((int)uiLen));
    }

    /// <summary>The binary form of the sections of the list.</summary>
    public bool ConvertToBin(ref byte[] bData, SaPropertyList listIn)
    {
      m_lastError = null;
      try
      {
        if (listIn == null) throw new ArgumentNullException("listIn");
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        w.Write(Encoding.ASCII.GetBytes(Magic));
        w.Write(VERSION);
        w.Write((uint)listIn.Count);
        foreach (SaProperty prop in listIn)
        {
          WriteString(w, prop.Name);
          w.Write((uint)prop.Items.Count);
          foreach (SaPropertyItem item in prop.Items)
            WriteString(w, item.Bezeichnung + "=" + item.Wert);
        }
        w.Flush();
        SaSymTabCRC crc = new SaSymTabCRC();
        crc.BuildCRC(ms.ToArray());
        w.Write(crc.Final());
        w.Flush();
        bData = ms.ToArray();
        return true;
      }
      catch (Exception e)
      {
        m_lastError = e;
        return false;
      }
    }

    /// <summary>The sections of the binary form.</summary>
    public bool ConvertToGPro(ref SaPropertyList listOut, byte[] bData)
    {
      m_lastError = null;
      try
      {
        if (bData == null || bData.Length < 14)
          throw new InvalidDataException("no symbol table (" + (bData == null ? 0 : bData.Length) + " bytes)");
        if (Encoding.ASCII.GetString(bData, 0, 4) != Magic)
          throw new InvalidDataException("not a table of kind " + Magic + " (" + Encoding.ASCII.GetString(bData, 0, 4) + ")");
        SaSymTabCRC crc = new SaSymTabCRC();
        byte[] body = new byte[bData.Length - 4];
        Array.Copy(bData, body, body.Length);
        crc.BuildCRC(body);
        if (crc.Final() != BitConverter.ToUInt32(bData, bData.Length - 4))
          throw new InvalidDataException("checksum wrong, the data is damaged");

        BinaryReader r = new BinaryReader(new MemoryStream(body));
        r.ReadBytes(4);
        ushort usVersion = r.ReadUInt16();
        if (usVersion != VERSION)
          throw new InvalidDataException("unknown version " + usVersion);
        SaPropertyList list = new SaPropertyList();
        uint uiSections = r.ReadUInt32();
        for (uint s = 0; s < uiSections; s++)
        {
          SaProperty prop = new SaProperty();
          prop.Name = ReadString(r);
          uint uiLines = r.ReadUInt32();
          for (uint l = 0; l < uiLines; l++)
          {
            string strLine = ReadString(r);
            int i = strLine.IndexOf('=');
            prop.Items.Add(i < 0 ? new SaPropertyItem(strLine, "") : new SaPropertyItem(strLine.Substring(0, i), strLine.Substring(i + 1)));
          }
          list.Add(prop);
        }
        if (r.BaseStream.Position != body.Length)
          throw new InvalidDataException("data after the last section");
        listOut = list;
        return true;
      }
      catch (EndOfStreamException e)
      {
        m_lastError = new InvalidDataException("symbol table ends too early", e);
      }
      catch (Exception e)
      {
        m_lastError = e;
      }
      return false;
    }
  }

  /// <summary>The static symbol table of a station (its sections, parameters with values).</summary>
  public class SymTabStatic6610 : SymTab6610
  {
    protected override string Magic { get { return "GPST"; } }
  }

  /// <summary>The dynamic symbol table of a station (values changed on the controller).</summary>
  public class SymTabDynamic6610 : SymTab6610
  {
    protected override string Magic { get { return "GPSD"; } }
  }
}
