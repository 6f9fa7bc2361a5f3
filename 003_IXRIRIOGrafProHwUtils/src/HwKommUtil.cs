using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Net.NetworkInformation;

using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.DataBase;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.HwUtils {
	/// <summary>
	/// Statische Klasse die Informationen über Anlagen, CPU, EAs und ähnliches
	/// abfragen und aufbereiten kann.
	/// </summary>
	public partial class HwInfo : IHwInfo {

		#region variables
		
		private static bool m_Online = false;
		private static List<CpuInfo> m_CpuListe = null;
		private static int m_Ticks = 0;
		private static Hashtable AsTabID = new Hashtable();
		private static Hashtable CpuTabID = new Hashtable();
		private static Hashtable CpuTabNr = new Hashtable();
		private static Hashtable CpuInfoTab = new Hashtable();

		private static List<EaInfo> EA_all_Liste = new List<EaInfo>();
		private static List<EaInfo> EA_linked_Liste = new List<EaInfo>();
		private static CModbusSlaveInfoList ModbusSlaveInfoList = new CModbusSlaveInfoList();
		private static Hashtable PlanToStationTab = null;


		#endregion variables

		///-------------------------------------------------------------------
		/// <summary>
		/// Modbus Coils-DPKT-Liste mit BinWitgen verlinken
		/// </summary>
		/// 
		/// <param name="geraeteID">KomGeraet-ID</param>
		/// <param name="cList">Liste der Coildpkt.</param>
		/// <returns>Block-Info</returns>
		///-------------------------------------------------------------------
		// joined block MODBUS dpkt with xml_modbus
		private static string GetWblockCl(uint geraeteID, ModbusCoilList cList) {
			XML_ModbusGeraet modbus = SaHwTabUtils.GetModbusGeraet(geraeteID);
			// With no device or no BinW block table, the caller gets the empty list "()", the same
			// as when no coil falls into any block.
			if (modbus == null) return "()";
			if (modbus.m_BinW_Blocks == null || modbus.m_BinW_Blocks.Count == 0) return "()";
			// The "Zwingend" property controls whether the full block bounds or only the used
			// register span go into the result string.
			string strForce = modbus.Eigenschaftswert("BinWBlockTab", "Zwingend");
			bool bForce = strForce.ToBool();
			BlockListe bl = new BlockListe(modbus.m_BinW_Blocks, bForce);
			// Every coil register is sorted into the first configured block that contains it.
			foreach (ModbusCoil cl in cList.Values) bl.SetRegister(cl.Register);
			string strB = bl.ToString();
			return strB;
		}

		///-------------------------------------------------------------------
		/// <summary>
		/// Holding-Liste für Modbus mit HW-tab verlinken
		/// Verlinkungen werden nicht im CPU-Modul gepürft !!
		/// </summary>
		/// 
		/// <param name="modbus">Modbus-Geraet</param>
		/// <param name="stHwAccel">HW-Verweis-Cache</param>
		/// <returns>ModbusListe an alle C-Funktionen</returns>
		///-------------------------------------------------------------------
		public static ModbusHoldingList GetLinkedHoldingList(
					XML_ModbusGeraet modbus, 
					SymTabHwAccelerator stHwAccel) 
		{
			ModbusHoldingList temp = SaHwTabUtils.ModbusHoldingListe(modbus);
			ModbusHoldingList erg = CheckFb(temp, stHwAccel);
			return erg;
		}
		///-------------------------------------------------------------------
		/// <summary>
		/// Coil-Liste für Modbus mit HW-tab verlinken
		/// Verlinkungen werden nicht im CPU-Modul gepürft !!
		/// </summary>
		/// 
		/// <param name="modbus">Modbus-Geraet</param>
		/// <param name="stHwAccel">HW-Verweis-Cache</param>
		/// <returns>ModbusListe an alle C-Funktionen</returns>
		///-------------------------------------------------------------------
		public static ModbusCoilList GetLinkedCoilList(
					 XML_ModbusGeraet modbus, 
					 SymTabHwAccelerator stHwAccel) 
		{
			ModbusCoilList temp = SaHwTabUtils.ModbusCoilListe(modbus);
			ModbusCoilList erg = CheckFb(temp, stHwAccel);
			return erg;
		}

		
		//-----------------------------------------------------------------------
		/// <summary>
		/// prüfe Datenpunkt - Maximale Bytes des Eingabefeldes bei MsGrid
		/// </summary>
		/// <param name="cell">die Zelle</param>
		/// <returns>wurde Wert geändert</returns>
		/// 
		public static bool CheckAndSetMaxLenDPInput(CGridCell cell)
		{
			// The typed value is clamped to the project's Minwert..Maxwert. Example: with min 8
			// and max 32, input 40 becomes 32 and the cell is rewritten, while 20 is kept as
			// typed.
			uint uiLen = MsGridUtils.GetValue(cell).ToUInt();
			SaProjektInfo projInfo = Globals.ProjektInfo as SaProjektInfo;
      SaProperty pMaxLen = projInfo.Eigenschaften.FindBezeichnung("$MaxLenNameDatenpunkt");
      // Without the "$MaxLenNameDatenpunkt" property, or without both Minwert and Maxwert, nothing
      // is stored and false is returned.
      if (pMaxLen != null)
			{ // Beginn Setzen Maximale Bytes
        // Option anlagenbezogen einstellbar
        if (pMaxLen.GetItem("Minwert") != null && pMaxLen.GetItem("Maxwert") != null)
        {
          uint uiMin = pMaxLen.GetItem("Minwert").Wert.ToUInt();
          uint uiMax = pMaxLen.GetItem("Maxwert").Wert.ToUInt();
          bool bEintragKorrigiert = false;
          if (uiLen < uiMin) { uiLen = uiMin; bEintragKorrigiert = true; } // Minimale Länge korrigieren
          if (uiLen > uiMax) { uiLen = uiMax; bEintragKorrigiert = true; } // Maximale Länge korrigieren
          // The clamped length is stored in the project even if it was already in range.
          projInfo.SetEigenschaft ("MaxLenNameDatenpunkt", uiLen.ToString());
          // Zeichensatz setzen der auch für Datenpunktbezeichner Verwendung finden soll
          SaZeichensatzListe zsListe = Globals.Zeichensaetze as SaZeichensatzListe;
          SaZeichensatz zSatzProj = zsListe["ZS_NAME_PROJ"];
          // The project character set "ZS_NAME_PROJ" is kept at the same MaxLen, so identifiers
          // checked against it follow the same limit.
          if (zSatzProj.MaxLen != uiLen) ((SaProperty)zSatzProj).SetItemValue("MaxLen", uiLen.ToString());
          // Eintrag korrigieren falls gewollt
          if (bEintragKorrigiert) (cell as CGridTextBoxCell).Value = uiLen.ToString();
          // The return value is true whenever a length was applied, not only when the cell was
          // corrected.
          return true;
            } // Ende Setzen Maximale Bytes
			}
			return false;
		}


	} // class HwInfo

	/// <summary>
	/// Hilfsklasse für Komstatus
	/// </summary>
	class BlockItem {
		public bool m_used = false;
		public uint m_min = 0;
		public uint m_max = 0;
		public uint m_used_min = 0;
		public uint m_used_max = 0;
		public uint m_kl = 0;

		public BlockItem(uint min,uint max,uint kl) {
			m_min = min;
			m_max = max;
			// The used range starts inverted (used_min = max, used_max = min) so that the first
			// register passed to TestBlock overwrites both bounds. Example: block 100..199,
			// registers 150 then 120, gives used 120..150.
			m_used_min = m_max;
			m_used_max = m_min;
			m_kl = kl;
		}
		
		/// <summary>
		/// Registers outside [m_min, m_max] are rejected and leave the block untouched. Both bounds
		/// are inclusive.
		/// </summary>
		public bool TestBlock(uint regNum) {
			if (m_min > regNum || regNum > m_max) return false;
			m_used = true;
			if (regNum < m_used_min) m_used_min = regNum;
			if (regNum > m_used_max) m_used_max = regNum;
			return true;
		}
	}
	
	/// <summary>
	/// Hilfsklasse für Komstatus
	/// </summary>
	class BlockListe: SaList<BlockItem>
	{
		private bool m_force = false;

		internal BlockListe(SaPropertyList src,bool bForce) {
			m_force = bForce;
			if (src == null) return;

			foreach (SaProperty prop in src) {
				uint min = prop.GetItemUInt("BlockAnfang");
				uint max = prop.GetItemUInt("BlockEnde");
				uint kl = prop.GetItemUInt("Klasse");

				this.Add(new BlockItem(min,max,kl));
			}
		}

		/// <summary>
		/// The first block that contains the register claims it. If blocks overlap, later blocks
		/// never see that register. A register that fits no block is dropped without notice.
		/// </summary>
		internal void SetRegister(uint regNum) {
			foreach (BlockItem kl in this) {
				bool ok = kl.TestBlock(regNum);
				if (ok) return;
			}
		}

		/// <summary>
		/// Output format is "(" followed by one "(min,max,class)" triple per used block,
		/// comma-separated, then ")". Unused blocks are left out, so if no register matched a block
		/// the result is "()". Example: block 100..199 class 3 with registers 120 and 150 gives
		/// "((120,150,3))" normally and "((100,199,3))" when forced.
		/// </summary>
		internal string ToString() {
			bool bStart = true;
			string str = "(";

			foreach (BlockItem kl in this) {
				if (!kl.m_used) continue;
				if (!bStart) str += ","; else bStart = false;
				// When forced, the whole configured block range is reported. Otherwise only the
				// span of registers actually used inside that block is reported.
				if (m_force)		// Min-Max aus Liste 
					str += "("+kl.m_min.ToString()+","+kl.m_max.ToString()+","+kl.m_kl.ToString() + ")"; 
				else				// Min-Max aus Baumparameter
					str += "("+kl.m_used_min.ToString()+","+kl.m_used_max.ToString()+","+kl.m_kl.ToString() + ")"; 
			}
			str += ")";
			return str;
		}
	} // class BlockListe

  //---------------------------------------------------------------------------
  /// <summary>
  /// Baumknoten des Hardwaremodells, baut die Unteranlagen als Kindknoten auf.
  /// </summary>
  //---------------------------------------------------------------------------
  public class HwModellNode : TreeNode
  {
    /// <summary>
    /// HwCfg and HwList are static and are reloaded by every constructor. All nodes built in one
    /// tree therefore share the same sorted list.
    /// </summary>
    static AnlageHwCfg HwCfg = null;
    static ArrayList HwList = null;
    #region private Variablen
    private HwModellItem m_Data = null;
    private int StartIndex = 0;
    #endregion

    //-------------------------------------------------------------------------
    /// <summary>
    /// Liste der Untermodelle (Kommunikationsbausteine) erstellen
    /// </summary>
    //-------------------------------------------------------------------------
    public HwModellNode()
    {
      HwCfg       = Daten.CurrentProjekt.HwCfg;
      // The list is sorted by tree position, so a child appears after its parent. AddChildren
      // relies on this by only scanning from the parent's index onward.
      HwList      = HwCfg.HW.SortTreePosList();
      Init(0);
    }

		//-------------------------------------------------------------------------
		/// <summary>
		/// Knoten für die Anlage mit der übergebenen ID erstellen
		/// </summary>
		/// <param name="id">Anlagen-ID</param>
		//-------------------------------------------------------------------------
		public HwModellNode(int id)
    {
      HwCfg       = Daten.CurrentProjekt.HwCfg;
      HwList      = HwCfg.HW.SortTreePosList();
			Init(id);
		}

		private void Init(int id) {
			// Wurzelanlage erfragen
			if (id <= 0) {

        // projektName in baum ..
        this.Text = Daten.CurrentProjekt.Name;

				m_Data = null;
				StartIndex = 0;
				AddChildren(this, StartIndex);
			}
			else 
			{
				// FindIndex starts at StartIndex, which is still 0 on a new node, so the whole
				// list is searched.
				StartIndex = FindIndex((uint)id);
				// If the id is unknown, the node stays without data and without children.
				if (StartIndex < 0) {
					m_Data = null;
					return;
				}
				m_Data = (HwModellItem)HwList[StartIndex];
				// The search for children begins after the node's own entry.
				StartIndex++; // folgeIndex
				this.Text = m_Data.Name;
				AddChildren(this, StartIndex);
			}
		}

		private int FindIndex(uint id) 
    {
			if (HwList == null) return -1;
			if (StartIndex < 0 || StartIndex >= HwList.Count) StartIndex = 0;
			for (int i=StartIndex; i < HwList.Count; i++) 
      {
				 HwModellItem item = (HwModellItem)HwList[i];
				 if (item.ID == id) return i;
			}
			return -1;
		}

		/// <summary>
		/// baue Baumstruktur auf
		/// </summary>
		/// <param name="parent"> startknoten</param>
		/// <param name="iStart"> startindex</param>
		private void AddChildren(HwModellNode parent, int iStart) 
    {
			int iParentId = 0;
			// The root node (no data) collects entries whose path yields parent id 0.
			if (parent.m_Data != null) iParentId = (int)parent.m_Data.ID;

			ArrayList tmpList = new ArrayList();
			for (int i = iStart; i < HwList.Count; i++) 
      {
        HwModellItem item = (HwModellItem)HwList[i];
				int itemParentId = GetParentId (item.Pfad);

				if (itemParentId == iParentId) 
        {
					// Each child is built through the id constructor, which calls AddChildren
					// again. The whole subtree is therefore built recursively here.
					parent.Nodes.Add(new HwModellNode((int)item.ID));
				}
			} // Ende for (i)
		} // AddChildren

		/// <summary>
		/// Basiswert für Baumsortierung
		/// </summary>
		public HwModellItem Data { get { return m_Data;} }

		/// <summary>
		/// Vater-ID für Baumsortierung
		/// </summary>
		public int MyParentId { get { return GetParentId (Data.Pfad); } }

    /// <summary>
    /// berechnet ID aus dem Eintrag des Baumes
    /// </summary>
    /// <param name="linkpath">info des Vaterknoten</param>
    /// <returns>Id des Vaterknoten</returns>
		public static int GetParentId (string linkpath) {
      // The parent id is the last '-' separated token of the path. Example: "3-17-42" gives 42. A
      // null or empty path gives 0, which means a direct child of the root.
      int iRet = 0;
			if (linkpath != null && linkpath.Length > 0) 
			{
        string[] tokens = linkpath.Split(new char[] {'-'});
        string last = tokens[ tokens.GetUpperBound(0) ];
				iRet = last.ToInt();
			} // Ende (str != null && str.Length > 0)
			return iRet;
		}
  } // class HwModellNode

  //---------------------------------------------------------------------------
  /// <summary>
  /// Hardwarebaum als flache Liste aller Knoten.
  /// </summary>
  /// <see cref="HwModellNode"/>
  //---------------------------------------------------------------------------
  public class HwModellNodeListe : List<HwModellNode>
  {
    #region Init

    //---------------------------------------------------------------------------
    /// <summary>
    /// Bäume für die Anlagen erstellen.
    /// </summary>
    /// <param name="startID">Anlagen-ID die für den Baum verwendet wird um von da
    /// all Unteranlagen zu sortieren.</param>
    //---------------------------------------------------------------------------
    public HwModellNodeListe(uint startID)
    {
       HwModellNode newNode = new HwModellNode((int)startID);
       Fill(newNode);
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Baumliste für Anlagen erstellen.
    /// </summary>
    /// <param name="start">Anlagen-Baum-Knoten werden sortiert</param>
    //---------------------------------------------------------------------------
    public HwModellNodeListe(HwModellNode start)
    {
       Fill(start);
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// rekursiv Knoten erstellen
    /// </summary>
    /// <param name="start">jeweiliger Hardwaremodellbaumknoten.</param>
    //---------------------------------------------------------------------------
    private void Fill(HwModellNode start)
    {
      // The nodes are added depth-first in pre-order: a node comes before its children, and the
      // children keep tree order.
      this.Add(start);
      foreach (HwModellNode v in start.Nodes) Fill(v);
    }

    #endregion Init
  } // class HwModellNodeListe

  //---------------------------------------------------------------------------
  /// <summary>
  /// Gemeinsame Kommunikationsbausteine zwischen Client und Server.
  /// </summary>
  //---------------------------------------------------------------------------
  public class HwKommUtil
  {
    #region lokale Variablen

		private AccessHandleCmdManager m_cmd_mgr = null;
		private List<ulong> ignoreList = null;			// ignore answers of this command !!
		uint m_StationsNr = 0;

    #endregion lokale Variablen

    #region destructor,constructor,init

    //---------------------------------------------------------------------------
    /// <summary>
    /// Konstruktor.
    /// </summary>
    //---------------------------------------------------------------------------
    public HwKommUtil()
    {
      // Without a station number every send without an explicit station returns 0.
      Init();
    }


		/// <summary>
		/// Konstruktor mit vorgegebener Stationsnummer
		/// </summary>
		/// <param name="StationsNr"></param>
		public HwKommUtil(uint StationsNr) 
		{
			m_StationsNr = StationsNr;
			Init();
		}
    //---------------------------------------------------------------------------
    /// <summary>
    /// Destruktor
    /// </summary>
    //---------------------------------------------------------------------------
    ~HwKommUtil()
    {
      if (m_cmd_mgr != null)
      {
        m_cmd_mgr.Dispose(); m_cmd_mgr = null;
      }
			ignoreList.Clear();
    }
    //---------------------------------------------------------------------------
    /// <summary>
    /// Initialisierung bei der Klassenerstellung.
    /// </summary>
    /// <returns>true - alles ok</returns>
    //---------------------------------------------------------------------------
    public bool Init()
    {
      bool bRet = false;
      bRet = true;
      m_cmd_mgr = CpuConnectionManager.ModulConnectionManager.CreateAccessCmdManager(this);
			// Init replaces both the command manager and the ignore list.
			ignoreList = new List<ulong>();
      return bRet;
    }
    #endregion destructor,constructor,init

    #region Kommandos senden

    //---------------------------------------------------------------------------
    /// <summary>
    /// sende die Nachricht an die Standard Cpu
    /// </summary>
    /// <param name="strCommand">der Kommandotext</param>
    /// <returns>Transaktionsnummer der Nachricht</returns>
    //---------------------------------------------------------------------------
    public ulong SendCommand(string strCommand)
    {
      return SendCommand(strCommand, 0);
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// sende die Nachricht an die Standard Cpu
    /// </summary>
    /// <param name="strCommand">der Kommandotext</param>
    /// <param name="uiTypData">Typ der Nachricht z.B. IXRIRIO.GrafPro.Globals.KOM_INFO_TYP_GPSTATUS</param>
    /// <returns>Transaktionsnummer der Nachricht</returns>
    //---------------------------------------------------------------------------
    public ulong SendCommand(string strCommand, uint uiTypData)
    {
		  // Station 0 means "no station". Transaction number 0 is the failure value used by all
		  // send methods.
		  if (m_StationsNr == 0) return 0; // no station;
			else return SendCommand(strCommand,uiTypData,m_StationsNr);
    }

    ///------------------------------------------------------------------------
    /// <summary>
    /// Kommando an übergebene Station senden
    /// </summary>
    /// <param name="strCommand">im GPI-Format vorliegender String.</param>
    /// <param name="uiTypData">Typ der Nachricht.</param>
    /// <param name="StationsNr">Zielstation.</param>
    /// <returns>Transaktionsnummer.</returns>
    ///------------------------------------------------------------------------
    public ulong SendCommand(string strCommand, uint uiTypData, uint StationsNr)
    {
      if (m_cmd_mgr == null) return 0;
      if (StationsNr == 0) return 0;
			byte[] byteArr = GpConvert.ToByteArr (strCommand);
			TNdata tn = m_cmd_mgr.SendCmd (
				StationsNr,
				0, // no ticks
				uiTypData,
				byteArr
				);
      // An empty ERROR text means the command was accepted, and its transaction number is
      // returned.
      if (tn.ERROR.Length <= 0)
      {
        return tn.TN;
      }
      return 0; // fehler aufgetreten
    } // SendCommand

    //------------------------------------------------------------------------
    /// <summary>
    /// send data to station
    /// </summary>
    /// <param name="data">im Byte-Format.</param>
    /// <param name="uiTypData">Datentyp der Daten</param>
    /// <param name="StationsNr">Zielstation.</param>
    /// <returns>Transaktionsnummer.</returns>
    //------------------------------------------------------------------------
		public ulong SendCommand(byte[] data, uint uiTypData, uint StationsNr) 
    {
			if (m_cmd_mgr == null) return 0;
			if (StationsNr == 0) return 0;

			TNdata tn = m_cmd_mgr.SendCmd (
				StationsNr,
				0, // no ticks
				uiTypData,
				data
				);
			
			if (tn.ERROR.Length <= 0) 
      {
				return tn.TN;
			}
			return 0; // fehler aufgetreten
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// sende die Nachricht an die Ziel-Cpu
    /// Antwort wird nicht ausgewertet
    /// GrafPro Standard-Datentyp wird verwendet 
    /// </summary>
    /// <param name="strCommand">der Kommandotext</param>
    /// <returns>Transaktionsnummer der Nachricht</returns>
    //------------------------------------------------------------------------
    public ulong SendIgnore(string strCommand)
    {
      ulong ulTN = SendCommand(strCommand, 0, m_StationsNr);
			// Only successful sends (tn != 0) are tracked. Their replies are later collected and
			// thrown away by ClearIgnoreList.
			if (ulTN != 0) ignoreList.Add(ulTN);
			return ulTN;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Antwort nicht auslesen
    /// </summary>
    /// <param name="uiTN">die transaktionsnummer mit der Antwort ignoirt werden soll.</param>
    //------------------------------------------------------------------------
    public void Ignore(ulong uiTN) 
    {
      if (uiTN != 0) ignoreList.Add(uiTN);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// CheckReceive
    /// </summary>
    /// <param name="tn">die Transkationsnummer der Anfrage</param>
    /// <param name="strData">der Antwortstring</param>
    /// <returns>-1: kein Handle; 0: keine Antwort; &gt;0 ok Antwort liegt vor</returns>
    //------------------------------------------------------------------------
    public int CheckReceive(ulong tn, out string strData) 
    {
      //-- ignore transactions that not wanted
      ClearIgnoreList();
      //-- ignore end

			strData = "";
			if (m_cmd_mgr == null) return -1;

			TcpProtData tcpData = null;
			CpuConnectionManager.ReadDataState s = m_cmd_mgr.ReadData (ref tcpData, tn);
			// Anything other than a text message (no data yet, or an error) is reported as 0, the
			// same as "no answer".
			if (s != CpuConnectionManager.ReadDataState.msg_txt) return 0;
			if (tcpData.ErrorText.Length <= 0) 
			{
				uint i = tcpData.RecTkata.nData;
				if (i == 0) return 0;
				strData = GpConvert.FromByteArray(tcpData.Data);
				// The return value is the length of the decoded string, so a reply that decodes to
				// an empty string also yields 0.
				return strData.Length;
			}
			return 0;
		}

		/// <summary>
		/// hole daten mit transaktionsnummer aus station
		/// </summary>
		/// <param name="tn">transkationsnummer</param>
		/// <param name="recData">der gruene Daten array</param>
		/// <param name="TypData">der daten typ 2 == bin daten</param>
		/// <returns></returns>
		public int CheckReceiveData(ulong tn, out byte[] recData, uint TypData) 
		{
			recData = null;
			if (m_cmd_mgr == null) return 0;
			if (tn == 0) return 0;

			TcpProtData tcpData = null;
			CpuConnectionManager.ReadDataState readData = m_cmd_mgr.ReadData (ref tcpData, tn);
			// 0 means no reply yet. -1 covers every error state, including unknown states.
			switch(readData) 
			{
				case CpuConnectionManager.ReadDataState.none			: return 0;
				case CpuConnectionManager.ReadDataState.msg_num_error	: return -1;
				case CpuConnectionManager.ReadDataState.msg_txt			: break;
				case CpuConnectionManager.ReadDataState.read_error		: 
				case CpuConnectionManager.ReadDataState.handle_error	: return -1;
				default: return -1;
			}

			if (tcpData.ErrorText.Length <= 0) 
			{
				int length = (int)tcpData.RecTkata.nData;
				if (length < 0) return -1;
				// A reply of another data type is treated as an error, not as "no answer".
				if (tcpData.RecTkata.TypData != TypData) return -1;
				recData = tcpData.Data;
				return length;
			}

			return -1;
		} // CheckReceiveData

    //------------------------------------------------------------------------
    /// <summary>
    /// SAR-TAB Abfrage reservierten transaktionsnummer
    /// </summary>
    /// <param name="tn">die Transkationsnummer der Anfrage</param>
    /// <param name="recData">die Antwortdaten</param>
    /// <param name="TypData">der erwartete Datentyp</param>
    /// <returns>-1: Fehler; 0: keine Antwort; -2: leere Antwort; &gt;0 ok Antwort liegt vor</returns>
    //------------------------------------------------------------------------
		public int CheckReceiveDataSarTab(ulong tn, out byte[] recData, uint TypData) 
		{
			recData = null;
			if (m_cmd_mgr == null) return 0;
			if (tn == 0) return 0;

			TcpProtData tcpData = null;
			CpuConnectionManager.ReadDataState readData = m_cmd_mgr.ReadData (ref tcpData, tn);
			switch(readData) 
			{
				case CpuConnectionManager.ReadDataState.none			: return 0;
				case CpuConnectionManager.ReadDataState.msg_num_error	: return -1;
				case CpuConnectionManager.ReadDataState.msg_txt			: break;
				case CpuConnectionManager.ReadDataState.read_error		: 
				case CpuConnectionManager.ReadDataState.handle_error	: return -1;
				default: return -1;
			}

			if (tcpData.ErrorText.Length <= 0) 
			{
				int length = (int)tcpData.RecTkata.nData;
				if (length < 0) return -1;
				if (tcpData.RecTkata.TypData != TypData) return -1;
				// An empty SAR-TAB reply gets its own code -2. The CPU is then not switched to
				// online.
				if (length == 0) return -2; // sontiger Fehler CPU wird nicht auf Online geschaltet

				recData = tcpData.Data;
				return length;
			}

			return -1;
		} // CheckReceiveDataSarTab

    //------------------------------------------------------------------------
    /// <summary>
    /// Antworten der ignorierten Transaktionen abholen und
    /// abgeholte Transaktionen aus der Liste entfernen
    /// </summary>
    //------------------------------------------------------------------------
		private void ClearIgnoreList() 
    {
      if (m_cmd_mgr == null) return;
		  if (ignoreList.Count == 0) return;
		  // The loop works on a copy because entries are removed from ignoreList while iterating.
		  List<ulong> tmp = new List<ulong>(ignoreList);
 		  TcpProtData tcpData = null;
      foreach (ulong tn in tmp) 
      {
        CpuConnectionManager.ReadDataState readData = m_cmd_mgr.ReadData (ref tcpData, tn);
				switch(readData) 
        {
          case CpuConnectionManager.ReadDataState.msg_txt			: break;
          default: continue;
        }
			  // A transaction leaves the list only once its text reply has been read. Until then
			  // it is retried on the next call.
			  ignoreList.Remove(tn);
      }
		} // ClearIgnoreList

    #endregion Kommandos

    #region STATIC

    /// <summary>
    /// Kommando-String für die Statusabfrage zusammenstellen
    /// </summary>
    /// <param name="ea">der Ein-/Ausgang</param>
    /// <returns>der Kommando-String</returns>
    public static string cmd_GetStatus(XML_EA ea) {
			StrList tmpCmd = new StrList();
			tmpCmd.Trenner = "\n";
			// Analog points query three sections: PIO, the internal ID and the forced-manual ID.
			// Binary points query PIO only. The empty "[]" section ends the command.
			if (ea.IsAnalog) {
				tmpCmd.Add (ea.PIO.ToSection());
				tmpCmd.Add (ea.internID.ToSection());
				tmpCmd.Add (ea.zwangshandID.ToSection());
			}
			else {
				tmpCmd.Add (ea.PIO.ToSection());
			}
			tmpCmd.Add ("[]");
			return tmpCmd.ToString();
		} // cmd_GetStatus

		/// <summary>
		/// Kommando-String für binärem Ausgang zusammenstellen
		/// </summary>
		/// <param name="ea">der Ausgang</param>
		/// <param name="iValue">der Ausgabewert</param>
		/// <param name="Handstatus">der Handstatus (ea.GetHSstatus())</param>
		/// <returns></returns>
		public static string cmd_BHand(XML_EA ea, int iValue, int Handstatus) 
		{
			StrList tmpCmd = new StrList();
			tmpCmd.Trenner = "\n";
			// Handstatus 2 and above write to the forced-manual section, lower values write to
			// PIO. Only Handstatus 3 sends s=256, so the forced-manual switch is set only then.
			if (Handstatus >= 2) tmpCmd.Add (ea.zwangshandID.ToSection());
			else tmpCmd.Add (ea.PIO.ToSection());
			tmpCmd.Add ("v="+ iValue.ToString());
			if (Handstatus==3) // zwangshandschalter an ??
				tmpCmd.Add ("s=256"); 
			else // zwangshandschalter aus
				tmpCmd.Add ("s=0");
			tmpCmd.Add ("[]");
			return tmpCmd.ToString();
		} // cmd_BHand

		/// <summary>
		/// Kommando-String für analogen Ausgang zusammenstellen
		/// </summary>
		/// <param name="ea">der Ausgang</param>
		/// <param name="fValue">Ausgabewert</param>
		/// <param name="Handstatus">der Handstatus (ea.GetHSstatus())</param>
		/// <returns></returns>
		public static string cmd_AHand(XML_EA ea, 
			float fValue, int Handstatus) 
		{
			StrList tmpCmd = new StrList();
			string strVal = fValue.ToString();
			// The decimal separator of the current culture is turned into '.' for the station.
			// Example: 12,5 becomes "12.5".
			strVal = strVal.Replace(',','.');
			tmpCmd.Trenner = "\n";
			if (Handstatus >= 2) tmpCmd.Add (ea.zwangshandID.ToSection());
			else tmpCmd.Add (ea.PIO.ToSection());
			tmpCmd.Add ("v="+ strVal);
			// Bit 0 of Handstatus selects s=1024. Without that bit, s=0 is sent.
			if ((Handstatus & 1) != 0) // as direkt
				tmpCmd.Add ("s=" + 1024.ToString()); 
			else // as nicht direkt, soll sich von selber ausschalten
				tmpCmd.Add ("s=0");
			tmpCmd.Add ("[]");
			return tmpCmd.ToString();
		} // cmd_AHand

    //------------------------------------------------------------------------
    /// <summary>
    /// Controller nach Rückfrage auf Werkseinstellung (Default-Symtab) zurücksetzen.
    /// </summary>
    /// <param name="cpu">der Controller</param>
    /// <returns>immer false</returns>
		public static bool WriteDefaultSymtab(CpuInfo cpu) {
			String strFrage=LangUtils.Translate("DefSymtab_Frage");
			String strHdr=LangUtils.Translate("DefSymtab_Hdr", cpu.Station.ToString(), cpu.IpAdr.ToString());
			DialogResult result = MessageBox.Show(strFrage, strHdr, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			// Only after the user confirms with Yes is anything sent. A non-IP address skips the
			// reset without a message.
			if (result == DialogResult.Yes) {
				String strIpAdr = cpu.IpAdr;
				if (strIpAdr.IsIpAddr()) {
					String strFtpErrText = UploadViaFtp.UploadFiles_66xx.WerkseinstellungCpuModulViaFtp(cpu.Station,Registry.Daten.FTPtransmission_Timeout, null);
					if (strFtpErrText.Trim().Length > 0) MessageBox.Show("Error Reset to Defaultsymtab (Werkseinstellung): " + strFtpErrText);
				}
			}
			// The result is always false, whether or not the reset ran or failed.
			return false;
		} // WriteDefaultSymtab

    /// <summary>
    /// Update der Firmware auf definiertem Gerät.
    /// </summary>
    /// <param name="strErrText">Fehlerausgabe</param>
    /// <param name="uiStation">Stationsgeraet.</param>
    /// <param name="strIpAdress">IP-Adresse</param>
    /// <param name="strCpuTyp">Typ des Gerätes</param>
    /// <param name="strWupFileWithPath">Update-Datei mit Pfad</param>
    /// <returns>true - Update erfolgreich</returns>
    public static bool UpdateFirmware(out string strErrText, uint uiStation, string strIpAdress, string strCpuTyp, string strWupFileWithPath) {
			strErrText = "";
			string strSourceFileName = Path.GetFileName(strWupFileWithPath);
			// The target file name is derived from the update file. Example: "C:\fw\v2.wup"
			// becomes "update_v2.enc".
			string strTargetFileName = "update_"+Path.GetFileNameWithoutExtension(strWupFileWithPath)+".enc";
			string strIpAdr = strIpAdress;
			// Type "6610" is updated by IP address. All other types are updated by station number
			// using the FTP timeout.
			if (strIpAdr.IsIpAddr())
				if (strCpuTyp == "6610")
					strErrText = UploadViaFtp.UploadFiles_6610.DoFirmwareUpdate(strIpAdr, strWupFileWithPath, strSourceFileName, strTargetFileName);
				else
					strErrText = UploadViaFtp.UploadFiles_66xx.DoFirmwareUpdate(uiStation, strWupFileWithPath, strSourceFileName, strTargetFileName, Registry.Daten.FTPtransmission_Timeout);
			else
				strErrText = "Invalid IP-Address";
			// Success means the error text is empty or contains only whitespace.
			return strErrText.Trim().Length <= 0;
    } // UpdateFirmware

    #endregion STATIC

    //-------------------------------------------------------------------------
    /// <summary>
    /// Prüft, ob eine IP-Adresse im Netzwerk aktiv ist.
    /// </summary>
    /// <param name="strIpAdr">die Adresse</param>
    /// <param name="timeout">Antwortzeitschwelle</param>
    /// <returns></returns>
    //-------------------------------------------------------------------------
    public static bool PingTest(string strIpAdr, int timeout)
    {
      // Strings that are not IP addresses return false without any network access.
      if (!strIpAdr.IsIpAddr()) return false;
			bool bRet = TcpUtils.PingTest(strIpAdr, timeout);
      return bRet;
    } // PingTest
  }	// class HwKommUtil
  #region locale Klassen

  /// <summary>
  /// Hilfsklasse für HwStatusUtil collection aller Status
  /// </summary>
  class CMD_Status 
  {
    public SaPropertyList m_pList = null;							// Liste mit allen Abfrageergebnissen
		public uint m_Station = 0;							  // Stationsadresse der cpu
		public int m_status = 0;										// status
		public int num_Entries = 0;									// anzahl der Abfageelemente
		public ulong m_tn = 0;											// Transkationsnummer

    /// <summary>
    /// Raw reply bytes of the synchronous query. These are exposed through Data.
    /// </summary>
    public byte[] bin_data = null;							// Data-Bau fuer zeitsynchrone Anfragen

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="station">Stationsadresse der cpu</param>
    internal CMD_Status(uint station) 
    {
			m_Station = station;
			m_pList   = new SaPropertyList();
    }

    /// <summary>
    /// Eigenschaften der Antwort
    /// </summary>
    public SaPropertyList PropList
    {
      get { return m_pList; }
    }

    /// <summary>
    /// die empfangen Daten
    /// </summary>
    public byte[] Data
    {
      get { return bin_data; }
    }
  } // class CMD_Status

  #endregion locale Klassen

  //---------------------------------------------------------------------------
  /// <summary>
  /// Meldungen an eigenen Hauptrahmen senden (Newsflash)
  /// </summary>
  //---------------------------------------------------------------------------
  public class HwMsgUtils
  {
    //---------------------------------------------------------------------------
    /// <summary>
    /// synchrone Nachricht senden.
    /// </summary>
    /// <param name="hintNum">Art der Meldung</param>
    //---------------------------------------------------------------------------
    public static bool SendMessage(EventHint hintNum)
    {
      SaPlugInEventArgs e = new SaPlugInEventArgs (hintNum, (string)null);
      // RaiseSyncNotify is the synchronous path. The PostMessage overloads use RaiseAsyncNotify
      // instead. All overloads return true regardless of the outcome.
      Globals.GrafProMessenger.RaiseSyncNotify(Globals.AppForm, e);
      return true;
    } // SendMessage

    //---------------------------------------------------------------------------
    /// <summary>
    /// synchrone Nachricht senden.
    /// </summary>
    /// <param name="hintNum">Art der Meldung</param>
    /// <param name="objData">die Daten die gesento werden sollen z.B ein XML_OPC_NodeInfo-Objekt.</param>
    //---------------------------------------------------------------------------
    public static bool SendMessage(EventHint hintNum, object objData)
    {
      SaPlugInEventArgs e = new SaPlugInEventArgs (hintNum, objData);
      Globals.GrafProMessenger.RaiseSyncNotify(Globals.AppForm, e);
      return true;
    } // SendMessage

    //---------------------------------------------------------------------------
    /// <summary>
    /// synchrone Nachricht senden.
    /// </summary>
    /// <param name="hintNum">Art der Meldung</param>
    /// <param name="ID">Scriptmodul-id</param>
    /// <param name="objData">die Daten die gesendet werden sollen.</param>
    //---------------------------------------------------------------------------
    public static bool SendMessage(EventHint hintNum, int ID, object objData)
    {
      SaPlugInEventArgs e = new SaPlugInEventArgs (hintNum, ID, objData);
      Globals.GrafProMessenger.RaiseSyncNotify(Globals.AppForm, e);
      return true;
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// asynchrone Nachricht senden.
    /// </summary>
    /// <param name="hintNum">Art der Meldung</param>
    //---------------------------------------------------------------------------
    public static bool PostMessage(EventHint hintNum)
    {
      SaPlugInEventArgs e = new SaPlugInEventArgs (hintNum, (string)null);
      Globals.GrafProMessenger.RaiseAsyncNotify(Globals.AppForm, e);
      return true;
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// asynchrone Nachricht senden.
    /// </summary>
    /// <param name="hintNum">Art der Meldung</param>
    /// <param name="objData">die Daten die gesendet werden sollen.</param>
    //---------------------------------------------------------------------------
    public static bool PostMessage(EventHint hintNum, object objData)
    {
      SaPlugInEventArgs e = new SaPlugInEventArgs (hintNum, objData);
      Globals.GrafProMessenger.RaiseAsyncNotify(Globals.AppForm, e);
      return true;
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// asynchrone Nachricht senden.
    /// </summary>
    /// <param name="hintNum">Art der Meldung</param>
    /// <param name="ID">Scriptmodul-id</param>
    /// <param name="objData">die Daten die gesendet werden sollen.</param>
    //---------------------------------------------------------------------------
    public static bool PostMessage(EventHint hintNum, int ID, object objData)
    {
      SaPlugInEventArgs e = new SaPlugInEventArgs (hintNum, ID, objData);
      Globals.GrafProMessenger.RaiseAsyncNotify(Globals.AppForm, e);
      return true;
    }
  } // class HwMsgUtils

  /// <summary>
  /// Status-Abfrage Hilfsklasse
  /// </summary>
  public class HwStatus
  {

    public static HwStationStatus GetModulStatus(uint station)
    {
      HwAnlagenStatus asts = Globals.AnlagenStatus as HwAnlagenStatus;
      // Returns null, or 0 for the first online module, when no HwAnlagenStatus is set.
      if (asts == null) return null;
      return asts.FindModul(station);
    } // GetModulStatus


    public static uint FindFirstModulOnline()
    {
      HwAnlagenStatus asts = Globals.AnlagenStatus as HwAnlagenStatus;
      if (asts == null) return 0;
      return asts.FindFirstModulOnline();
    } // FindFirstModulOnline

    public static Hashtable EnumAllModulOnline()
    {
      HwAnlagenStatus asts = Globals.AnlagenStatus as HwAnlagenStatus;
      if (asts == null) return null;
      return asts.FindAllModulOnline();
    } // EnumAllModulOnline
  } // class HwStatus
  

  #region Modbus

  //-------------------------------------------------------------------------
  /// <summary>
  /// Sammeln von Konfiguriationsbezogenen Funktionen.
  /// </summary>
  //-------------------------------------------------------------------------
  public class ModbusConfigFunc 
  {
    //-------------------------------------------------------------------------
    /// <summary>
    /// Prüft einen Parameterwert auf Zulässigkeit.
    /// Ist der Wert keine Zahl und kein bekannter Modus, so wird "0" geliefert.
    /// </summary>
    /// <param name="strWert">der zu prüfende Text</param>
    /// <returns>Zulässiger Wert als Text</returns>
    //-------------------------------------------------------------------------
    public static string ExtractModusValue(string strWert)
    {
      // Known mode texts pass through unchanged. Numbers are masked, and anything else becomes
      // "0".
      switch (strWert)
      {
        case "-":
        case "Modbus RTU Master":
        case "Modbus RTU Slave":
        case "Modbus TCP Client":
          return strWert;
        case "aktiv":
          return strWert;
      }
      int iVal;
      if (int.TryParse(strWert, out iVal))
      {
        // Only the low 12 bits are kept, giving 0..4095. Example: 4097 becomes 1 and -1 becomes
        // 4095.
        iVal &= 0xFFF; // start-slaveadr 0-4095
        return iVal.ToString();
			}
			return "0";
    } // ExtractModusValue
  } // ModbusUtil

  #endregion Modbus

	#region HWCopyFunc

	#region ASinfo


  /// <summary>
  /// Hilfsklasse von HWCopyFunc
  /// </summary>
  public class AsInfo 
  {
    #region Variablen
    /// <summary>
    /// AS-Baustein-ID 
    /// </summary>
    public uint m_ID;

    /// <summary>
    /// AS-Baustein-Name
    /// </summary>
    public string m_Name;

    /// <summary>
    /// AS-Baustein-Kommentar
    /// </summary>
    private string m_Kommentar;

    /// <summary>
    /// Only set by the constructor that takes a station. Otherwise it stays 0.
    /// </summary>
    public uint m_Station;
    #endregion Variablen

    #region Konstruktor

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="id">Id</param>
    /// <param name="name">Name SPS-Programm</param>
    public AsInfo(uint id, string name)
    {
      m_ID        = id;
      m_Name      = name;
      m_Kommentar = "";
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="id">Id</param>
    /// <param name="name">Name SPS-Programm</param>
    /// <param name="Station">Station</param>
    public AsInfo (uint id, string name, uint Station)
    {
      m_ID        = id;
      m_Name      = name;
      m_Kommentar = "";
      m_Station   = Station;
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="id">Id</param>
    /// <param name="name">Name SPS-Programm</param>
    /// <param name="Kommentar">Kommentar</param>
    public AsInfo(uint id, string name, string Kommentar)
    {
      m_ID        = id;
      m_Name      = name;
      m_Kommentar = Kommentar;
    }
    #endregion Konstruktor

    /// <summary>
    /// Sps-Programmkommentar
    /// </summary>
    public string Kommentar
    {
      set { m_Kommentar = value;}
      get { return m_Kommentar;}
    }
  } // class ASinfo
	#endregion ASInfo

	#endregion HWCopyProc

} // IXRIRIO.GrafPro.HwUtils
