using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Ionic.Zip;

using System.ServiceModel;

using System.Reflection.Emit;

namespace CSharpDapsters
{
  public class DAPInterfaceServer : IDAPInterface
  {
    private static IDAPInterfaceCallback callback = null;
    public DAPInterfaceServer()
    {
    }

    #region IDAPInterface Members

    public void RequestUrlXml(string p)
    {      
      new DAPInterface().RequestUrlXml(p);
    }

    public void UpdateDownloadInfo(uint DownloadID, string XmlString)
    {
      new DAPInterface().UpdateDownloadInfo(DownloadID, XmlString);
    }

    public void UpdateAccountInfo(string m_DapsterID, string XmlAcc)
    {
      new DAPInterface().UpdateAccountInfo(m_DapsterID, XmlAcc);
    }

    public void SendFileInformation(string InfoXML)
    {
      new DAPInterface().SendFileInformation(InfoXML);
    }

    public void ReportToServer(string XmlString)
    {
      new DAPInterface().ReportToServer(XmlString);
    }

    public void SendBrowserSnapshot(string SnapshotXml)
    {
      new DAPInterface().SendBrowserSnapshot(SnapshotXml);
    }

    public void DownloadBlocked(uint DownloadID, string ErrorReason, int TimeToRetry)
    {
      new DAPInterface().DownloadBlocked(DownloadID, ErrorReason, TimeToRetry);
    }

    public void DownloadError(uint DownloadID, uint DapsterErr, string ErrorReason, int TimeToRetry)
    {
      new DAPInterface().DownloadError(DownloadID, DapsterErr, ErrorReason, TimeToRetry);
    }

    public void PremiumRequired(uint DownloadID, string ErrorDescription, int PremType, int TimeToRetry)
    {
      new DAPInterface().PremiumRequired(DownloadID, ErrorDescription, PremType, TimeToRetry);
    }

    public void UpdateDownloadStatus(uint DownloadID, string StatusText)
    {
      new DAPInterface().UpdateDownloadStatus(DownloadID, StatusText);
    }

    public int HandleCaptcha(uint DownloadID, string ImagePath, ref string Code, bool bEnableReloadImage)
    {
      return new DAPInterface().HandleCaptcha(DownloadID, ImagePath, ref Code, bEnableReloadImage);
    }

    public string GetTempFilePath(string p)
    {
      return new DAPInterface().GetTempFilePath(p);
    }

    public bool IsDownloadActive(uint DownloadID)
    {
      return new DAPInterface().IsDownloadActive(DownloadID);
    }

    public void UpdateDownloadWaitTime(uint DownloadID, int WaitTime)
    {
      new DAPInterface().UpdateDownloadWaitTime(DownloadID, WaitTime);
    }

    public void TraceLog(string p)
    {
      new DAPInterface().TraceLog(p);
    }

    #endregion
  }
}

namespace CSharpDapsters
{
  public class ThreadInvokeMemberParam
  {
    public string DapsterID;
    public object[] Params;
    public string FunctionName;
  }

  public class ThreadInvokeDapsterParam
  {
    public string CSharpPath;
    public string FuncName;
    public string XmlParams;
    public bool bUseCompatibleView;
  }

  public partial class DapstersManager : System.ComponentModel.Component
  {
    private System.ComponentModel.Container components;

    private static Dictionary<string, object> DapstersMap;
    private static Dictionary<string, string> InitDapstersMap;
    private static Dictionary<string, string> DownloadIconsMap;
    private static Dictionary<string, string> VersionsMap;
    private static Dictionary<string, string> DllNamesMap;
    private static bool bLoadedDapsters;
    private static unsafe CBlowFish* m_blowFish;

    public DapstersManager(System.ComponentModel.IContainer container)
    {
      container.Add(this);
      InitializeComponent();
    }

