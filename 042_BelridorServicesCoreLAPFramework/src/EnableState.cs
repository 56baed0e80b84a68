/*
 * Enabled, disabled or mixed state; Enabled is the zero default.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum EnableState
    {
		Enabled,
		Disabled,
		Mixed,
	}
}
