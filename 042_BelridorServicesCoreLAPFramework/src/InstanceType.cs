/*
 * Marks whether an object instance can be edited by the user or is owned by the system. Unknown
 * comes first and is zero, so an unset value reads as Unknown.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum InstanceType
    {
		Unknown,
		/// <summary>
		/// Represents an instance type whether user is allowed to modify the instance e.g. Led Timers
		/// </summary>
		NormalObjectInstance,
		/// <summary>
		/// Represents an instance type whether user is not allowed to modify the instance e.g. Scene Buttons on Mono Dim Keypad
		/// </summary>
		SystemObjectInstance,
		// named by 033 (ModelViews), written here; numbers not in the first commit
		Device = 3,
		PhysicalDevice = 4,
		System = 5,
		VirtualDevice = 6
	}
}
