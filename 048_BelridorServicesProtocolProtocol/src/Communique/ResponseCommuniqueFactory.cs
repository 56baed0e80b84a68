/*
 * Maps a response message kind and body type to a concrete response class and builds an instance
 * of it. GetResponseCommuniqueType is the single table: kinds with a variable body get a generic
 * class closed over the body type, and kinds with a fixed shape get a non-generic class.
 * CreateResponseCommunique creates the instance from that table, sets its kind and a clone of the
 * header, sets the body by reflection, and records the body's type name in the header. The
 * header-only overload first resolves the body type from the header's MessageBodyTypeName.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using Belridor.Services.Protocol.ProtocolDataContract.Communique.Exception;

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
	/// <summary>
	/// Factory to create an instance of a ResponseCommunique-derived class corresponding to the TypeOfCommunique and body type.
	/// </summary>
	public static class ResponseCommuniqueFactory
	{
		/// <summary>
		/// Gets the type of the response communique.
		/// </summary>
		/// <param name="typeOfResponseCommunique">Type of the response communique.</param>
		/// <param name="messageBodyType">Type of the message body.</param>
		/// <returns></returns>
		public static Type GetResponseCommuniqueType(TypeOfCommunique typeOfResponseCommunique, Type messageBodyType)
		{
			switch (typeOfResponseCommunique)
			{
				// Example: (ReadResponse, typeof(Foo)) gives ReadResponseCommunique<Foo>, and a
				// null body type gives ReadResponseCommunique<EmptyMessageBody>. MakeGenericType
				// throws ArgumentException if the body type breaks the class's generic
				// constraints.
				case TypeOfCommunique.CreateResponse:
					return (messageBodyType == null) ? typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Create.CreateResponseCommunique<EmptyMessageBody>) : typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Create.CreateResponseCommunique<>).MakeGenericType(messageBodyType);
				case TypeOfCommunique.DeleteResponse:
					return typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Delete.DeleteResponseCommunique);
				case TypeOfCommunique.MetaDataResponse:
					return typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.MetaData.MetaDataResponseCommunique);
				case TypeOfCommunique.ExceptionResponse:
					return typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Exception.ExceptionResponseCommunique);
				case TypeOfCommunique.ReadResponse:
					return (messageBodyType == null) ? typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Read.ReadResponseCommunique<EmptyMessageBody>) : typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Read.ReadResponseCommunique<>).MakeGenericType(messageBodyType);
				case TypeOfCommunique.SubscribeResponse:
					return (messageBodyType == null) ? typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Subscribe.SubscribeResponseCommunique<EmptyMessageBody>) : typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Subscribe.SubscribeResponseCommunique<>).MakeGenericType(messageBodyType);
				case TypeOfCommunique.UnsubscribeResponse:
					return typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Unsubscribe.UnsubscribeResponseCommunique);
				case TypeOfCommunique.UpdateResponse:
					return (messageBodyType == null) ? typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Update.UpdateResponseCommunique<EmptyMessageBody>) : typeof(Belridor.Services.Protocol.ProtocolDataContract.Communique.Update.UpdateResponseCommunique<>).MakeGenericType(messageBodyType);
			}
			// Request kinds and Unknown reach here and get null, which Activator.CreateInstance
			// then rejects with ArgumentNullException.
			return null;
		}

		/// <summary>
		/// Creates the response communique.
		/// </summary>
		/// <param name="typeOfResponseCommunique">Type of the response communique.</param>
		/// <param name="header">The header.</param>
		/// <param name="messageBody">The message body.</param>
		/// <param name="responseCommuniqueType">Type of the response communique.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentException">Could not deduce type name from name attribute for message body type.</exception>
		public static ResponseCommuniqueBase CreateResponseCommunique(TypeOfCommunique typeOfResponseCommunique, CommuniqueHeader header, ProtocolDataContractBase messageBody, out Type responseCommuniqueType)
		{
			Type messageBodyType = null;
			// Without a named type, messageBodyType stays null, which selects the EmptyMessageBody
			// variants and must be paired with a null messageBody.
			if (header.MessageBodyTypeNameSpecified)
			{
				// Get type by name.
				//   Exception will occur in the call to GetType() if the specified type could not be found.
				messageBodyType = Type.GetType(header.MessageBodyTypeName, true, true);
			}

			return CreateResponseCommunique(typeOfResponseCommunique, header, messageBody, messageBodyType, out responseCommuniqueType);
		}

		/// <summary>
		/// Creates the response communique.
		/// </summary>
		/// <param name="typeOfResponseCommunique">Type of the response communique.</param>
		/// <param name="header">The header.</param>
		/// <param name="messageBody">The message body.</param>
		/// <param name="messageBodyType">Type of the message body.</param>
		/// <param name="responseCommuniqueType">Type of the response communique.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentException">Could not deduce type name from name attribute for message body type.</exception>
		public static ResponseCommuniqueBase CreateResponseCommunique(TypeOfCommunique typeOfResponseCommunique, CommuniqueHeader header, ProtocolDataContractBase messageBody, Type messageBodyType, out Type responseCommuniqueType)
		{
			responseCommuniqueType = GetResponseCommuniqueType(typeOfResponseCommunique, messageBodyType);
			// The resolved type needs a public parameterless constructor; the instance starts
			// empty and is filled in below.
			ResponseCommuniqueBase responseCommunique = (ResponseCommuniqueBase)Activator.CreateInstance(responseCommuniqueType);

			// Set Communique type and header
			responseCommunique.CommuniqueType = typeOfResponseCommunique;
			// The response holds header.Clone() rather than the caller's header, and the
			// MessageBodyTypeName writes below go to that result.
			responseCommunique.Header = (CommuniqueHeader)header.Clone();

			if (messageBody == null)
			{
				// With no body, any body type name carried in the given header is cleared, so the
				// response names no body it lacks.
				responseCommunique.Header.MessageBodyTypeName = null;
			}
			else
			{
				// Set communique message body
				responseCommuniqueType.GetProperty("Body").SetValue(responseCommunique, messageBody, null);

				// Parse the message body type attributes.
				MessageBodyTypeAttribute attribute = (MessageBodyTypeAttribute)messageBodyType.GetCustomAttributes(typeof(MessageBodyTypeAttribute), false).SingleOrDefault();

				// Update the header with the message body type.
				if (attribute != null && !String.IsNullOrWhiteSpace(attribute.Name))
				{
					// Example: a body type Foo whose MessageBodyTypeAttribute has Name "Bar" is
					// recorded as "Bar"; without the attribute, or with a blank Name, it is
					// recorded as "Foo", the short name without namespace.
					responseCommunique.Header.MessageBodyTypeName = attribute.Name;
				}
				else
				{
					responseCommunique.Header.MessageBodyTypeName = messageBodyType.Name;
				}
			}

			return responseCommunique;
		}
	}
}
