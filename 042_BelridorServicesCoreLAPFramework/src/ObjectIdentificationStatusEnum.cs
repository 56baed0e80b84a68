/*
 * Failed comes first and is zero, so an unset value reads as Failed, not InProgress.
 */
namespace Belridor.Services.Core.LAPFramework
{
	/// <summary>
	/// Enum defining the statuses of the identification flashing process
	/// </summary>
	public enum ObjectIdentificationStatusEnum
	{
		Failed,
		InProgress,
		Complete
	}
}