    public DapstersManager()
    {
      InitializeComponent(); 
      DapstersMap = new Dictionary<string, object>();
      InitDapstersMap = new Dictionary<string, string>();
      VersionsMap = new Dictionary<string, string>();
      DownloadIconsMap = new Dictionary<string, string>();
      DllNamesMap = new Dictionary<string, string>();
      bLoadedDapsters = false;  
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(MyResolveEventHandler);
      StartWCFServer(false); 

      if (!Directory.Exists(GetIconsFolder()))
      {
        Directory.CreateDirectory(GetIconsFolder());
      }
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    #endregion

    #region Global Functions

    public static bool IsMshtmlInstalled()
    { 
      string MshtmlPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
      MshtmlPath += "\\Microsoft.NET\\Primary Interop Assemblies\\Microsoft.mshtml.dll";
      if (File.Exists(MshtmlPath))
      {
        return true;
      }

      return File.Exists(GetAddonFolder() + "Microsoft.mshtml.dll");      
    }

    public bool LoadDapsters()
    {
      Thread newThread = new Thread(ThreadLoadDapsters);
      newThread.ApartmentState = ApartmentState.STA;
      newThread.Start();
      return true;
    }

    public bool LoadDapster(string DapsterID, string CSharpPath, string Version, bool bLoadNow)
    {
      if (!File.Exists(CSharpPath))
      {
        return false;
      }

      if (!bLoadedDapsters)
      {
        SetDapsterVersion(DapsterID, Version);

        if (!bLoadNow)
        {
          if (!InitDapstersMap.ContainsKey(CSharpPath.ToLower()))
          {
            InitDapstersMap.Add(CSharpPath.ToLower(), DapsterID);
          }
        }
      }
      else
      {
        if (bLoadNow)
        {
          InitDapstersMap[CSharpPath.ToLower()] = DapsterID;
          return LoadDapster(CSharpPath);
        }
      }                

      return true;
    }

    public static void ReloadDapsters()
    {
     DirectoryInfo DapstersDir = new DirectoryInfo(GetDapstersFolder());
      if(DapstersDir.Exists)
      {
        FileInfo[] Dapsters = DapstersDir.GetFiles("*.*cs");
        for (int i = 0; i < Dapsters.Length; i ++)
        {
          LoadDapster(Dapsters[i].FullName);          
        }
      }
    }       

    public bool CheckForUpdate()
    {
      Thread newThread = new Thread(ThreadCheckForUpdate);
      newThread.ApartmentState = ApartmentState.STA;
      newThread.Start();
      return true;      
    }

    public bool IsRelevant(string DapsterID, string URL)
    {
      if (!DapstersMap.ContainsKey(DapsterID))
      {
        return false;
      }

      object loDapster = DapstersMap[DapsterID];
      if (loDapster == null)
      {
        return false;
      }
            
      object[] parameter = new object[3]{new object(), null, null};
      parameter[0] = URL;

      return (InvokeMember(loDapster, "IsRelevant", parameter) as bool?) ?? false;
    }

    public bool IsUseInVerify(string DapsterID)
    {
      if (!DapstersMap.ContainsKey(DapsterID))
      {
        return false;
      }

      object loDapster = DapstersMap[DapsterID];
      if (loDapster == null)
      {
        return false;
      }

      return (InvokeMember(loDapster, "IsUseInVerify", null) as bool?) ?? false;
    }

    public bool IsUseInTrigger(string DapsterID)
    {
      if (!DapstersMap.ContainsKey(DapsterID))
      {
        return false;
      }

      object loDapster = DapstersMap[DapsterID];
      if (loDapster == null)
      {
        return false;
      }

      return (InvokeMember(loDapster, "IsUseInTrigger", null) as bool?) ?? false;
    }

    public bool IsSkipLinksInSite(string DapsterID)
    {
      if (!DapstersMap.ContainsKey(DapsterID))
      {
        return false;
      }

      object loDapster = DapstersMap[DapsterID];
      if (loDapster == null)
      {
        return false;
      }

      return (InvokeMember(loDapster, "IsSkipLinksInSite", null) as bool?) ?? false;
    }

    public bool RequestFileInformation(string DapsterID, string URL, string RequestID, string CallerID, string Ref)
    {
      if (!DapstersMap.ContainsKey(DapsterID))
      {
        return false;
      }

      object loDapster = DapstersMap[DapsterID];
      if (loDapster == null)
      {
        return false;
      }

      object[] parameters = new object[5] { new object(), new object(), new object(), new object(), null };
      parameters[0] = URL;
      parameters[1] = RequestID;
      parameters[2] = Ref;
      parameters[3] = CallerID;

      InvokeMember(DapsterID, "RequestFileInformation", parameters);
      return true;
    }           

    public bool DownloadFree(string DapsterID, uint DownloadID, string URL, int FileIndex, string DapsterData, string Referrer, string CallerID, string MoreData)
    {
      if (!DapstersMap.ContainsKey(DapsterID))
      {
        return false;
      }

      object loDapster = DapstersMap[DapsterID];
      if (loDapster == null)
      {
        return false;
      }

      object[] parameters = new object[8] { new object(), new object(), new object(), new object(), new object(), new object(), new object(), null};
      parameters[0] = DownloadID;
      parameters[1] = URL;
      parameters[2] = FileIndex;
      parameters[3] = DapsterData;
      parameters[4] = Referrer;
      parameters[5] = CallerID;
      parameters[6] = MoreData;

      InvokeMember(DapsterID, "DownloadFree", parameters);
      return true;
    }

    public bool DownloadPremium(string DapsterID, uint DownloadID, string URL, string Username, string Password, int FileIndex, string DapsterData, string Referrer, string CallerID, string MoreData, string AccountExtraData)
    {
      if (!DapstersMap.ContainsKey(DapsterID))
      {
        return false;
      }

      object loDapster = DapstersMap[DapsterID];
      if (loDapster == null)
      {
        return false;
      }

      object[] parameters = new object[11] { new object(), new object(), new object(), new object(), new object(), new object(), new object(), new object(), new object(), new object(), null};
      parameters[0] = DownloadID;
      parameters[1] = URL;
      parameters[2] = Username;
      parameters[3] = Password;
      parameters[4] = FileIndex;
      parameters[5] = DapsterData;
      parameters[6] = Referrer;
      parameters[7] = CallerID;
      parameters[8] = MoreData;
      parameters[9] = AccountExtraData;

      InvokeMember(DapsterID, "DownloadPremium", parameters);
      return true;
    }

    public bool Download(string DapsterID, uint DownloadID, string URL, int FileIndex, string DapsterData, string Referrer, string CallerID, string MoreData, string AccountInfoXml)
    {
      if (!DapstersMap.ContainsKey(DapsterID))
      {
        return false;
      }

      object loDapster = DapstersMap[DapsterID];
      if (loDapster == null)
      {
        return false;
      }

      object[] parameters = new object[9] { new object(), new object(), new object(), new object(), new object(), new object(), new object(), new object(), null};
      parameters[0] = DownloadID;
      parameters[1] = URL;
      parameters[2] = FileIndex;
      parameters[3] = DapsterData;
      parameters[4] = Referrer;
      parameters[5] = CallerID;
      parameters[6] = MoreData;
      parameters[7] = AccountInfoXml;

      InvokeMember(DapsterID, "Download", parameters);
      return true;
    }

    public string GetAccountInfo(string DapsterID, string Username, string Password)
    {
      string res = "";
      if (!DapstersMap.ContainsKey(DapsterID))
      {
        return res;
      }

      object loDapster = DapstersMap[DapsterID];
      if (loDapster == null)
      {
        return res;
      }

      object[] parameters = new object[3] { new object(), new object(), null };
      parameters[0] = Username;
      parameters[1] = Password;

      res = (string)InvokeMember(loDapster, "_GetAccountInfo", parameters);
      return res;
    }

    public bool LogoutAccount(string DapsterID, string sUsername, string sPassword, string AccExtraDataNode)
    {
      if (!DapstersMap.ContainsKey(DapsterID))
      {
        return false;
      }

      object loDapster = DapstersMap[DapsterID];
      if (loDapster == null)
      {
        return false;
      }

      object[] parameters = new object[4] { new object(), new object(), new object(), null};
      parameters[0] = sUsername;
      parameters[1] = sPassword;
      parameters[2] = AccExtraDataNode;

      InvokeMember(loDapster, "_LogoutAccount", parameters);      
      return true;
    }   

    public bool InvokeDapsterAsync(string CSharpPath, string FuncName, string XmlParams, bool bUseCompatibleView)
    {      
      ThreadInvokeDapsterParam param = new ThreadInvokeDapsterParam();
      param.CSharpPath = CSharpPath;
      param.FuncName = FuncName;
      param.XmlParams = XmlParams;
      param.bUseCompatibleView = bUseCompatibleView;

      Thread newThread = new Thread(ThreadInvokeDapsterAsync);
      newThread.ApartmentState = ApartmentState.STA;
      newThread.Start(param);

      return true;
    }

    public bool InvokeDapster(string CSharpPath, string FuncName, string XmlParams, ref string Result, bool bUseCompatibleView)
    {
      return LaunchExternalProcess(CSharpPath, FuncName, XmlParams, ref Result, false, bUseCompatibleView);
    }

    public static void ThreadInvokeDapsterAsync(Object param)
    {      
      ThreadInvokeDapsterParam thinvokeparam = (ThreadInvokeDapsterParam)param;

      string Result = string.Empty;
      LaunchExternalProcess(thinvokeparam.CSharpPath, thinvokeparam.FuncName, thinvokeparam.XmlParams, ref Result, true, thinvokeparam.bUseCompatibleView);      
    }

    #endregion

    #region Local Functions

    private static void TraceLog(string Text)
    {
      new DAPInterface().TraceLog(Text);
    }  
    
    private void StartWCFServer(bool bHttpAccess)
    {
      Uri httpUri = new Uri("http://localhost:8000/DAPInterfaceServer");

      ServiceHost sHost = null;
      if (bHttpAccess)
      {
        sHost = new ServiceHost(typeof(DAPInterfaceServer), new Uri[] { 
        httpUri
        });
      }
      else
      {
        sHost = new ServiceHost(typeof(DAPInterfaceServer), new Uri[] { 
        });
      }
      try
      {
        var pipeEP = "net.pipe://localhost/DAPInterfaceServer";

        NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
        int MaxSize = 0x10000 * 0x10;
        binding.MaxBufferSize = MaxSize;
        binding.MaxReceivedMessageSize = MaxSize;

        XmlDictionaryReaderQuotas Quotas = new XmlDictionaryReaderQuotas();
        Quotas.MaxStringContentLength = MaxSize;
        Quotas.MaxArrayLength = MaxSize;
        Quotas.MaxBytesPerRead = MaxSize;
        Quotas.MaxDepth = MaxSize;
        Quotas.MaxNameTableCharCount = MaxSize;

        binding.ReaderQuotas = Quotas;

        sHost.AddServiceEndpoint(typeof(IDAPInterface), binding, pipeEP);

        if (bHttpAccess)
        {
          System.ServiceModel.Description.ServiceMetadataBehavior smb = new System.ServiceModel.Description.ServiceMetadataBehavior();
          smb.HttpGetEnabled = true; //enable metadata http access
          smb.HttpGetUrl = new Uri("http://localhost:8001/DAPInterfaceServer");
          sHost.Description.Behaviors.Add(smb);
        }

        sHost.Open();
      }
      catch (Exception e1)
      {
        TraceLog("StartWCFServer exception: " + e1.Message);
        sHost.Abort();
      }
    }             

    private static string GetDapsterName(string CSharpPath)
    {
      return Path.GetFileNameWithoutExtension(CSharpPath);
    }
    
    private static string GetIconPath(string CSharpPath)
    {
      return GetIconsFolder() + GetDapsterName(CSharpPath) + ".ico";
    }

    private static string GetFaviconURL(string Homepage)
    {
      string url = Homepage;
      if (string.Compare(Homepage.Substring(0, 4), "http", false) != 0)
      {
        url = "http://" + url;
      }
      
      if (!url.EndsWith("/"))
      {
        url += "/";
      }

      url += "favicon.ico";

      return url;
    }

    private static string GetAddonFolder()
    {
      return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\";
    }

    private static string GetDapstersFolder()
    {
      return GetAddonFolder() + "Dapsters" + "\\";
    }

    private static string GetDapstersBinFolder()
    {
      return GetAddonFolder();      
    }    

    private static string GetDapsterDllPath(string DapsterName)
    {
      return GetDapstersBinFolder() + DapsterName + ".dll";
    }

    private static string GetDapsterToolsPath()
    {
      return GetDapstersBinFolder() + "DapsterTools.dll";
    }

    private static string GetDapsterToolsTempPath()
    {
      return GetDapstersBinFolder() + "DapsterTools_Update.dll";
    }

    private static string GetDapsterHelperPath()
    {
      return GetDapstersBinFolder() + "DapsterHelper.exe";
    }

    private static string GetIconsFolder()
    {
      return GetDapstersFolder() + "Icons" + "\\";
    }    

    private static Assembly LoadCompiledDapster(string DapsterName)
    {
      return Assembly.LoadFrom(GetDapsterDllPath(DapsterName));
    }    

    private static object InvokeMember(object loObject, string MethodName, object[] parameters)
    {
      if (loObject == null)
      {
        return null;
      }

      try
      {
        return loObject.GetType().InvokeMember(MethodName, BindingFlags.InvokeMethod, null, loObject, parameters);
      }
      catch (Exception)
      {        
      }

      return null;
    }       
    
    private bool InvokeMember(string DapsterID, string MethodName, object[] parameters)
    {      
      ThreadInvokeMemberParam param = new ThreadInvokeMemberParam();
      param.DapsterID = DapsterID;
      param.Params = parameters;
      param.FunctionName = MethodName;

      Thread newThread = new Thread(ThreadInvokeMember);
      newThread.ApartmentState = ApartmentState.STA;
      newThread.Start(param);

      return true;
    }

    private static void ThreadInvokeMember(Object param)
    {
      ThreadInvokeMemberParam thparam = (ThreadInvokeMemberParam)param;

      string DapsterID = thparam.DapsterID;
      if (DapstersMap.ContainsKey(DapsterID))
      {
        object loDapster = DapstersMap[DapsterID];
        if (loDapster != null)
        {
          InvokeMember(loDapster, thparam.FunctionName, thparam.Params);          
        }
      }      
    }

    private static void SetDapsterVersion(string DapsterID, string Version)
    {      
      if (VersionsMap.ContainsKey(DapsterID))
      {
        VersionsMap.Remove(DapsterID);
      }

      VersionsMap.Add(DapsterID, Version);
    }

    private static double VersionToDouble(string Version)
    {
      double res = 0;
      string[] Parts = Version.Split('.');
      for (int i = 0; i < 4; i++)
      {
        res = res * 1000 + (i < Parts.Length ? Convert.ToDouble(Parts[i]) : 0);
      }

      return res;
    }

    static Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
    {
      if (args.Name.ToLower().Contains("ionic.zip"))
      {     
        return Assembly.LoadFrom(GetAddonFolder() + "Ionic.Zip.dll");
      }

      return null;
    }

    #endregion    

    #region Nested classes and enums

    public class DapsterUpdateInfo
    {
      [System.Xml.Serialization.XmlElement("ID")]
      public string DapsterID;
      public string Name;
      public string SourceFileName;
      public string Version;
      [System.Xml.Serialization.XmlElement("Download")]
      public string URL;
      [System.Xml.Serialization.XmlIgnore]
      public bool bUpdated;

      public DapsterUpdateInfo()
      {
        bUpdated = false;
      }
    }

    public class DapsterToolsUpdateInfo
    {
      public string Version;
      [System.Xml.Serialization.XmlElement("Download")]
      public string URL;
    }

    [System.Xml.Serialization.XmlRootAttribute("CSharpDapstersUpdate", Namespace = "", IsNullable = false)]
    public class DapstersUpdate
    {
      [System.Xml.Serialization.XmlArrayItemAttribute("Dapster")]
      [System.Xml.Serialization.XmlArray("Dapsters")]
      public DapsterUpdateInfo[] DapsterItems;

      [System.Xml.Serialization.XmlElement("DapsterTools")]
      public DapsterToolsUpdateInfo DapsterToolsItem;          
    }
    
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        try
        {
          if (components != null)
          {
            components.Dispose();
          }
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
      {
        base.Dispose(false);
      }
    }
  }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IDapsterInterface")]
public interface IDapsterInterface
{
  [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IDapsterInterface/InvokeDapsterAsync")]
  void InvokeDapsterAsync(string DapsterName, string DapsterPath, string FunctionName, string XmlParams);
  
  [System.ServiceModel.OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="http://tempuri.org/IDapsterInterface/InvokeDapsterAsync")]
  System.IAsyncResult BeginInvokeDapsterAsync(string DapsterName, string DapsterPath, string FunctionName, string XmlParams, System.AsyncCallback callback, object asyncState);
  
