/*
 * Defines the contract that DapstersManager hosts on a named-pipe endpoint, served by
 * DAPInterfaceServer. Callers use it to report download progress, errors, waits, captchas, account
 * data and log text. It also defines a callback contract for calls going the other way.
 */
using System.ServiceModel;

namespace CSharpDapsters
{
  /// <summary>
  /// Naming IDAPInterfaceCallback lets the service call Start back on a connected client over the
  /// same channel.
  /// </summary>
  [ServiceContract(CallbackContract = typeof(IDAPInterfaceCallback))]
  public interface IDAPInterface
  {
    [OperationContract]
    string GetTempFilePath(string p);

    [OperationContract]
    void DownloadBlocked(uint DownloadID, string ErrorReason, int TimeToRetry);

    [OperationContract]
    void DownloadError(uint DownloadID, uint DapsterErr, string ErrorReason, int TimeToRetry);

    [OperationContract]
    void UpdateDownloadStatus(uint DownloadID, string StatusText);

    [OperationContract]
    bool IsDownloadActive(uint DownloadID);

    [OperationContract]
    void UpdateAccountInfo(string m_DapsterID, string XmlAcc);

    [OperationContract]
    void UpdateDownloadWaitTime(uint DownloadID, int WaitTime);

    [OperationContract]
    void UpdateDownloadInfo(uint DownloadID, string XmlString);

    [OperationContract]
    void RequestUrlXml(string p);

    [OperationContract]
    void SendFileInformation(string InfoXML);

    /// <summary>
    /// Because Code is ref, the reply carries the updated string back to the caller along with the
    /// int result.
    /// </summary>
    [OperationContract]
    int HandleCaptcha(uint DownloadID, string ImagePath, ref string Code, bool bEnableReloadImage);

    [OperationContract]
    void SendBrowserSnapshot(string SnapshotXml);

    [OperationContract]
    void ReportToServer(string XmlString);

    [OperationContract]
    void TraceLog(string p);

    [OperationContract]
    void PremiumRequired(uint DownloadID, string ErrorDescription, int PremType, int TimeToRetry);
  }

  public interface IDAPInterfaceCallback
  {
    /// <summary>
    /// With IsOneWay set, the caller does not wait for a reply, so the operation must return void.
    /// </summary>
    [OperationContract(IsOneWay = true)]
    void Start(string parameters);
  }
}
