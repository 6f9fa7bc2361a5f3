/*
 * Writes the configuration lines for one Modbus slave into a string list, as numbered sections of
 * key=value lines. It first writes a header section, then an index section that lists the ID of
 * every holding, coil and sched register, and then one section for each register. Each of these
 * sections has a LINK to its data point or parameter item. Values of type TYP1 take two
 * consecutive addresses, with MOD_KNG=1 and MOD_KNG=2 marking the two halves. Entries of type TYP2
 * are skipped because their TYP1 partner already writes them. AddSkal adds the scaling bounds to
 * holding sections.
 */
using System;
using System.Collections.Generic;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

using IXRIRIO.GrafPro.DataBase;
using System.Windows.Forms;
using IXRIRIO.GrafPro.Datentypen;

using SaPluginInterface;


namespace IXRIRIO.GrafPro.HwUtils
{
  public partial class HwInfo : IHwInfo
  {
    #region modbus slave tools ...

    /// <summary>
    /// stHwAccel may be null; data points and parameters then come from the current project instead
    /// of the accelerator's table.
    /// </summary>
    void AddModbusSlaveDpkt(CModbusSlaveInfo sInfo, StrList List, 
      uint uiModbusState, SymTabHwAccelerator stHwAccel)
    {
      // The ID manager turns a register address and a kind (_intOP for holdings, _intBY for coils,
      // _intDE for sched) into the ID written to each section.
      ISaIdMgr m_objIdMgr = Globals.IdMgr as ISaIdMgr;
      Anlage m_prjProject = Daten.CurrentProjekt;

      List.Add(GpConvert.ToSection("0x9B000000"));
      List.Add("0=0");
      List.Add("");

      string strLine;
      List<CModbusSlaveDpkt> lRegs = sInfo.Holdings(CModSlaveRegList.SPFilter.ALLE);
      List<CModbusSlaveDpkt> cRegs = sInfo.Coils(CModSlaveRegList.SPFilter.ALLE);
      List<CModbusSlaveDpkt> sRegs = sInfo.Sched();
      int iLcnt = lRegs.Count;
      int iCcnt = cRegs.Count;
      int iScnt = sInfo.CountSched();
      // The extra 1 counts the "1=" state entry. For example, 2 holdings, 1 coil and 0 sched
      // entries give "0=4", followed by keys 1 to 4.
      int iCntOfAllRegs = 1 + iLcnt + iCcnt + iScnt;

      strLine = GpConvert.ToSection("0x96000000");
      List.Add(strLine);
      strLine = "0=" + iCntOfAllRegs.ToString();
      List.Add(strLine);
      // The state value picks one of two fixed entries: 3 selects the first, anything else selects
      // the second.
      strLine = "1=" + ((uiModbusState == 3) ? "0x1F000001" : "0x1E000001");
      List.Add(strLine);

      // The counter is pre-incremented, so the first register key is 2, right after the "1=" state
      // entry.
      int iHoCounter = 1;
      int adr;
      uint id;

      foreach (CModbusSlaveDpkt cmd in lRegs)
      {
        adr = cmd.Register;
        id = m_objIdMgr.GetId(IDKenner._intOP, adr);
        List.Add((++iHoCounter).ToString() + "=" + GpConvert.ToHex(id));
      }

      foreach (CModbusSlaveDpkt cmd in cRegs)
      {
        adr = cmd.Register;
        id = m_objIdMgr.GetId(IDKenner._intBY, adr);
        List.Add((++iHoCounter).ToString() + "=" + GpConvert.ToHex(id));
      }

      foreach (CModbusSlaveDpkt cmd in sRegs)
      {
        adr = cmd.Register;
        id = m_objIdMgr.GetId(IDKenner._intDE, adr);
        List.Add((++iHoCounter).ToString() + "=" + GpConvert.ToHex(id));
      }

      // The holdings are read again, now with only signal data points, to write one detail section
      // for each signal.
      lRegs = sInfo.Holdings(CModSlaveRegList.SPFilter.SIGNALE);

      foreach (CModbusSlaveDpkt cmd in lRegs)
      {
        if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP2)
          continue;

        CSaGPItemDatenpunkt pDp = null;
        SaProperty prop;

        // With an accelerator, the data point is set only when the table entry holds a
        // CSaGPItemDatenpunkt; otherwise pDp stays null.
        if (stHwAccel != null)
        {
          IDpData iData = stHwAccel.dpInfo.GetTabInfoObject(cmd.DpktID) as IDpData;

          if ((iData != null) && (iData.Value is CSaGPItemDatenpunkt))
            pDp = (CSaGPItemDatenpunkt)iData.Value;
        }
        else
          pDp = m_prjProject.FbCfg.SIG.GetDP((int)cmd.DpktID);

        strLine = pDp.Eigenschaften;

        // The parsed properties give the scale factor and minimum that AddSkal uses.
        prop = GetProperty(strLine);

        adr = cmd.Register;
        id = m_objIdMgr.GetId(IDKenner._intOP, adr);

        strLine = GpConvert.ToSection(id);
        List.Add(strLine);

        strLine = "LINK=" + GpConvert.ToHex(cmd.DpktID);
        List.Add(strLine);

        AddSkal(cmd.Erw, strLine, prop, List);

        if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP1)
        { //high bw
          List.Add("MOD_KNG=1");

          // The second half of a TYP1 value uses the next address, adr + 1, and is scaled as TYP2.
          id = m_objIdMgr.GetId(IDKenner._intOP, adr + 1);

          strLine = GpConvert.ToSection(id);
          List.Add(strLine);

          strLine = "LINK=" + GpConvert.ToHex(cmd.DpktID);
          List.Add(strLine);

          AddSkal(CModbusSlaveDpkt.DPErw.TYP2, strLine, prop, List);

          List.Add("MOD_KNG=2");
        }
      }

