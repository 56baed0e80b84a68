/*
 * Exception type for build failures, with an optional inner exception.
 */
namespace Belridor.CodeGen.ModelBridj.Bridj
{
  public class BridjException : ApplicationException
  {
    public BridjException(string message, Exception innerException = null) : base(message, innerException) { }
  }
}
