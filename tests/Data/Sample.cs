// A small dapster for the tests: its methods print what they were called with.
// It has no IsUseInTrigger, and its IsRelevant throws on a null URL: both must answer false.
using System;
using System.Xml;

public class Sample
{
  private static void Print(string Name, params object[] Args)
  {
    Console.WriteLine("Sample." + Name + "(" + string.Join(", ", Args) + ")");
  }

  public bool IsRelevant(string URL, object a, object b) { return URL.Contains("sample.example"); }
  public bool IsUseInVerify() { return true; }
  public bool IsSkipLinksInSite() { return true; }

  public void RequestFileInformation(string URL, string RequestID, string Referrer, string CallerID, object x)
  {
    Print("RequestFileInformation", URL, RequestID, Referrer, CallerID);
  }

  public void DownloadFree(uint DownloadID, string URL, int FileIndex, string DapsterData, string Referrer, string CallerID, string MoreData, object x)
  {
    Print("DownloadFree", DownloadID, URL, FileIndex, DapsterData, Referrer, CallerID, MoreData);
  }

  public void DownloadPremium(uint DownloadID, string URL, string Username, string Password, int FileIndex, string DapsterData, string Referrer, string CallerID, string MoreData, string AccountExtraData, object x)
  {
    Print("DownloadPremium", DownloadID, URL, Username, Password, FileIndex, DapsterData, Referrer, CallerID, MoreData, AccountExtraData);
  }

  public void Download(uint DownloadID, string URL, int FileIndex, string DapsterData, string Referrer, string CallerID, string MoreData, string AccountInfoXml, object x)
  {
    Print("Download", DownloadID, URL, FileIndex, DapsterData, Referrer, CallerID, MoreData, AccountInfoXml);
  }

  public string _GetAccountInfo(string Username, string Password, object x)
  {
    return "<Account><User>" + Username + "</User><Premium>" + (Password.Length > 3) + "</Premium></Account>";
  }

  public void _LogoutAccount(string Username, string Password, string ExtraData, object x)
  {
    Print("_LogoutAccount", Username, Password, ExtraData);
  }

  // Run in DapsterHelper.exe: answers from the XML it is given and from which process it ran in.
  public string Greet(string XmlParams)
  {
    XmlDocument Doc = new XmlDocument();
    Doc.LoadXml(XmlParams);
    string Result = "Hello " + Doc.DocumentElement.InnerText + " from " + System.Diagnostics.Process.GetCurrentProcess().Id;
    System.IO.File.WriteAllText(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Sample.Greet.txt"), Result);
    return Result;
  }
}
