// Stand-in for the host download manager's own DAPInterface object, which can't be had here:
// each call prints one line with its name and arguments; captcha codes are read from standard input.
using System;
using System.Collections.Generic;
using System.IO;

public class DAPInterface
{
  private static HashSet<uint> EndedDownloads = new HashSet<uint>();

  public DAPInterface()
  {
  }

  private static void Print(string Name, params object[] Args)
  {
    Console.WriteLine(Name + ": " + string.Join(" ", Args));
  }

  public void RequestUrlXml(string p) { Print("RequestUrlXml", p); }

  public void UpdateDownloadInfo(uint DownloadID, string XmlString) { Print("UpdateDownloadInfo", DownloadID, XmlString); }

  public void UpdateAccountInfo(string m_DapsterID, string XmlAcc) { Print("UpdateAccountInfo", m_DapsterID, XmlAcc); }

  public void SendFileInformation(string InfoXML) { Print("SendFileInformation", InfoXML); }

  public void ReportToServer(string XmlString) { Print("ReportToServer", XmlString); }

  public void SendBrowserSnapshot(string SnapshotXml) { Print("SendBrowserSnapshot", SnapshotXml); }

  public void DownloadBlocked(uint DownloadID, string ErrorReason, int TimeToRetry)
  {
    Print("DownloadBlocked", DownloadID, ErrorReason, TimeToRetry);
    EndedDownloads.Add(DownloadID);
  }

  public void DownloadError(uint DownloadID, uint DapsterErr, string ErrorReason, int TimeToRetry)
  {
    Print("DownloadError", DownloadID, DapsterErr, ErrorReason, TimeToRetry);
    EndedDownloads.Add(DownloadID);
  }

  public void PremiumRequired(uint DownloadID, string ErrorDescription, int PremType, int TimeToRetry)
  {
    Print("PremiumRequired", DownloadID, ErrorDescription, PremType, TimeToRetry);
    EndedDownloads.Add(DownloadID);
  }

  public void UpdateDownloadStatus(uint DownloadID, string StatusText) { Print("UpdateDownloadStatus", DownloadID, StatusText); }

  public void UpdateDownloadWaitTime(uint DownloadID, int WaitTime) { Print("UpdateDownloadWaitTime", DownloadID, WaitTime); }

  public bool IsDownloadActive(uint DownloadID)
  {
    Print("IsDownloadActive", DownloadID);
    return !EndedDownloads.Contains(DownloadID);
  }

  public int HandleCaptcha(uint DownloadID, string ImagePath, ref string Code, bool bEnableReloadImage)
  {
    Print("HandleCaptcha", DownloadID, ImagePath, bEnableReloadImage);
    Code = Console.ReadLine();
    return string.IsNullOrEmpty(Code) ? 0 : 1;
  }

  public string GetTempFilePath(string p)
  {
    Print("GetTempFilePath", p);
    return Path.Combine(Path.GetTempPath(), p);
  }

  public void TraceLog(string p) { Print("TraceLog", p); }
}
