using System.Collections.Generic;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Datentypen;

namespace IXRIRIO.GrafPro.GoObjects
{
  /// <summary>
  /// Where a view navigates to: the plan (IdPlan) and the object (ID, Name) in it. The main window
  /// sends it with the navigation messages (EventPlugAPP_VisualizeGoToPos, ...) to the views.
  /// </summary>
  public interface IGoObjectNavigateData
  {
    uint IdPlan { get; }
    uint ID { get; }
    string Name { get; }
  }

  /// <summary>A function block in its plan.</summary>
  public class ItemFBObject : IGoObjectNavigateData
  {
    public readonly CSaGPItemFunktionsbaustein FB;

    public ItemFBObject(CSaGPItemFunktionsbaustein fb)
    {
      FB = fb;
    }

    public uint IdPlan { get { return (uint)FB.ID_Quelle; } }
    public uint ID { get { return (uint)FB.ID; } }
    public string Name { get { return FB.Name; } }
  }

  /// <summary>A signal in the plan of the block that sets it (connection 1), with its connections.</summary>
  public class ItemDPObjectWithVerbData : IGoObjectNavigateData
  {
    public readonly CSaGPItemDatenpunkt DP;
    public readonly List<CSaGPItemVerbindung> Verbindungen = new List<CSaGPItemVerbindung>();

    public ItemDPObjectWithVerbData(CSaGPItemDatenpunkt dp)
    {
      DP = dp;
      foreach (CSaGPItemVerbindung v in dp.EnumVerbindungen())
        if (v != null) Verbindungen.Add(v);
    }

    public uint IdPlan
    {
      get
      {
        CSaGPItemVerbindung v = Verbindungen.Find(x => x.Nr == 1);
        return v != null && v.IdQuellePlan != 0 ? (uint)v.IdQuellePlan : DP.IdPM;
      }
    }

    public uint ID { get { return DP.Id; } }
    public string Name { get { return DP.Name; } }
  }

  /// <summary>A parameter at one of its connections.</summary>
  public class ItemParaObjectWithVerbData : IGoObjectNavigateData
  {
    public readonly CSaGPItemParameterConnection Verbindung;

    public ItemParaObjectWithVerbData(CSaGPItemParameterConnection verbindung)
    {
      Verbindung = verbindung;
    }

    public uint IdPlan { get { return Verbindung.IdPM; } }
    public uint ID { get { return Verbindung.ID; } }
    public string Name { get { return Verbindung.BauPlan; } }
  }

  /// <summary>An admin object in its plan.</summary>
  public class ItemAdminObjectWithVerbData : IGoObjectNavigateData
  {
    public readonly CSaGPItemAdminObjekt AdminObjekt;

    public ItemAdminObjectWithVerbData(CSaGPItemAdminObjekt adminObjekt)
    {
      AdminObjekt = adminObjekt;
    }

    public uint IdPlan { get { return (uint)AdminObjekt.ID_Quelle; } }
    public uint ID { get { return (uint)AdminObjekt.ID; } }
    public string Name { get { return AdminObjekt.Name; } }
  }

  /// <summary>A comment (info object) in its plan.</summary>
  public class ItemCommentObject : IGoObjectNavigateData
  {
    public readonly CSaGPItemInfoObjekt InfoObjekt;

    public ItemCommentObject(CSaGPItemInfoObjekt infoObjekt)
    {
      InfoObjekt = infoObjekt;
    }

    public uint IdPlan { get { return (uint)InfoObjekt.IdPM; } }
    public uint ID { get { return (uint)InfoObjekt.ID; } }
    public string Name { get { return InfoObjekt.Name; } }
  }

  /// <summary>Orders navigation targets by their plan.</summary>
  public class ItemSortByIdPlan : IComparer<IGoObjectNavigateData>
  {
    public int Compare(IGoObjectNavigateData a, IGoObjectNavigateData b)
    {
      return a.IdPlan.CompareTo(b.IdPlan);
    }
  }
}
