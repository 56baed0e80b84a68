/*
 * Names the three kinds of change a migration log records. An extension turns each into the
 * past-tense verb used in log sentences.
 */
namespace Belridor.Gulliver.AthenaMigration
{
	public static class ActionTypeExtensionMethods
	{
		public static string GetString(this ActionType actionType)
		{
			// Any value outside the three cases yields an empty string.
			string value = string.Empty;
			if (actionType == ActionType.Add)
			{
				value = "added";
			}
			else if (actionType == ActionType.Drop)
			{
				value = "dropped";
			}
			else if (actionType == ActionType.Update)
			{
				value = "updated";
			}
			return value;
		}
	}
}
