/*
 * Checks that each IDAPInterface call on DAPInterfaceServer is echoed to standard output, that
 * GetTempFilePath resolves under the temp folder, that a download stops being active after an
 * error, block or premium report, and that captcha codes are read from standard input.
 */
using System;
using System.IO;
using CSharpDapsters;
using Xunit;

public class DAPInterfaceServerTests
{
  [Fact]
  public void PluginCallsReachTheHost()
  {
    StringWriter Output = new StringWriter();
    Console.SetOut(Output);
    IDAPInterface Server = new DAPInterfaceServer();
    Server.RequestUrlXml("<u/>");
    Server.UpdateDownloadInfo(3, "<i/>");
    Server.UpdateAccountInfo("1001", "<a/>");
    Server.SendFileInformation("<f/>");
    Server.ReportToServer("<r/>");
    Server.SendBrowserSnapshot("<s/>");
    Server.UpdateDownloadStatus(3, "waiting");
    Server.UpdateDownloadWaitTime(3, 30);
    Server.TraceLog("hello");
    Assert.Equal(Path.Combine(Path.GetTempPath(), "x.tmp"), Server.GetTempFilePath("x.tmp"));
    Assert.True(Server.IsDownloadActive(3));
    Server.DownloadError(3, 2, "gone", 60);
    Assert.False(Server.IsDownloadActive(3));
    Server.DownloadBlocked(4, "blocked", 60);
    Assert.False(Server.IsDownloadActive(4));
    Server.PremiumRequired(5, "premium", 1, 60);
    Assert.False(Server.IsDownloadActive(5));

    // Two lines: "ab12" comes back as the code with 1, then the empty line makes the second call
    // return 0.
    Console.SetIn(new StringReader("ab12\n\n"));
    string Code = null;
    Assert.Equal(1, Server.HandleCaptcha(3, "/tmp/c.png", ref Code, true));
    Assert.Equal("ab12", Code);
    Assert.Equal(0, Server.HandleCaptcha(3, "/tmp/c.png", ref Code, false));

    string[] Expected = { "RequestUrlXml: <u/>", "UpdateDownloadInfo: 3 <i/>", "UpdateAccountInfo: 1001 <a/>", "SendFileInformation: <f/>",
      "ReportToServer: <r/>", "SendBrowserSnapshot: <s/>", "UpdateDownloadStatus: 3 waiting", "UpdateDownloadWaitTime: 3 30",
      "TraceLog: hello", "GetTempFilePath: x.tmp", "DownloadError: 3 2 gone 60", "DownloadBlocked: 4 blocked 60",
      "PremiumRequired: 5 premium 1 60", "HandleCaptcha: 3 /tmp/c.png True" };
    // Contains checks only that each line is present, not their order.
    foreach (string Line in Expected)
    {
      Assert.Contains(Line, Output.ToString());
    }
  }
}
