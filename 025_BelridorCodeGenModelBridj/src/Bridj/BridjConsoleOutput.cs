/*
 * Console-backed output: errors and warnings are kept in private lists exposed read-only through
 * the interface and echoed with an ERROR: or WARNING: prefix, while diagnostic info is only
 * printed.
 */
namespace Belridor.CodeGen.ModelBridj.Bridj
{
  public class BridjConsoleOutput : IBridjOutput
  {
    private List<string> ReportedErrors { get; } = [];
    IReadOnlyList<string> IBridjOutput.ReportedErrors => ReportedErrors;

    private List<string> ReportedWarnings { get; } = [];
    IReadOnlyList<string> IBridjOutput.ReportedWarnings => ReportedWarnings;

    public void ReportDiagnosticInfo(string message)
    {
      // A null message prints nothing and is never recorded.
      if (message is not null) Console.WriteLine(message);
    }

    public void ReportError(string message)
    {
      ReportedErrors.Add(message);
      Console.WriteLine("ERROR: " + message);
    }

    public void ReportWarning(string message)
    {
      ReportedWarnings.Add(message);
      Console.WriteLine("WARNING: " + message);
    }
  }
}
