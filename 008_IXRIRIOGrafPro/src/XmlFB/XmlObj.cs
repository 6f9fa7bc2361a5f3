using System;

namespace IXRIRIO.GrafPro.XmlFB
{
    /// <summary>
    /// Const values are copied into calling assemblies at compile time, so changing a number needs
    /// every user rebuilt. All ids here lie above 400000.
    /// </summary>
    public struct XmlObj  
    {
        public const int Comment = 400001;
        public const int Grafik = 400002;
        public const int Rtf = 400003;

        /// <summary>
        /// MV QV-Object Open I
        /// </summary>
        public const int QvQuelle = 400100;
        /// <summary>
        /// MV QV-Object Open O
        /// </summary>
        public const int QvZiel = 400101;
        /// <summary>
        /// MODBUS READ Func.
        /// </summary>
        public const int ModbusFromReg = 400200;
        /// <summary>
        /// MODBUS WRITE Func.
        /// </summary>
        public const int ModbusToReg = 400201;
        public const int Zeitprogramm = 400300;
        public const int ExternQuelle = 400400;
        public const int ExternZiel = 400401;
    }
    /// <summary>
    /// Wird nur zum Bahndlen des
    /// Kommunikationstyp für den
    /// Verknüpfungsdesigner benötigt.
    /// </summary>
    public enum XmlPortUse
    {
        /// <summary>
        /// Explicit values; keep them stable.
        /// </summary>
        Extern  = 0,
        Intern  = 1,
        Free    = Extern
    }
}
