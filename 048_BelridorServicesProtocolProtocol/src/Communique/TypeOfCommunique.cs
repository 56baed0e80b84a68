/*
 * Message kinds a Communique can carry: request and response pairs for create, delete, metadata,
 * read, update, subscribe and unsubscribe, plus an exception response. Through UpdateResponse each
 * request is odd and its response the next number, e.g. ReadRequest 7 and ReadResponse 8.
 * ExceptionResponse at 11 shifts the later pairs, so SubscribeRequest is 12.
 */
#nullable disable
using System;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    /// <summary>
    /// Type of message that Communique object represents.
    /// </summary>
    [DataContract]
    public enum TypeOfCommunique
    {
        Unknown = 0,
        CreateRequest = 1,
        CreateResponse = 2,
        DeleteRequest = 3,
        DeleteResponse = 4,
        MetaDataRequest = 5,
        MetaDataResponse = 6,
        ReadRequest = 7,
        ReadResponse = 8,
        UpdateRequest = 9,
        UpdateResponse = 10,
        ExceptionResponse = 11,
        SubscribeRequest = 12,
        SubscribeResponse = 13,
        UnsubscribeRequest = 14,
        UnsubscribeResponse = 15
    }
}