      lRegs = sInfo.Holdings(CModSlaveRegList.SPFilter.PARAMETER);

      foreach (CModbusSlaveDpkt cmd in lRegs)
      {
        if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP2)
          continue;

        CSaGPItemParameter pPar = null;
        SaProperty prop;

        if (stHwAccel != null)
        {
          IDpData iData = stHwAccel.dpInfo.GetTabInfoObject(cmd.DpktID) as IDpData;

          if ((iData != null) && (iData.Value is CSaGPItemParameter))
            pPar = (CSaGPItemParameter)iData.Value;
        }
        else
          pPar = m_prjProject.FbCfg.PARA.GetParameter(cmd.DpktID);

        strLine = pPar.Eigenschaften;

        prop = GetProperty(strLine);

        // ItemNum 0 marks a plain parameter. ItemNum 1 marks the first item of a list parameter,
        // which writes sections for all its items, so entries with a higher ItemNum are skipped.
        if (cmd.ItemNum == 0)
        {
          adr = cmd.Register;
          id = m_objIdMgr.GetId(IDKenner._intOP, adr);

          strLine = GpConvert.ToSection(id);
          List.Add(strLine);

          strLine = "LINK=" + GpConvert.ToHex(cmd.DpktID);
          List.Add(strLine);
          AddSkal(cmd.Erw, strLine, prop, List);

          if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP1)
          { //high bw
            List.Add("MOD_KNG=1");

            id = m_objIdMgr.GetId(IDKenner._intOP, adr + 1);

            strLine = GpConvert.ToSection(id);
            List.Add(strLine);

            strLine = "LINK=" + GpConvert.ToHex(cmd.DpktID);
            List.Add(strLine);

            AddSkal(CModbusSlaveDpkt.DPErw.TYP2, strLine, prop, List);

            List.Add("MOD_KNG=2");
          }
        }
        else if (cmd.ItemNum > 1)
          continue;
        else
        {
          // Only list parameters can be expanded over the item table; other parameters with
          // ItemNum 1 write nothing.
          if (!(pPar is CSaGPItemListenParameter))
            continue;

          CSaGPItemListenParameter pListPar = (CSaGPItemListenParameter)pPar;
          TabParaField tab = pListPar.WerteFeld;

          adr = cmd.Register;
          // Table items are indexed from 1. For a TYP1 value, the ++adr inside the loop and the
          // adr++ step give each item two addresses. For example, register 100 with 3 items uses
          // 100/101, 102/103 and 104/105.
          for (uint j = 1; j <= tab.Count; j++, adr++)
          {
            TabParaFieldItem pItem = tab[j] as TabParaFieldItem;

            id = m_objIdMgr.GetId(IDKenner._intOP, adr);

            strLine = GpConvert.ToSection(id);
            List.Add(strLine);

            // Each list section links to the item's own ID, not to the parameter's DpktID.
            strLine = "LINK=" + GpConvert.ToHex(pItem.ItemId);
            List.Add(strLine);

            AddSkal(cmd.Erw, strLine, prop, List);

            if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP1)
            { //high bw
              List.Add("MOD_KNG=1");

              id = m_objIdMgr.GetId(IDKenner._intOP, ++adr);

              strLine = GpConvert.ToSection(id);
              List.Add(strLine);

              strLine = "LINK=" + GpConvert.ToHex(pItem.ItemId);
              List.Add(strLine);

              AddSkal(CModbusSlaveDpkt.DPErw.TYP2, strLine, prop, List);

              List.Add("MOD_KNG=2");
            }
          }
        }
      }

      // Coil sections are built like holding sections but get no scaling lines.
      cRegs = sInfo.Coils(CModSlaveRegList.SPFilter.SIGNALE);

      foreach (CModbusSlaveDpkt cmd in cRegs)
      {
        if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP2)
          continue;

        adr = cmd.Register;
        id = m_objIdMgr.GetId(IDKenner._intBY, adr);

        strLine = GpConvert.ToSection(id);
        List.Add(strLine);

        strLine = "LINK=" + GpConvert.ToHex(cmd.DpktID);
        List.Add(strLine);

        if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP1)
        { //high bw
          List.Add("MOD_KNG=1");

          id = m_objIdMgr.GetId(IDKenner._intBY, adr + 1);

          strLine = GpConvert.ToSection(id);
          List.Add(strLine);

          strLine = "LINK=" + GpConvert.ToHex(cmd.DpktID);
          List.Add(strLine);

          List.Add("MOD_KNG=2");
        }
      }

      cRegs = sInfo.Coils(CModSlaveRegList.SPFilter.PARAMETER);

      foreach (CModbusSlaveDpkt cmd in cRegs)
      {
        CSaGPItemParameter pPar = null;

        if (stHwAccel != null)
        {
          IDpData iData = stHwAccel.dpInfo.GetTabInfoObject(cmd.DpktID) as IDpData;

          if ((iData != null) && (iData.Value is CSaGPItemParameter))
            pPar = (CSaGPItemParameter)iData.Value;
        }
        else
          pPar = m_prjProject.FbCfg.PARA.GetParameter(cmd.DpktID);

        strLine = pPar.Eigenschaften;

        if (cmd.ItemNum == 0)
        {
          // For coil parameters the TYP2 check sits inside each branch, after the parameter
          // lookup, rather than at the top of the loop.
          if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP2)
            continue;

          adr = cmd.Register;
          id = m_objIdMgr.GetId(IDKenner._intBY, adr);

          strLine = GpConvert.ToSection(id);
          List.Add(strLine);

          strLine = "LINK=" + GpConvert.ToHex(cmd.DpktID);
          List.Add(strLine);

          if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP1)
          { //high bw
            List.Add("MOD_KNG=1");

            id = m_objIdMgr.GetId(IDKenner._intBY, adr + 1);

            strLine = GpConvert.ToSection(id);
            List.Add(strLine);

            strLine = "LINK=" + GpConvert.ToHex(cmd.DpktID);
            List.Add(strLine);

            List.Add("MOD_KNG=2");
          }
        }
        else if (cmd.ItemNum > 1)
          continue;
        else
        {
          if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP2)
            continue;

          if (!(pPar is CSaGPItemListenParameter))
            continue;

          CSaGPItemListenParameter pListPar = (CSaGPItemListenParameter)pPar;
          TabParaField tab = pListPar.WerteFeld;

          adr = cmd.Register;
          for (uint j = 1; j <= tab.Count; j++, adr++)
          {
            TabParaFieldItem pItem = tab[j] as TabParaFieldItem;

            id = m_objIdMgr.GetId(IDKenner._intBY, adr);

            strLine = GpConvert.ToSection(id);
            List.Add(strLine);

            strLine = "LINK=" + GpConvert.ToHex(pItem.ItemId);
            List.Add(strLine);

            if (cmd.Erw == CModbusSlaveDpkt.DPErw.TYP1)
            { //high bw
              List.Add("MOD_KNG=1");

              id = m_objIdMgr.GetId(IDKenner._intBY, ++adr);

              strLine = GpConvert.ToSection(id);
              List.Add(strLine);

              strLine = "LINK=" + GpConvert.ToHex(pItem.ItemId);
              List.Add(strLine);

              List.Add("MOD_KNG=2");
            }
          }
        }
      }

      // Sched sections have only the ID and the LINK, with no TYP1/TYP2 pairing and no scaling.
      foreach (CModbusSlaveDpkt cmd in sRegs)
      {
        adr = cmd.Register;
        id = m_objIdMgr.GetId(IDKenner._intDE, adr);

        strLine = GpConvert.ToSection(id);
        List.Add(strLine);

        strLine = "LINK=" + GpConvert.ToHex(cmd.DpktID);
        List.Add(strLine);
      }
    }


    /// <summary>
    /// Appends four lines (MOD_DPNR_UG, MOD_DPNR_OG, MOD_ID_UG and MOD_ID_OG) that map the raw
    /// register range onto the presented value range. Nothing is added for an unscaled,
    /// non-negative value.
    /// </summary>
    void AddSkal(CModbusSlaveDpkt.DPErw a_Typ, String a_strProp, SaProperty a_prop, StrList List)
    {
      try
      {
        string ModbusSkal = a_prop.GetItemValue("ModbusSkal");
        // An empty or "0" scale factor is treated as 1, meaning no scaling.
        if (ModbusSkal == "0" || ModbusSkal == "") ModbusSkal = "1";

        string Min_Pres_Value = a_prop.GetItemValue("Min_Pres_Value");
        decimal Min = GpConvert.ToDecimal(Min_Pres_Value);
        // With factor 1 and a non-negative minimum, the default raw range already fits, so no
        // bounds are written.
        if (ModbusSkal == "1" && Min >= 0) return;

        decimal Skal = GpConvert.ToDecimal(ModbusSkal);
        int iRundUm = 0;
        // The number of decimal places follows the factor: 10 gives 1, 100 gives 2, 1000 gives 3,
        // and any other factor of 1 or more (1 included, when the minimum is negative) gives 3. A
        // factor below 1 gives 0.
        if ( Skal < 1 )
          iRundUm = 0;
        else
        {
          switch (ModbusSkal)
          {
            case "10": iRundUm = 1; break;
            case "100": iRundUm = 2; break;
            case "1000": iRundUm = 3; break;
            default: iRundUm = 3; break;
          }
        }

        string Max_Pres_Value = a_prop.GetItemValue("Max_Pres_Value");
        decimal Max;

        Max = 0;

        string SkalUg = "0";
        string SkalOg = "65535";

        // A negative minimum switches from the unsigned 16-bit range to the signed one.
        if (Min < 0)
        {
          SkalUg = "-32768";
          SkalOg = "32767";
        }

        decimal SkalUgI = GpConvert.ToDecimal(SkalUg);
        decimal SkalOgI = GpConvert.ToDecimal(SkalOg);

        // The presented bounds are the raw bounds divided by the factor. For example, factor "10"
        // with minimum -5 gives MOD_ID_UG=-3276.8 and MOD_ID_OG=3276.7.
        Min = (SkalUgI / Skal);
        Min_Pres_Value = Math.Round(Min, iRundUm).ToString();

        Max = SkalOgI / Skal;
        Max_Pres_Value = Math.Round(Max, iRundUm).ToString();

        // All four Add calls come after every conversion, so a SystemException caught below leaves
        // no partial scaling lines.
        List.Add("MOD_DPNR_UG=" + SkalUg);
        List.Add("MOD_DPNR_OG=" + SkalOg);
        List.Add("MOD_ID_UG=" + Min_Pres_Value);
        List.Add("MOD_ID_OG=" + Max_Pres_Value);
      }
      catch (SystemException) { return; }
    }

    #endregion modbus slave tools ...
  }
}
