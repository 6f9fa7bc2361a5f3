using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.XmlFB;
using PlugInFormFbView;

namespace IXRIRIO.GrafPro.XmlObjFactory
{
  /// <summary>
  /// An object of a block plan, placed by its drawing data ("Kind;x;y") with its top left corner.
  /// </summary>
  public abstract class SaPlanObject : GoObject
  {
    protected SaPlanObject(string strBauPlan, SizeF size)
    {
      string[] values = (strBauPlan ?? "").Split('\t')[0].Split(';');
      PointF pt = values.Length >= 3 ? new PointF(GpConvert.ToFloat(values[1]), GpConvert.ToFloat(values[2])) : PointF.Empty;
      Bounds = new RectangleF(pt, size);
    }

    public PointF Location
    {
      get { return Bounds.Location; }
    }

    /// <summary>Moves the object's top left corner to the nearest point of the plan's grid.</summary>
    public virtual void SnapToGrid()
    {
      RectangleF r = Bounds;
      Bounds = new RectangleF(Snap(r.X), Snap(r.Y), r.Width, r.Height);
    }

    protected static float Snap(float f)
    {
      return (float)Math.Round(f / GraphDoc.GRID) * GraphDoc.GRID;
    }
  }

  /// <summary>A port of a block in a plan: the library's port and where it is drawn.</summary>
  public class SaGoPort : GoPort
  {
    public IPortProperties IFPort;

    public SaGoPort(IPortProperties port)
    {
      IFPort = port;
    }
  }

  /// <summary>
  /// A block in a plan: a title of two grid rows, then one grid row per port that the block's
  /// uses (BauPlanEx) do not hide, inputs at the left edge, outputs at the right edge.
  /// </summary>
  public abstract class SaCircuit : SaPlanObject
  {
    private const int TITLE_ROWS = 2;
    private CSaGPItemFunktionsbaustein m_fb;
    private List<GoPort> m_listPorts = new List<GoPort>();
    private int m_iInputs;

    protected SaCircuit(CSaGPItemFunktionsbaustein fb, int iWidthInGrid)
      : base(fb.BauPlan, SizeF.Empty)
    {
      m_fb = fb;
      IBausteineFBcfg def = fb.FbDef == null ? null : ((ICloneable)fb.FbDef).Clone() as IBausteineFBcfg;
      int iRows = 0;
      if (def != null)
      {
        def.SetCfgEA_Uses(fb.BauPlanEx);
        m_iInputs = AddPorts(def.CreateInputList(XmlBausteinPortFilter.EXTERN));
        int iOutputs = AddPorts(def.CreateOutputList(XmlBausteinPortFilter.EXTERN));
        iRows = Math.Max(m_iInputs, iOutputs);
      }
      Bounds = new RectangleF(Bounds.Location, new SizeF(iWidthInGrid * GraphDoc.GRID, (TITLE_ROWS + iRows + 1) * GraphDoc.GRID));
      PlacePorts();
    }

    private int AddPorts(IPortProperties[] ports)
    {
      int n = 0;
      foreach (IPortProperties port in ports)
      {
        if (port == null) continue;
        m_listPorts.Add(new SaGoPort(port));
        n++;
      }
      return n;
    }

    private void PlacePorts()
    {
      RectangleF r = Bounds;
      for (int i = 0; i < m_listPorts.Count; i++)
      {
        bool bInput = i < m_iInputs;
        int iRow = TITLE_ROWS + (bInput ? i : i - m_iInputs);
        float x = bInput ? r.X : r.Right - GraphDoc.GRID;
        m_listPorts[i].Bounds = new RectangleF(x, r.Y + iRow * GraphDoc.GRID, GraphDoc.GRID, GraphDoc.GRID);
      }
    }

    public override void SnapToGrid()
    {
      base.SnapToGrid();
      PlacePorts();
    }

    public CSaGPItemFunktionsbaustein FBData
    {
      get { return m_fb; }
    }

    public List<GoPort> Ports
    {
      get { return m_listPorts; }
    }
  }

  /// <summary>A function block in a plan (drawing data "FB;x;y").</summary>
  public class SaFunctionCircuit : SaCircuit
  {
    public SaFunctionCircuit(CSaGPItemFunktionsbaustein fb, GraphView view)
      : base(fb, 12)
    {
    }
  }

  /// <summary>An IO block in a plan (drawing data "IO;x;y").</summary>
  public partial class SaIOCircuit : SaCircuit
  {
    public SaIOCircuit(CSaGPItemFunktionsbaustein fb, GraphView view)
      : base(fb, 8)
    {
    }
  }

  /// <summary>
  /// An admin object in a plan, one grid row high (the library's picture of it is not drawn here).
  /// </summary>
  public abstract class SaAdminPlanObject : SaPlanObject
  {
    public readonly CSaGPItemAdminObjekt AdminObjekt;

    protected SaAdminPlanObject(CSaGPItemAdminObjekt admin)
      : base(admin.BauPlan, new SizeF(7 * GraphDoc.GRID, GraphDoc.GRID))
    {
      AdminObjekt = admin;
    }
  }

  /// <summary>One side of a cross connection between stations.</summary>
  public abstract class SaQvObjekt : SaAdminPlanObject
  {
    protected SaQvObjekt(CSaGPItemAdminObjekt admin)
      : base(admin)
    {
    }
  }

  /// <summary>The sending side of a cross connection ("QuelleQvObj;x;y").</summary>
  public class SaQvQuellenObjekt : SaQvObjekt
  {
    public SaQvQuellenObjekt(string strPicture, CSaGPItemAdminObjekt admin, GraphView view)
      : base(admin)
    {
    }
  }

  /// <summary>The receiving side of a cross connection ("ZielQvObj;x;y").</summary>
  public class SaQvZielObjekt : SaQvObjekt
  {
    public SaQvZielObjekt(string strPicture, CSaGPItemAdminObjekt admin, GraphView view)
      : base(admin)
    {
    }
  }

  /// <summary>A reference to a time program ("RefZeitprogramm;x;y").</summary>
  public class SaZeitprogrammRefObjekt : SaAdminPlanObject
  {
    public SaZeitprogrammRefObjekt(string strPicture, XML_ObjCfgItem.ObjCfgItemId typ, CSaGPItemAdminObjekt admin, GraphView view)
      : base(admin)
    {
    }
  }

  /// <summary>A parameter at an input of a block ("Parameter;x;y" of its connection).</summary>
  public class SaParameterObject : SaPlanObject
  {
    private CSaGPItemParameterConnection m_con;

    public SaParameterObject(CSaGPItemParameterConnection con, GraphView view)
      : base(con.BauPlan, new SizeF(7 * GraphDoc.GRID, GraphDoc.GRID))
    {
      m_con = con;
    }

    public CSaGPItemParameterConnection ParaConnection
    {
      get { return m_con; }
    }
  }
}
