namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
	/// <summary>
	/// Valid Delayed Long Fade to off values.
	/// </summary>
	public enum ValidDelayedLongFadeToOffValues
	{
		/// <summary>
		/// This enum is used to represent 10 seconds.
		/// </summary>
		Ten = 10,

		/// <summary>
		/// This enum is used to represent 20 seconds.
		/// </summary>
		Twenty = 20,

		/// <summary>
		/// This enum is used to represent 30 seconds.
		/// </summary>
		Thirty = 30,

		/// <summary>
		/// This enum is used to represent 40 seconds.
		/// </summary>
		Fourty = 40,

		/// <summary>
		/// This enum is used to represent 50 seconds.
		/// </summary>
		Fifty = 50,

		/// <summary>
		/// This enum is used to represent 60 seconds.
		/// </summary>
		Sixty = 60,

		/// <summary>
		/// This enum is used to represent 70 seconds.
		/// </summary>
		Seventy = 70,
	}
}
