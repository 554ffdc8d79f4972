/*
 * Compiles dapster C# sources into DLLs and runs them, either loaded into this process or inside a
 * helper process reached over WCF. BuildDapster is the shared first step. LoadDapster creates an
 * object from the resulting DLL and stores it in DapstersMap, while LaunchExternalProcess passes
 * the DLL's path to the helper. ThreadLoadDapsters sets bLoadedDapsters once its scan is done, and
 * ThreadCheckForUpdate reads that flag to decide whether to reload a source it replaces. Failures
 * end in TraceLog and a false or null result.
 */
using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Xml.Serialization;
using Ionic.Zip;
using Microsoft.CSharp;

namespace CSharpDapsters
{
  public struct CBlowFish
  {
  }

  public partial class DapstersManager
  {
    private static bool LoadDapster(string CSharpPath)
    {
      string DllName = BuildDapster(CSharpPath);
      if (DllName == null)
      {
        return false;
      }

      string DapsterID;
      // InitDapstersMap is keyed by lower-cased full path; a source that was never registered
      // falls back to its dapster name as ID.
      if (!InitDapstersMap.TryGetValue(Path.GetFullPath(CSharpPath).ToLower(), out DapsterID))
      {
        DapsterID = GetDapsterName(CSharpPath);
      }

      // The created object is stored under the ID even when it is null, and the method then
      // returns false.
      object loDapster = LoadCompiledDapster(DllName).CreateInstance(GetDapsterName(CSharpPath));
      DapstersMap[DapsterID] = loDapster;
      return loDapster != null;
    }

    // Each build gets its own DLL, named by the source's hash: an assembly already loaded can't be replaced.
    private static string BuildDapster(string CSharpPath)
    {
      string Source = File.ReadAllText(CSharpPath);
      byte[] Hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Source));
      // The 16-byte hash becomes 32 hex digits without dashes, so an unchanged source maps to the
      // DLL already built and any edit gives a new name.
      string DllName = GetDapsterName(CSharpPath) + "_" + BitConverter.ToString(Hash).Replace("-", "");

      if (!File.Exists(GetDapsterDllPath(DllName)))
      {
        CompilerParameters Params = new CompilerParameters(new string[] { "System.dll", "System.Xml.dll", "System.Windows.Forms.dll", "System.ServiceModel.dll" });
        if (File.Exists(GetDapsterToolsPath()))
        {
          Params.ReferencedAssemblies.Add(GetDapsterToolsPath());
        }
        Params.OutputAssembly = GetDapsterDllPath(DllName);

        CompilerResults Results = new CSharpCodeProvider().CompileAssemblyFromSource(Params, Source);
        if (Results.Errors.HasErrors)
        {
          foreach (CompilerError Error in Results.Errors)
          {
            TraceLog("LoadDapster " + CSharpPath + ": " + Error.ToString());
          }
          return null;
        }
      }

