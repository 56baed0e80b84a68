/*
 * Flag tests for ConnectionObjectType values. ConnectionInfo.Type builds these values by OR-ing
 * flags, and its queries use these tests to choose between the connectable-owner branch and the
 * single-connectable branch. Each test masks out every other bit, so one value can pass several
 * tests at once.
 */
namespace Belridor.Gulliver.DomainObjects
{
	///<summary>
	/// Contains extension methods for connection object types
	/// </summary>
	public static class ConnectionObjectTypeExtension
	{
		///<summary>
		/// Returns true if connectionObjectType includes ConnectableOwner
		///</summary>
		///<param name="connectionObjectType">The connection object type for which we check</param>
		///<returns>True if connectionObjectType includes ConnectableOwner</returns>
		public static bool IsConnectableOwner(this ConnectionObjectType connectionObjectType)
		{
			// For example, ConnectableOwner | Connectable passes both this test and IsConnectable,
			// while None passes no test.
			return (connectionObjectType & ConnectionObjectType.ConnectableOwner) == ConnectionObjectType.ConnectableOwner;
		}

		///<summary>
		/// Returns true if connectionObjectType includes ConnectionOwner
		///</summary>
		///<param name="connectionObjectType">The connection object type for which we check</param>
		///<returns>True if connectionObjectType includes ConnectionOwner</returns>
		public static bool IsConnectionOwner(this ConnectionObjectType connectionObjectType)
		{
			return (connectionObjectType & ConnectionObjectType.ConnectionOwner) == ConnectionObjectType.ConnectionOwner;
		}

		///<summary>
		/// Returns true if connectionObjectType includes Connectable
		///</summary>
		///<param name="connectionObjectType">The connection object type for which we check</param>
		///<returns>True if connectionObjectType includes Connectable</returns>
		public static bool IsConnectable(this ConnectionObjectType connectionObjectType)
		{
			return (connectionObjectType & ConnectionObjectType.Connectable) == ConnectionObjectType.Connectable;
		}
	}
}
