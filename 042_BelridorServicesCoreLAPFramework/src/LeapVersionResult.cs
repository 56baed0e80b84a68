using System.Runtime.CompilerServices;

namespace Belridor.Services.Core.LAPFramework
{
  /// <summary>
  /// This struct represents the result of the ValidateLeapVersion extension method.
  /// </summary>
  public struct LeapVersionResult
  {
    /// <remarks>
    /// This field dictates whether or not the LEAP version is valid in regards to its compatibility
    /// with this version of LAP.
    /// </remarks>
    public bool IsVersionValid;
    /// <remarks>
    /// This field contains the actual version of the LEAP command that was checked during the call
    /// to ValidateLeapVersion.
    /// </remarks>
    public Version ProcLeapVersion;
  }
}