      DllNamesMap[GetDapsterName(CSharpPath)] = DllName;
      return DllName;
    }

    // InitDapstersMap holds lower-cased paths, which a case-sensitive file system can't open: the
    // registered sources are found among the Dapsters folder's files.
    private static void ThreadLoadDapsters()
    {
      foreach (FileInfo Dapster in new DirectoryInfo(GetDapstersFolder()).GetFiles("*.*cs"))
      {
        if (InitDapstersMap.ContainsKey(Dapster.FullName.ToLower()))
        {
          LoadDapster(Dapster.FullName);
        }
      }

      // Until this is set, ThreadCheckForUpdate writes new sources without reloading them.
      bLoadedDapsters = true;
    }

    private static bool LaunchExternalProcess(string CSharpPath, string FuncName, string XmlParams, ref string Result, bool bAsync, bool bUseCompatibleView)
    {
      string DllName = BuildDapster(CSharpPath);
      if (DllName == null)
      {
        return false;
      }

      try
      {
        // Port 0 lets the system pick a free loopback port; the listener is stopped so the helper
        // can bind that port itself.
        TcpListener FreePort = new TcpListener(IPAddress.Loopback, 0);
        FreePort.Start();
        string Address = "net.tcp://localhost:" + ((IPEndPoint)FreePort.LocalEndpoint).Port + "/DapsterHelper";
        FreePort.Stop();

        ProcessStartInfo Info = new ProcessStartInfo(Path.GetFullPath(GetDapsterHelperPath()), Address + " " + bUseCompatibleView);
        Info.UseShellExecute = false;
        Info.RedirectStandardOutput = true;
        Process Helper = Process.Start(Info);
        // Blocks until the helper prints a line, so the client connects only after that.
        Helper.StandardOutput.ReadLine();

        DapsterInterfaceClient Client = new DapsterInterfaceClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress(Address));
        bool res = true;
        // An asynchronous call returns nothing, so it counts as success when nothing throws; a
        // synchronous one succeeds only on 1, with Result holding the function's return.
        if (bAsync)
        {
          Client.InvokeDapsterAsync(GetDapsterName(CSharpPath), GetDapsterDllPath(DllName), FuncName, XmlParams);
        }
        else
        {
          res = Client.InvokeDapster(GetDapsterName(CSharpPath), GetDapsterDllPath(DllName), FuncName, XmlParams, ref Result) == 1;
        }
        Client.Close();
        return res;
      }
      catch (Exception e1)
      {
        TraceLog("LaunchExternalProcess exception: " + e1.Message);
        return false;
      }
    }

    private static void ThreadCheckForUpdate()
    {
      try
      {
        string UpdateURL = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["UpdateURL"].Value;
        WebClient Client = new WebClient();
        DapstersUpdate Update = (DapstersUpdate)new XmlSerializer(typeof(DapstersUpdate)).Deserialize(new StringReader(Client.DownloadString(UpdateURL)));

        foreach (DapsterUpdateInfo Item in Update.DapsterItems ?? new DapsterUpdateInfo[0])
        {
          // Only registered IDs whose offered version compares higher through VersionToDouble are
          // updated; equal or older versions are skipped.
          if (!VersionsMap.ContainsKey(Item.DapsterID) || VersionToDouble(Item.Version) <= VersionToDouble(VersionsMap[Item.DapsterID]))
          {
            continue;
          }

          using (ZipFile Zip = ZipFile.Read(new MemoryStream(Client.DownloadData(Item.URL))))
          {
            Zip[Item.SourceFileName].Extract(GetDapstersFolder(), ExtractExistingFileAction.OverwriteSilently);
          }
          Item.bUpdated = true;
          SetDapsterVersion(Item.DapsterID, Item.Version);

          if (bLoadedDapsters)
          {
            LoadDapster(GetDapstersFolder() + Item.SourceFileName);
          }
        }

        DapsterToolsUpdateInfo Tools = Update.DapsterToolsItem;
        // Tools are fetched when the DLL is missing or its file version is lower; the extracted
        // DLL goes to a separate temporary path, leaving the current file as it is.
        if (Tools != null && (!File.Exists(GetDapsterToolsPath()) || VersionToDouble(Tools.Version) > VersionToDouble(FileVersionInfo.GetVersionInfo(GetDapsterToolsPath()).FileVersion)))
        {
          using (ZipFile Zip = ZipFile.Read(new MemoryStream(Client.DownloadData(Tools.URL))))
          using (FileStream ToolsFile = File.Create(GetDapsterToolsTempPath()))
          {
            Zip["DapsterTools.dll"].Extract(ToolsFile);
          }
        }
      }
      catch (Exception e1)
      {
        // Any exception ends the whole check, so later dapsters and the tools update are then not
        // processed.
        TraceLog("ThreadCheckForUpdate exception: " + e1.Message);
      }
    }
  }
}
