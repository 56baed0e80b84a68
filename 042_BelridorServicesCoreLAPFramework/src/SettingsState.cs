/*
 * Two-state setting; Disabled is the zero default.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum SettingsState
    {
		Disabled,
		Enabled,
	}
}
