using System;

namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// One command on its way to a station and back. Result stays null until the station answered or
  /// the command failed.
  /// </summary>
  internal class Transaction
  {
    internal ulong TN;
    internal uint Station;
    internal uint Ticks;
    internal uint TypData;
    internal byte[] Data;
    internal int Timeout;     // ms to wait for the answer, per attempt
    internal int Attempts;
    internal volatile TcpProtData Result = null;
    internal Action<Transaction> OnDone = null;
  }
}
