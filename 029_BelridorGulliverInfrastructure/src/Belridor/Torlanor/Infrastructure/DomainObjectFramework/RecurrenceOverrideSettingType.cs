namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
	/// <summary>
	/// This enum used to identify recursion enable type.
	/// </summary>
	public enum RecurrenceOverrideSettingType
	{
		/// <summary>
		/// Specify the day and month that will fall out side the Recurring exception period.
		/// </summary>
		DeferToDate,

		/// <summary>
		/// Specify that a exception will occur every year between day||month.
		/// </summary>
		RecurAnnually,
		// members named by 007, written here; numbers not in the first commit
		NotRecurring,
		Recurring
	}
}
