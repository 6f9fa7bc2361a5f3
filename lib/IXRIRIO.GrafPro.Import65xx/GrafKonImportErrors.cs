using System.Collections.Generic;

namespace IXRIRIO.GrafPro.Import65xx
{
  /// <summary>
  /// The problems of an import, in the order they were found, and the names of the blocks created
  /// (TabIdToDesc: block ID -> name and library text) that the texts of the problems use.
  /// </summary>
  public class GrafKonImportErrors : List<ItemGrafKonImportError>
  {
    public class ItemIdToDesc
    {
      public string Name;
      public string Text;

      public ItemIdToDesc(string strName, string strText)
      {
        Name = strName ?? "";
        Text = strText ?? "";
      }
    }

    public Dictionary<uint, ItemIdToDesc> TabIdToDesc = new Dictionary<uint, ItemIdToDesc>();

    /// <summary>Forgets the problems and the block names of an earlier run.</summary>
    public void ClearAll()
    {
      Clear();
      TabIdToDesc.Clear();
    }

    /// <summary>"name (library text)" of a created block; "" when unknown.</summary>
    internal static string Describe(uint uiIdFB, Dictionary<uint, ItemIdToDesc> tabIdToDesc)
    {
      ItemIdToDesc desc;
      if (uiIdFB == 0 || tabIdToDesc == null || !tabIdToDesc.TryGetValue(uiIdFB, out desc))
        return "";
      return desc.Name + " (" + desc.Text + ")";
    }
  }

  /// <summary>A problem of the import (its text).</summary>
  public class ItemGrafKonImportError
  {
    public string Text = "";

    public override string ToString()
    {
      return Text;
    }
  }

  /// <summary>
  /// A problem with a block to create (FbRequest): Text, and/or Data (a text, or the port it
  /// concerns as ItemPortError).
  /// </summary>
  public class ItemErrorDoImportFB : ItemGrafKonImportError
  {
    /// <summary>A problem at a port: 'E' input or 'A' output, its number and the text.</summary>
    public class ItemPortError
    {
      public char Typ;
      public uint Nr;
      public string Text;

      public ItemPortError(char cTyp, uint uiNr, string strText)
      {
        Typ = cTyp;
        Nr = uiNr;
        Text = strText ?? "";
      }

      public override string ToString()
      {
        return Typ.ToString() + Nr.ToString("D2") + ": " + Text;
      }
    }

    public FbRequestStruct FbRequest;
    public object Data;

    /// <summary>
    /// "FB name (library text): problem"; a block not created is named by the request (its name
    /// and library block).
    /// </summary>
    public string ToString(Dictionary<uint, GrafKonImportErrors.ItemIdToDesc> tabIdToDesc)
    {
      string strFB = "";
      if (FbRequest != null)
      {
        strFB = GrafKonImportErrors.Describe(FbRequest.IdFB, tabIdToDesc);
        if (strFB.Length == 0)
          strFB = FbRequest.Name + " (" + FbRequest.BibFbId.ToString() + ")";
      }
      string strText = Text.Trim();
      if (Data != null)
        strText = (Data.ToString() + " " + strText).Trim();
      return "FB " + strFB + ": " + strText;
    }
  }

  /// <summary>A problem with linking an imported IO block (EaFbLinkRequest) with the hardware.</summary>
  public class ItemErrorDoImportEALinkList : ItemGrafKonImportError
  {
    public EaFbLinkStruct EaFbLinkRequest;

    public string ToString(Dictionary<uint, GrafKonImportErrors.ItemIdToDesc> tabIdToDesc)
    {
      string strFB = EaFbLinkRequest == null ? "" : GrafKonImportErrors.Describe(EaFbLinkRequest.IdFB, tabIdToDesc);
      if (strFB.Length == 0 && EaFbLinkRequest != null)
        strFB = "0x" + EaFbLinkRequest.IdFB.ToString("X8");
      return "EA-FB " + strFB + ": " + Text;
    }
  }

  /// <summary>A problem with assigning a plan (uiIdPM) to the station of address iStation.</summary>
  public class ItemErrorDoLinkNodeList : ItemGrafKonImportError
  {
    public int iStation;
    public uint uiIdPM;
  }
}
