/*
 * Builds outgoing request messages, with one nested static class for each request kind: create,
 * delete, metadata, read, subscribe, unsubscribe and update. Each Build method makes a
 * CommuniqueHeader from the target url, sometimes with an eTag, and pairs it with a message body
 * when the request kind carries one. Typed overloads take a bare resource, command or status and
 * wrap it first in its single-item container, such as OneAreaCommand, so callers need not build
 * the wrapper. Login, logout, user creation and the all-areas report use fixed urls kept as
 * constants; every other request takes its url from the caller.
 */
using Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.UserCredentialsResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    using Belridor.Services.Protocol.ProtocolDataContract.Communique.Create;
    using Belridor.Services.Protocol.ProtocolDataContract.Communique.Delete;
    using Belridor.Services.Protocol.ProtocolDataContract.Communique.MetaData;
    using Belridor.Services.Protocol.ProtocolDataContract.Communique.Read;
    using Belridor.Services.Protocol.ProtocolDataContract.Communique.Subscribe;
    using Belridor.Services.Protocol.ProtocolDataContract.Communique.Unsubscribe;
    using Belridor.Services.Protocol.ProtocolDataContract.Communique.Update;
    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

    /// <summary>
    /// Holds no state; every method returns a new request built only from its arguments and the
    /// constants below.
    /// </summary>
    public static class RequestCommuniqueFactory
    {
        #region Definitions

        // All Areas url
        private const string allAreasReportGeneratorUrl = "/area/reportgenerator";

        // Create user url
        private const string createUserUrl = "/user";

        // Login url
        private const string logInUrl = "/login";

        #endregion

        #region Create
        /// <summary>
        /// When an argument fits both a typed overload and Build&lt;T&gt;, C# prefers the
        /// non-generic typed one.
        /// </summary>
        public static class CreateRequest
        {
            /// <summary>
            /// For create requests that need no payload; the body is typed as EmptyMessageBody.
            /// </summary>
            public static CreateRequestCommunique<EmptyMessageBody> Build(string url)
            {
                return new CreateRequestCommunique<EmptyMessageBody>(new CommuniqueHeader(url));
            }

            /// <summary>
            /// General form for any body that is already an ICommuniqueBody; the body is passed
            /// through unchanged.
            /// </summary>
            public static CreateRequestCommunique<T> Build<T>(string url, T messageBody) where T : ICommuniqueBody
            {
                return new CreateRequestCommunique<T>(new CommuniqueHeader(url), messageBody);
            }

            /// <summary>
            /// Always targets the fixed report generator url; the next overload sends the same
            /// parameters to a url the caller chooses.
            /// </summary>
            public static CreateRequestCommunique<OneAreaReportParameter> Build(AreaReportParameters areaReportParameters)
            {
                return new CreateRequestCommunique<OneAreaReportParameter>(new CommuniqueHeader(allAreasReportGeneratorUrl),
                        new OneAreaReportParameter(areaReportParameters));
            }

            public static CreateRequestCommunique<OneAreaReportParameter> Build(string url, AreaReportParameters areaReportParameters)
            {
                return new CreateRequestCommunique<OneAreaReportParameter>(new CommuniqueHeader(url),
                        new OneAreaReportParameter(areaReportParameters));
            }

            /// <summary>
            /// Wraps the command in OneAreaCommand; the shade group, zone and gateway command
            /// overloads below follow the same pattern with their own wrappers.
            /// </summary>
            public static CreateRequestCommunique<OneAreaCommand> Build(string url, AreaCommand areaCommand)
            {
                return new CreateRequestCommunique<OneAreaCommand>(new CommuniqueHeader(url), new OneAreaCommand(areaCommand));
            }

            public static CreateRequestCommunique<OneShadeGroupCommand> Build(string url, ShadeGroupCommand shadeGroupCommand)
            {
                return new CreateRequestCommunique<OneShadeGroupCommand>(new CommuniqueHeader(url),
                    new OneShadeGroupCommand(shadeGroupCommand));
            }

            /// <summary>
            /// Login is a create request against the login url, with the credentials wrapped in
            /// OneUserCredentials; both BuildLogOut methods target the same url.
            /// </summary>
            public static CreateRequestCommunique<OneUserCredentials> Build(UserCredentials userCredentials)
            {
                return new CreateRequestCommunique<OneUserCredentials>(new CommuniqueHeader(logInUrl),
                        new OneUserCredentials(userCredentials));
            }

            /// <summary>
            /// Sends the new user to the fixed user url; changing an existing user goes through
            /// UpdateRequest with that user's url and an eTag.
            /// </summary>
            public static CreateRequestCommunique<OneUserDefinition> Build(UserDefinition userDefinition)
            {
                return new CreateRequestCommunique<OneUserDefinition>(new CommuniqueHeader(createUserUrl),
                        new OneUserDefinition(userDefinition));
            }

            public static CreateRequestCommunique<OneZoneCommand> Build(string url, ZoneCommand zoneCommand)
            {
                return new CreateRequestCommunique<OneZoneCommand>(new CommuniqueHeader(url), new OneZoneCommand(zoneCommand));
            }

            public static CreateRequestCommunique<OneGatewayCommand> Build(string url, GatewayCommand gatewayCommand)
            {
                return new CreateRequestCommunique<OneGatewayCommand>(new CommuniqueHeader(url), new OneGatewayCommand(gatewayCommand));
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// Delete requests carry only a header and no body.
        /// </summary>
        public static class DeleteRequest
        {
            public static DeleteRequestCommunique Build(string url)
            {
                return new DeleteRequestCommunique(new CommuniqueHeader(url));
            }

            /// <summary>
            /// Logout is a delete on the login url, the same url that CreateRequest uses to log in
            /// with credentials.
            /// </summary>
            public static DeleteRequestCommunique BuildLogOut()
            {
                return Build(logInUrl);
            }
        }
        #endregion

        #region MetaData
        /// <summary>
        /// Metadata requests carry only a header built from the url.
        /// </summary>
        public static class MetadataRequest
        {
            public static MetaDataRequestCommunique Build(string url)
            {
                return new MetaDataRequestCommunique(new CommuniqueHeader(url));
            }
        }
        #endregion

        #region Read
        /// <summary>
        /// Read requests carry only a header built from the url.
        /// </summary>
        public static class ReadRequest
        {
            public static ReadRequestCommunique Build(string url)
            {
                return new ReadRequestCommunique(new CommuniqueHeader(url));
            }
        }
        #endregion

        #region Subscribe
        /// <summary>
        /// Subscribe requests carry only a header; UnsubscribeRequest builds the matching request
        /// for the same url.
        /// </summary>
        public static class SubscribeRequest
        {
            public static SubscribeRequestCommunique Build(string url)
            {
                return new SubscribeRequestCommunique(new CommuniqueHeader(url));
            }
        }
        #endregion

        #region Unsubscribe
        public static class UnsubscribeRequest
        {
            public static UnsubscribeRequestCommunique Build(string url)
            {
                return new UnsubscribeRequestCommunique(new CommuniqueHeader(url));
            }

            /// <summary>
            /// Unsubscribes from the login url, the same url used for login and for the
            /// delete-based logout.
            /// </summary>
            public static UnsubscribeRequestCommunique BuildLogOut()
            {
                return Build(logInUrl);
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Update requests always carry a body. Overloads that take an eTag pass it to
        /// CommuniqueHeader together with the url; the status overloads take no eTag and build the
        /// header from the url alone.
        /// </summary>
        public static class UpdateRequest
        {
            public static UpdateRequestCommunique<T> Build<T>(string url, T messageBody) where T : ICommuniqueBody
            {
                return new UpdateRequestCommunique<T>(new CommuniqueHeader(url), messageBody);
            }

            /// <summary>
            /// Same as the previous overload, except that the header carries the given eTag as well
            /// as the url.
            /// </summary>
            public static UpdateRequestCommunique<T> Build<T>(string url, string eTag, T messageBody) where T : ICommuniqueBody
            {
                return new UpdateRequestCommunique<T>(new CommuniqueHeader(url, eTag), messageBody);
            }

            /// <summary>
            /// Wraps the scene in OneAreaSceneDefinition; the preset, user and zone definition
            /// overloads below take an eTag in the same way.
            /// </summary>
            public static UpdateRequestCommunique<OneAreaSceneDefinition> Build(string url, string eTag,
                AreaSceneDefinition areaSceneDefinition)
            {
                return new UpdateRequestCommunique<OneAreaSceneDefinition>(new CommuniqueHeader(url, eTag),
                    new OneAreaSceneDefinition(areaSceneDefinition));
            }

            /// <summary>
            /// Status updates such as this one build the header from the url alone, with no eTag.
            /// </summary>
            public static UpdateRequestCommunique<OneAreaStatus> Build(string url, AreaStatus areaStatus)
            {
                return new UpdateRequestCommunique<OneAreaStatus>(new CommuniqueHeader(url), new OneAreaStatus(areaStatus));
            }

            public static UpdateRequestCommunique<OneShadeGroupPresetDefinition> Build(string url, string eTag,
                ShadeGroupPresetDefinition shadeGroupPresetDefinition)
            {
                return new UpdateRequestCommunique<OneShadeGroupPresetDefinition>(new CommuniqueHeader(url, eTag),
                    new OneShadeGroupPresetDefinition(shadeGroupPresetDefinition));
            }

            public static UpdateRequestCommunique<OneShadeGroupStatus> Build(string url, ShadeGroupStatus shadeGroupStatus)
            {
                return new UpdateRequestCommunique<OneShadeGroupStatus>(new CommuniqueHeader(url),
                    new OneShadeGroupStatus(shadeGroupStatus));
            }

            public static UpdateRequestCommunique<OneSystemStatus> Build(string url, SystemStatus systemStatus)
            {
                return new UpdateRequestCommunique<OneSystemStatus>(new CommuniqueHeader(url), new OneSystemStatus(systemStatus));
            }

            /// <summary>
            /// Wraps the user in OneUserDefinition and sends it with an eTag; creating a user goes
            /// through CreateRequest with the fixed user url instead.
            /// </summary>
            public static UpdateRequestCommunique<OneUserDefinition> Build(string url, string eTag,
                UserDefinition userDefinition)
            {
                return new UpdateRequestCommunique<OneUserDefinition>(new CommuniqueHeader(url, eTag),
                    new OneUserDefinition(userDefinition));
            }

            public static UpdateRequestCommunique<OneZoneDefinition> Build(string url, string eTag,
                ZoneDefinition zoneDefinition)
            {
                return new UpdateRequestCommunique<OneZoneDefinition>(new CommuniqueHeader(url, eTag),
                    new OneZoneDefinition(zoneDefinition));
            }

            /// <summary>
            /// Wraps the zone status in OneZoneStatus and, like the other status overloads, sends
            /// no eTag.
            /// </summary>
            public static UpdateRequestCommunique<OneZoneStatus> Build(string url, ZoneStatus zoneStatus)
            {
                return new UpdateRequestCommunique<OneZoneStatus>(new CommuniqueHeader(url), new OneZoneStatus(zoneStatus));
            }
        }
        #endregion
    }
}
