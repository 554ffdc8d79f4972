// Stand-in for the host's helper program DapsterHelper.exe: hosts IDapsterInterface at the address
// given on its command line, runs one dapster function by reflection and exits.
// The second argument, the compatible-view flag, concerns only a browser control and is ignored.
using System;
using System.Reflection;
using System.ServiceModel;
using System.Threading;

public class DapsterHelper : IDapsterInterface
{
  private static ManualResetEvent Served = new ManualResetEvent(false);

  public static void Main(string[] args)
  {
    ServiceHost Host = new ServiceHost(typeof(DapsterHelper));
    Host.AddServiceEndpoint(typeof(IDapsterInterface), new NetTcpBinding(SecurityMode.None), args[0]);
    Host.Open();
    Console.WriteLine("DapsterHelper listening on " + args[0]);
    Served.WaitOne();
    Thread.Sleep(1000); // lets the reply go out before the host closes
    Host.Close();
  }

  public int InvokeDapster(string DapsterName, string DapsterPath, string FunctionName, string XmlParams, ref string Result)
  {
    try
    {
      object Dapster = Assembly.LoadFrom(DapsterPath).CreateInstance(DapsterName);
      MethodInfo Function = Dapster == null ? null : Dapster.GetType().GetMethod(FunctionName);
      if (Function == null)
      {
        return 0;
      }

      Result = (string)Function.Invoke(Dapster, new object[] { XmlParams });
      return 1;
    }
    finally
    {
      Served.Set();
    }
  }

  public void InvokeDapsterAsync(string DapsterName, string DapsterPath, string FunctionName, string XmlParams)
  {
    string Result = null;
    InvokeDapster(DapsterName, DapsterPath, FunctionName, XmlParams, ref Result);
  }

  public IAsyncResult BeginInvokeDapsterAsync(string DapsterName, string DapsterPath, string FunctionName, string XmlParams, AsyncCallback callback, object asyncState)
  {
    throw new NotSupportedException();
  }

  public void EndInvokeDapsterAsync(IAsyncResult result)
  {
    throw new NotSupportedException();
  }

  public IAsyncResult BeginInvokeDapster(string DapsterName, string DapsterPath, string FunctionName, string XmlParams, ref string Result, AsyncCallback callback, object asyncState)
  {
    throw new NotSupportedException();
  }

  public int EndInvokeDapster(ref string Result1, IAsyncResult result)
  {
    throw new NotSupportedException();
  }
}
