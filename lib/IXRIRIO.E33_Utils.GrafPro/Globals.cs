using System.Collections.Generic;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// What the parts of the program share at run time: the main window, the open plant's ID manager,
  /// the replacement texts, ...
  /// </summary>
  public static partial class Globals
  {
    /// <summary>
    /// The main window (it implements the plug-in host and form interfaces).
    /// </summary>
    public static SaPluginInterface.IAppFormFunc AppForm;

    /// <summary>
    /// The ID manager of the plant in work (an <see cref="ISaIdMgr"/>).
    /// </summary>
    public static object IdMgr;

    /// <summary>
    /// Replacement texts: 0 = plant configuration offline, 1 = online, x = system.
    /// </summary>
    public static List<string> Ersatztexte_0;
    public static List<string> Ersatztexte_1;
    public static List<string> Ersatztexte_x;

    /// <summary>
    /// The replacement texts by number (0, 1, 2 = x; the states of a multi-state value from 2 on
    /// take x too); null for a negative number.
    /// </summary>
    public static object Ersatztexte(int iIndex)
    {
      switch (iIndex)
      {
        case 0: return Ersatztexte_0;
        case 1: return Ersatztexte_1;
        case 2: return Ersatztexte_x;
      }
      if (iIndex > 2) return Ersatztexte_x;
      return null;
    }
  }

  /// <summary>
  /// The plant's ID manager: an ID holds its kind (<see cref="IDKenner"/>) in the top 8 bits.
  /// </summary>
  public interface ISaIdMgr
  {
    IDKenner KennerFromID(uint uiId);

    /// <summary>
    /// A new ID of the kind (the next running number of the kind in the plant).
    /// </summary>
    uint GetId(IDKenner kenner);

    /// <summary>
    /// The ID of the kind with a given running number (e.g. a Modbus register's own ID).
    /// </summary>
    uint GetId(IDKenner kenner, int iNr);

    /// <summary>The group of the ID's kind (e.g. "DP", "PARA", "BAC"); "" when none.</summary>
    string KennerGroupFromID(uint uiId);

    /// <summary>Which part of a symbol table read from a controller an entry of that ID belongs to.</summary>
    TypSymTabID GetSymTabTyp(uint uiId);
  }

  /// <summary>
  /// The parts of a controller's dynamic symbol table: the program's own entries (parameters,
  /// schedules, calendars), the BACnet objects of the plant (static) and the BACnet objects made on
  /// the controller (dynamic, IDs in the BACnet dynamic range below 0x01000000).
  /// </summary>
  public enum TypSymTabID
  {
    GrafPro = 0,
    BACnet_MBS_Static = 1,
    BACnet_MBS_Dynamic = 2,
  }
}
