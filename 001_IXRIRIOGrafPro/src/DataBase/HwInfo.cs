/*
 * Builds a table that maps the hardware ID of each central device to its station number, reading
 * the hardware device table of the project data set held by the wrapped installation object.
 */
using System;
using System.Collections;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.GrafPro.DataBase
{
	/// <summary>
	/// Summary description for AnlageHwCfgRO.
	/// </summary>
	[Serializable]
	public class AnlageHwCfgRO
	{
		#region Member =>
		private AnlageRO m_oAnlage = null;
		#endregion

		#region Konstruktoren und System.Object-Überschreibungen =>
		// CTor
		public AnlageHwCfgRO(AnlageRO oAnlage)
		{
			m_oAnlage = oAnlage;
		}

		#endregion

		#region Klasseninterne Implementierung =>

		public bool LoadFromDB()
		{
			return false;
		}

		public bool Init()
		{
			return false;
		}

		// Dictionary:  idHwGeraet -> Zentralgeraetenummer
		public System.Collections.Hashtable CreateTabCpuIdToStationsNr()
		{
			System.Collections.Hashtable tab = new Hashtable();

			TurboDataTableGP tblHwGeraete = m_oAnlage.DataSetProjekt.getTable("TabHardwareGeraete");
			// Rows are walked from last to first, so when two central devices share an idHW, the
			// later row wins. For example, if rows 3 and 7 both have idHW 5, row 7's station
			// number is kept.
			for (int iRow = tblHwGeraete.rowCount - 1; iRow >= 0; iRow--)
			{
				string sNameBibl = tblHwGeraete.getItem("nameBibl", iRow).Trim();
				if (!XML_Geraet.NameIsZentralgeraet(sNameBibl))
					continue;

				uint hwId = tblHwGeraete.getItemUInt("idHW", iRow);
				string sOptions = tblHwGeraete.getItem("Options", iRow);

				SaPropertyList propList = new SaPropertyList();
				propList.FromXmlString(sOptions);
				// The station number comes from the "Wert" value of the "Station" property in the
				// row's Options XML.
				uint iStationNr = GpConvert.ToUInt(propList.GetItemValue("Station",
					"Wert"));

				// Duplicate IDs are skipped, because Hashtable.Add throws on an existing key.
				if (!tab.ContainsKey(hwId))
					tab.Add(hwId, iStationNr);
			}

			return tab;
		}

		#endregion

	}
	// Ende von Klasse AnlageHwCfgRO

	public class HwDsInfo
	{
		public HwDsInfo()
		{
		}
	}
}
