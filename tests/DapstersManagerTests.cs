/*
 * Runs DapstersManager against a sample dapster built from Data/Sample.cs, installed as
 * Dapsters/Sample.cs beside the add-on DLL and registered as ID 1001, version 1.0.0. Most tests
 * start through StartWithSample, then check either the dapster's return values or the lines its
 * methods print to the captured console. Work that ends on other threads or in the helper is
 * awaited with WaitFor. The update tests serve the list and zips from a local HTTP listener.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using CSharpDapsters;
using Ionic.Zip;
using Xunit;

// The add-on keeps static state and real folders beside its DLL: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DapstersManagerTests
{
  private static readonly string AddonFolder = Path.GetDirectoryName(typeof(DapstersManager).Assembly.Location);
  private static readonly string DapstersFolder = Path.Combine(AddonFolder, "Dapsters");
  private static readonly string SamplePath = Path.Combine(DapstersFolder, "Sample.cs");
  private static StringWriter Output;

  // The test dapster's source, answering for Site instead of "sample.example".
  private static string SampleSource(string Site)
  {
    // Changing the site changes the source text, so BuildDapster hashes it to a new DLL name and
    // compiles it again rather than reusing the loaded assembly.
    return File.ReadAllText(Path.Combine(AddonFolder, "Data", "Sample.cs")).Replace("sample.example", Site);
  }

  private static void InstallSample(string Site)
  {
    Directory.CreateDirectory(DapstersFolder);
    File.WriteAllText(SamplePath, SampleSource(Site));
  }

  private static void CaptureConsole()
  {
    Output = new StringWriter();
    Console.SetOut(Output);
  }

  /// <summary>
  /// Polls every 50 ms for up to 60 seconds, then asserts once more with the captured output as the
  /// failure message, so a timeout shows what the add-on traced.
  /// </summary>
  private static void WaitFor(Func<bool> Condition)
  {
    Stopwatch Watch = Stopwatch.StartNew();
    while (!Condition() && Watch.Elapsed < TimeSpan.FromSeconds(60))
    {
      Thread.Sleep(50);
    }
    Assert.True(Condition(), Output.ToString());
  }

  // Starts the add-on as the host does: registers the dapster, then loads all.
  private static DapstersManager StartWithSample()
  {
    InstallSample("sample.example");
    CaptureConsole();
    DapstersManager Manager = new DapstersManager();
    // The last argument false only registers the dapster; LoadDapsters then loads it, and the wait
    // covers loading that ends after it returns.
    Assert.True(Manager.LoadDapster("1001", SamplePath, "1.0.0", false));
    Assert.True(Manager.LoadDapsters());
    WaitFor(() => Manager.IsUseInVerify("1001"));
    return Manager;
  }

  [Fact]
  public void StartMakesTheIconsFolder()
  {
    string Icons = Path.Combine(DapstersFolder, "Icons");
    if (Directory.Exists(Icons))
    {
      Directory.Delete(Icons);
    }
    new DapstersManager();
    // The constructor alone is expected to create the Icons folder.
    Assert.True(Directory.Exists(Icons));
  }

  [Fact]
  public void RegisteredDapstersLoadAndOneMoreLoadsAtOnce()
  {
    DapstersManager Manager = StartWithSample();
    Assert.False(Manager.LoadDapster("1002", Path.Combine(DapstersFolder, "Missing.cs"), "1.0.0", true));

    Assert.True(Manager.LoadDapster("1002", SamplePath, "1.0.0", true));
    Assert.True(Manager.IsRelevant("1002", "http://sample.example/f/1"));

    string Broken = Path.Combine(Path.GetTempPath(), "Broken.cs");
    File.WriteAllText(Broken, "public class Broken { int }");
    Assert.False(Manager.LoadDapster("1003", Broken, "1.0.0", true));
    // Each compiler error is traced as "LoadDapster", the source path and the error, so the path
    // prefix is enough to find it.
    Assert.Contains("TraceLog: LoadDapster " + Broken, Output.ToString());
  }

  [Fact]
  public void ReloadRunsTheChangedSource()
  {
    DapstersManager Manager = StartWithSample();
    InstallSample("other.example");
    // The rewritten source hashes differently, so reloading builds and runs a new DLL, and the old
    // site stops matching.
    DapstersManager.ReloadDapsters();
    Assert.True(Manager.IsRelevant("1001", "http://other.example/f/1"));
    Assert.False(Manager.IsRelevant("1001", "http://sample.example/f/1"));
  }

  [Fact]
  public void IsRelevantIsTheDapstersAnswer()
  {
    DapstersManager Manager = StartWithSample();
    Assert.True(Manager.IsRelevant("1001", "http://sample.example/f/1"));
    Assert.False(Manager.IsRelevant("1001", "http://elsewhere.example/f/1"));
    // The ID has a letter O, not a zero, so no dapster is found.
    Assert.False(Manager.IsRelevant("1O01", "http://sample.example/f/1"));
    // Sample's IsRelevant throws on a null URL; the manager must turn that into false.
    Assert.False(Manager.IsRelevant("1001", null));
  }

  [Fact]
  public void FlagsAreTheDapsters()
  {
    DapstersManager Manager = StartWithSample();
    Assert.True(Manager.IsUseInVerify("1001"));
    // Sample defines no IsUseInTrigger, so a missing method answers false.
    Assert.False(Manager.IsUseInTrigger("1001"));
    Assert.True(Manager.IsSkipLinksInSite("1001"));
  }

  [Fact]
  public void RequestFileInformationReachesTheDapster()
  {
    DapstersManager Manager = StartWithSample();
    Assert.True(Manager.RequestFileInformation("1001", "http://sample.example/f/1", "R7", "C9", "http://ref.example/"));
    // The arguments are passed on in another order: the call gives R7 and C9 before the referrer,
    // and Sample prints the referrer before C9.
    WaitFor(() => Output.ToString().Contains("Sample.RequestFileInformation(http://sample.example/f/1, R7, http://ref.example/, C9)"));
  }

  [Fact]
  public void DownloadsReachTheDapster()
  {
    DapstersManager Manager = StartWithSample();
    Assert.True(Manager.DownloadFree("1001", 5, "http://sample.example/f/1", 2, "data", "ref", "caller", "more"));
    Assert.True(Manager.DownloadPremium("1001", 6, "http://sample.example/f/1", "bob", "pw", 2, "data", "ref", "caller", "more", "extra"));
    Assert.True(Manager.Download("1001", 7, "http://sample.example/f/1", 2, "data", "ref", "caller", "more", "<acc/>"));
    WaitFor(() => Output.ToString().Contains("Sample.DownloadFree(5, http://sample.example/f/1, 2, data, ref, caller, more)"));
    WaitFor(() => Output.ToString().Contains("Sample.DownloadPremium(6, http://sample.example/f/1, bob, pw, 2, data, ref, caller, more, extra)"));
    WaitFor(() => Output.ToString().Contains("Sample.Download(7, http://sample.example/f/1, 2, data, ref, caller, more, <acc/>)"));
  }

  [Fact]
  public void AccountsAreTheDapsters()
  {
    DapstersManager Manager = StartWithSample();
    // Premium is True because "secret" has 6 characters, more than 3; an unregistered ID gives an
    // empty string.
    Assert.Equal("<Account><User>bob</User><Premium>True</Premium></Account>", Manager.GetAccountInfo("1001", "bob", "secret"));
    Assert.Equal("", Manager.GetAccountInfo("1002", "bob", "secret"));
    Assert.True(Manager.LogoutAccount("1001", "bob", "secret", "<x/>"));
    Assert.Contains("Sample._LogoutAccount(bob, secret, <x/>)", Output.ToString());
  }

  [Fact]
  public void InvokeDapsterRunsInTheHelper()
  {
    DapstersManager Manager = StartWithSample();
    string Result = null;
    Assert.True(Manager.InvokeDapster(SamplePath, "Greet", "<n>World</n>", ref Result, false));
    Assert.StartsWith("Hello World from ", Result);
    // Greet ends its answer with the id of the process it ran in, which must differ from this
    // test's own, proving that it ran in the helper.
    Assert.NotEqual(Process.GetCurrentProcess().Id.ToString(), Result.Substring("Hello World from ".Length));
  }

  [Fact]
  public void InvokeDapsterAsyncRunsInTheHelper()
  {
    DapstersManager Manager = StartWithSample();
    string Written = Path.Combine(Path.GetTempPath(), "Sample.Greet.txt");
    // A file left from an earlier run would let the wait pass at once, so it is removed first.
    File.Delete(Written);
    Assert.True(Manager.InvokeDapsterAsync(SamplePath, "Greet", "<n>Async</n>", false));
    // The async call returns no result, so the file Greet writes is the only sign that it ran.
    WaitFor(() => File.Exists(Written) && File.ReadAllText(Written).StartsWith("Hello Async from "));
  }

  [Fact]
  public void InvokeDapsterOfAMissingFunctionIsFalse()
  {
    DapstersManager Manager = StartWithSample();
    string Result = "unchanged";
    // The helper finds no such method and returns 0, which the manager reports as false.
    Assert.False(Manager.InvokeDapster(SamplePath, "Missing", "<n>World</n>", ref Result, false));
  }

  [Fact]
  public void IsMshtmlInstalledFindsTheInteropBesideTheAddon()
  {
    string Mshtml = Path.Combine(AddonFolder, "Microsoft.mshtml.dll");
    File.Delete(Mshtml);
    Assert.False(DapstersManager.IsMshtmlInstalled());
    // An empty file is enough: only its presence beside the add-on is checked.
    File.WriteAllText(Mshtml, "");
    Assert.True(DapstersManager.IsMshtmlInstalled());
    File.Delete(Mshtml);
  }

  // Serves the update list and the zips on the address that CSharpDapsters.dll.config names.
  private static List<string> ServeUpdate(string DapsterVersion)
  {
    string List = "<CSharpDapstersUpdate><Dapsters><Dapster><ID>1001</ID><Name>Sample</Name><SourceFileName>Sample.cs</SourceFileName>"
      + "<Version>" + DapsterVersion + "</Version><Download>http://localhost:8002/Sample.zip</Download></Dapster></Dapsters>"
      + "<DapsterTools><Version>1.0.0.0</Version><Download>http://localhost:8002/Tools.zip</Download></DapsterTools></CSharpDapstersUpdate>";
    Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    Files["/CSharpDapstersUpdate.xml"] = System.Text.Encoding.UTF8.GetBytes(List);
    Files["/Sample.zip"] = Zip("Sample.cs", SampleSource("updated.example"));
    Files["/Tools.zip"] = Zip("DapsterTools.dll", "tools");
    // Removing an earlier DapsterTools update lets WaitForToolsUpdate see only the one this run
    // writes.
    File.Delete(Path.Combine(AddonFolder, "DapsterTools_Update.dll"));

    List<string> Requested = new List<string>();
    HttpListener Listener = new HttpListener();
    Listener.Prefixes.Add("http://localhost:8002/");
    Listener.Start();
    new Thread(() =>
    {
      // At most three requests are served, and the loop ends after Tools.zip: with a newer version
      // these are the list, Sample.zip and Tools.zip; with an equal one, only the list and
      // Tools.zip.
      for (int i = 0; i < 3; i++)
      {
        HttpListenerContext Context = Listener.GetContext();
        lock (Requested)
        {
          Requested.Add(Context.Request.Url.AbsolutePath);
        }
        byte[] Body = Files[Context.Request.Url.AbsolutePath];
        Context.Response.ContentLength64 = Body.Length;
        Context.Response.OutputStream.Write(Body, 0, Body.Length);
        Context.Response.Close();
        if (Context.Request.Url.AbsolutePath == "/Tools.zip")
        {
          break;
        }
      }
      Listener.Close();
    }).Start();
    return Requested;
  }

  private static byte[] Zip(string Name, string Content)
  {
    using (ZipFile Zip = new ZipFile())
    using (MemoryStream Stream = new MemoryStream())
    {
      Zip.AddEntry(Name, System.Text.Encoding.UTF8.GetBytes(Content));
      Zip.Save(Stream);
      return Stream.ToArray();
    }
  }

  // Waits until the update thread has saved the DapsterTools update, its last step.
  private static void WaitForToolsUpdate(List<string> Requested)
  {
    FileInfo ToolsUpdate = new FileInfo(Path.Combine(AddonFolder, "DapsterTools_Update.dll"));
    WaitFor(() => { lock (Requested) { return Requested.Contains("/Tools.zip"); } });
    // The length 5 is that of the content "tools" zipped by ServeUpdate, so a partly written file
    // does not count.
    WaitFor(() => { ToolsUpdate.Refresh(); return ToolsUpdate.Exists && ToolsUpdate.Length == "tools".Length; });
  }

  [Fact]
  public void CheckForUpdateInstallsANewerDapster()
  {
    DapstersManager Manager = StartWithSample();
    List<string> Requested = ServeUpdate("1.0.1");
    Assert.True(Manager.CheckForUpdate());
    // The update runs on a thread, so CheckForUpdate returns true at once and the reload is
    // awaited.
    WaitFor(() => Manager.IsRelevant("1001", "http://updated.example/f/1"));
    Assert.Contains("updated.example", File.ReadAllText(SamplePath));
    WaitForToolsUpdate(Requested);
  }

  [Fact]
  public void CheckForUpdateLeavesAVersionThatIsNotNewer()
  {
    DapstersManager Manager = StartWithSample();
    List<string> Requested = ServeUpdate("1.0.0");
    Assert.True(Manager.CheckForUpdate());
    WaitForToolsUpdate(Requested);
    // Version 1.0.0 is not newer than the registered 1.0.0, so the dapster zip is never requested.
    Assert.DoesNotContain("/Sample.zip", Requested);
    Assert.True(Manager.IsRelevant("1001", "http://sample.example/f/1"));
  }

  [Fact]
  public void CheckForUpdateWithNoServerTracesTheFailure()
  {
    DapstersManager Manager = StartWithSample();
    // Nothing serves the update address here, so downloading the list fails and the update thread
    // traces the exception.
    Assert.True(Manager.CheckForUpdate());
    WaitFor(() => Output.ToString().Contains("TraceLog: ThreadCheckForUpdate exception: "));
  }
}
