// Example host: does the host download manager's part and no more. It creates DapstersManager, then
// reads commands from standard input, one a line: the name of a public member of DapstersManager and
// its arguments separated by spaces. It prints what the member returns and the value of any ref argument.
using System;
using System.Linq;
using System.Reflection;
using CSharpDapsters;

public static class Host
{
  public static void Main()
  {
    DapstersManager Manager = new DapstersManager();
    string Line;
    while ((Line = Console.ReadLine()) != null)
    {
      string[] Words = Line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      MethodInfo Method = typeof(DapstersManager).GetMethods().FirstOrDefault(m => Words.Length > 0 && m.Name == Words[0] && m.GetParameters().Length == Words.Length - 1);
      if (Method == null)
      {
        Console.WriteLine("No public member of DapstersManager for: " + Line);
        continue;
      }

      ParameterInfo[] Params = Method.GetParameters();
      object[] Args = new object[Params.Length];
      try
      {
        for (int i = 0; i < Params.Length; i++)
        {
          Type ParamType = Params[i].ParameterType.IsByRef ? Params[i].ParameterType.GetElementType() : Params[i].ParameterType;
          Args[i] = Convert.ChangeType(Words[i + 1], ParamType);
        }
        Console.WriteLine(Method.Name + " returned " + Method.Invoke(Method.IsStatic ? null : Manager, Args));
        for (int i = 0; i < Params.Length; i++)
        {
          if (Params[i].ParameterType.IsByRef)
          {
            Console.WriteLine(Params[i].Name + " = " + Args[i]);
          }
        }
      }
      catch (Exception e1)
      {
        Console.WriteLine(Method.Name + " failed: " + (e1.InnerException ?? e1).Message);
      }
    }
  }
}
