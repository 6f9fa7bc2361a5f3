namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// Receives the status of the stations a status manager advises. Called from the connection
  /// threads after every status request; bStatusChanged is false when status and status text are
  /// the same as last time.
  /// </summary>
  public interface IStatusManagerNotify
  {
    void StatusManagerNotify(uint uiStation, TcpProtData.Status StatusData, bool bStatusChanged);
  }
}
