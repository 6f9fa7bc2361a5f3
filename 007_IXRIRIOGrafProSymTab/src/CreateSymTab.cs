/*
 * Converts symbol tables between SaPropertyList and binary form, using SymTabStatic6610 for static
 * tables in both directions and SymTabDynamic6610 for dynamic tables from binary. Each method
 * builds its own converter, passes the result variable by ref, and returns the converter's success
 * flag. Static conversions report failure by wrapping LastError in a GPException, logging it and
 * showing an error box. The dynamic conversion instead returns the error text and an empty list.
 */
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro.SymTab.Build;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using IXRIRIO.E33_Utils.Timer;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.SymTab
{
    public class CreateSymTab
    {
        /// <summary>
        /// bData always receives binary1, even on failure, where it holds null unless the converter
        /// assigned it, so callers must check the return value first.
        /// </summary>
        public static bool ConvertStaticSymTabToBin(out string strInfo, out List<string> listDiff, out byte[] bData, SaPropertyList listIn, Encoding enc)
        {
            // strInfo stays empty and listDiff stays null on every path through this method.
            strInfo = "";
            listDiff = null;

            Stopwatch watch = new Stopwatch();
            bool bOk = false, bErr = false;
            byte[] binary1 = null, binary2 = null;

            watch.Start();
            SymTabStatic6610 symTabStatic = new SymTabStatic6610();
            bOk = symTabStatic.ConvertToBin(ref binary1, listIn);
            string strSplit = watch.GetSplitTimeInMilliseconds().ToString("f3") + " ms";

            if (!bOk)
            {
                // Meldung im EventLog und MessageBox
                GPException ex = GPException.CastException(symTabStatic.LastError, "SymTab-Erzeugung BACnet fehlgeschlagen!");                
                // The error is written to the event log with the current method and then shown to
                // the user.
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), ex);
                SaErrorMessageBox.DisplayError(ex);                
            }

            bData = binary1;            
            return bOk;
        }

        /// <summary>
        /// listOut always receives list1, even on failure, where it holds null unless ConvertToGPro
        /// set it.
        /// </summary>
        public static bool ConvertStaticSymTabToGP(List<string> listDiff, out SaPropertyList listOut, byte[] bData)
        {            
            Stopwatch watch = new Stopwatch();
            bool bOk = false, bErr = false;
            SaPropertyList list1 = null, list2 = null;

            watch.Start();
            SymTabStatic6610 symTabStatic = new SymTabStatic6610();
            bOk = symTabStatic.ConvertToGPro(ref list1, bData);
            string strSplit = watch.GetSplitTimeInMilliseconds().ToString("f3") + " ms";

            if (!bOk)
            {
                // Meldung im EventLog und MessageBox
                GPException ex = GPException.CastException(symTabStatic.LastError, "Binärkkonvertierung SymTab fehlgeschlagen!");
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), ex);
                SaErrorMessageBox.DisplayError(ex);   
            }

            listOut = list1;
            return bOk;
        }        

        
        /// <summary>
        /// Failure here is not logged or displayed.
        /// </summary>
        public static bool ConvertDynamicSymTabToGP(out string strLastErrorText, out SaPropertyList listOut, byte[] bData)
        {
            strLastErrorText = "";
            Stopwatch watch = new Stopwatch();
            bool bOk = false;
            SaPropertyList list1 = null;

            watch.Start();
            SymTabDynamic6610 symTabStatic = new SymTabDynamic6610();
            bOk = symTabStatic.ConvertToGPro( ref list1, bData);
            string strSplit = watch.GetSplitTimeInMilliseconds().ToString("f3") + " ms";

            if (!bOk)
            {
                // This relies on the converter setting LastError whenever ConvertToGPro returns
                // false.
                strLastErrorText = symTabStatic.LastError.Message;
                // Callers get an empty list rather than null or a partial result.
                listOut = new SaPropertyList();                
            }
            else
            listOut = list1;
                       

            return bOk;

        }
        
    }
}
