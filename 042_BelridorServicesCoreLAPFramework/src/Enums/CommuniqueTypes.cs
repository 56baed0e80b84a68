/*
 * Communique type strings that frame each LEAP message as a Create, Read, Update, Delete,
 * Subscribe or Unsubscribe request or response.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
	public static class CommuniqueTypes
	{
		public const string UpdateRequest = "UpdateRequest";
		public const string UpdateResponse = "UpdateResponse";
		public const string ReadRequest = "ReadRequest";
		public const string ReadResponse = "ReadResponse";
		public const string CreateRequest = "CreateRequest";
		public const string DeleteRequest = "DeleteRequest";
		/// <summary>
		/// ExceptionResponse is the only value without a matching request type.
		/// </summary>
		public const string ExceptionResponse = "ExceptionResponse";
        /// <summary>
        /// The Subscribe and Unsubscribe pairs complete the set of requests and responses.
        /// </summary>
        public const string SubscribeRequest = "SubscribeRequest";
		public const string CreateResponse = "CreateResponse";
        public const string SubscribeResponse = "SubscribeResponse";
		public const string DeleteResponse = "DeleteResponse";
        public const string UnsubscribeRequest = "UnsubscribeRequest";
		public const string UnsubscribeResponse = "UnsubscribeResponse";
	}
}
