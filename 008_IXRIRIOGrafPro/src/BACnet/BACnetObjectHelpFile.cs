/*
 * Maps a BACnet object kind to the translated file name of its PDF documentation. The uint
 * overload first turns an object id into an IDKenner through the global id manager. It then hands
 * that kind to the IDKenner overload, which looks up one fixed translation key per kind. Both
 * overloads return an empty string when no name applies.
 */
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.BACnet
{
    public class BACnetObjectHelpFile
    {
        #region "static functions"
        public static string GetFileNamePDF(uint uiIdBACnet)
        {
            // Globals.IdMgr is used only when it implements ISaIdMgr; any other manager, or none
            // at all, gives an empty string without looking at the id.
            var idMgr = Globals.IdMgr as ISaIdMgr;
            // KennerFromID decides the object kind for the id; a kind without a key then ends in
            // the empty result of the overload below.
            if(idMgr!=null)
                return GetFileNamePDF(idMgr.KennerFromID(uiIdBACnet));
            return "";
        }
        public static string GetFileNamePDF(IDKenner kenner)
        {
            // Seventeen kinds each have their own key under DokuBACnet, and the translated text of
            // that key is the file name returned.
            if (kenner == IDKenner.BACnetAnalogValue)
                return LangUtils.Translate("DokuBACnet.AnalogValue");
            else if (kenner == IDKenner.BACnetAnalogInput)
                return LangUtils.Translate("DokuBACnet.AnalogInput");
            else if (kenner == IDKenner.BACnetAnalogOutput)
                return LangUtils.Translate("DokuBACnet.AnalogOutput");
            else if (kenner == IDKenner.BACnetBinaryValue)
                return LangUtils.Translate("DokuBACnet.BinaryValue");
            else if (kenner == IDKenner.BACnetBinaryInput)
                return LangUtils.Translate("DokuBACnet.BinaryInput");
            else if (kenner == IDKenner.BACnetBinaryOutput)
                return LangUtils.Translate("DokuBACnet.BinaryOutput");
            else if (kenner == IDKenner.BACnetMultistateValue)
                return LangUtils.Translate("DokuBACnet.MultistateValue");
            else if (kenner == IDKenner.BACnetMultistateInput)
                return LangUtils.Translate("DokuBACnet.MultistateInput");
            else if (kenner == IDKenner.BACnetMultistateOutput)
                return LangUtils.Translate("DokuBACnet.MultistateOutput");
            else if (kenner == IDKenner.BACnetDevice)
                return LangUtils.Translate("DokuBACnet.Device");
            else if (kenner == IDKenner.BACnetLoop)
                return LangUtils.Translate("DokuBACnet.Loop");
            else if (kenner == IDKenner.BACnetCalendar)
                return LangUtils.Translate("DokuBACnet.Calendar");
            else if (kenner == IDKenner.BACnetSchedule)
                return LangUtils.Translate("DokuBACnet.Schedule");
            else if (kenner == IDKenner.BACnetTrendlog)
                return LangUtils.Translate("DokuBACnet.Trendlog");
            else if (kenner == IDKenner.BACnetPulseConverter)
                return LangUtils.Translate("DokuBACnet.PulseConverter");
            else if (kenner == IDKenner.BACnetNotificationClass)
                return LangUtils.Translate("DokuBACnet.NotificationClass");
            else if (kenner == IDKenner.BACnetEventEnrollment)
                return LangUtils.Translate("DokuBACnet.EventEnrollment");
            // Any other kind, including kinds that are not BACnet objects, yields an empty string,
            // so an empty result means no help file is known for the kind.
            return "";
        }
        #endregion "static functions"
    }//END OF CLASS BACnetObjectHelpFile
}//END OF NAMESPACE IXRIRIO.GrafPro.BACnet