  void EndInvokeDapsterAsync(System.IAsyncResult result);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDapsterInterface/InvokeDapster", ReplyAction="http://tempuri.org/IDapsterInterface/InvokeDapsterResponse")]
  int InvokeDapster(string DapsterName, string DapsterPath, string FunctionName, string XmlParams, ref string Result);
  
  [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IDapsterInterface/InvokeDapster", ReplyAction="http://tempuri.org/IDapsterInterface/InvokeDapsterResponse")]
  System.IAsyncResult BeginInvokeDapster(string DapsterName, string DapsterPath, string FunctionName, string XmlParams, ref string Result, System.AsyncCallback callback, object asyncState);
  
  int EndInvokeDapster([System.ServiceModel.MessageParameterAttribute(Name="Result")] ref string Result1, System.IAsyncResult result);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class DapsterInterfaceClient : System.ServiceModel.ClientBase<IDapsterInterface>, IDapsterInterface
{
  public DapsterInterfaceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
      base(binding, remoteAddress)
  {
  }
  
  public DapsterInterfaceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
      base(endpointConfigurationName, remoteAddress)
  {
  }
  
  public DapsterInterfaceClient(string endpointConfigurationName, string remoteAddress) : 
      base(endpointConfigurationName, remoteAddress)
  {
  }
  
  public DapsterInterfaceClient(string endpointConfigurationName) : 
      base(endpointConfigurationName)
  {
  }
  
  public DapsterInterfaceClient() : 
      base()
  {
  }
  
  public void InvokeDapsterAsync(string DapsterName, string DapsterPath, string FunctionName, string XmlParams)
  {
    base.Channel.InvokeDapsterAsync(DapsterName, DapsterPath, FunctionName, XmlParams);
  }
  
  public System.IAsyncResult BeginInvokeDapsterAsync(string DapsterName, string DapsterPath, string FunctionName, string XmlParams, System.AsyncCallback callback, object asyncState)
  {
    return base.Channel.BeginInvokeDapsterAsync(DapsterName, DapsterPath, FunctionName, XmlParams, callback, asyncState);
  }
  
  public void EndInvokeDapsterAsync(System.IAsyncResult result)
  {
    base.Channel.EndInvokeDapsterAsync(result);
  }    
  
  public int InvokeDapster(string DapsterName, string DapsterPath, string FunctionName, string XmlParams, ref string Result)
  {
    return base.Channel.InvokeDapster(DapsterName, DapsterPath, FunctionName, XmlParams, ref Result);
  }
  
  public System.IAsyncResult BeginInvokeDapster(string DapsterName, string DapsterPath, string FunctionName, string XmlParams, ref string Result, System.AsyncCallback callback, object asyncState)
  {
    return base.Channel.BeginInvokeDapster(DapsterName, DapsterPath, FunctionName, XmlParams, ref Result, callback, asyncState);
  }    
  
  public int EndInvokeDapster(ref string Result1, System.IAsyncResult result)
  {
    return base.Channel.EndInvokeDapster(ref Result1, result);
  }
}
