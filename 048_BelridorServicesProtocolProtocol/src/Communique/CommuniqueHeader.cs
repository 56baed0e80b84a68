/*
 * Carries the protocol metadata of a communique: tags, authorization, content type, ETag, body
 * type name, HTTP status, timestamp, URL, elapsed times, directives and progress resources. Each
 * optional value has a Specified check that decides both XML emission and HasData. Most also have
 * a twin property that returns null when the value is unspecified, so the JSON serializer, with
 * EmitDefaultValue = false, leaves it out. All the public constructors funnel into one that copies
 * the client tag and directives from an earlier header and generates a client tag when none is
 * available. Clone copies nested objects and lists deeply.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using DateTimeResources =
        Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
    using DirectivesResources =
        Belridor.Services.Protocol.ProtocolDataContract.DirectivesResourceRepresentation;
    using ProgressResources =
        Belridor.Services.Protocol.ProtocolDataContract.ProgressResourceRepresentation;

    /// <summary>
    /// A CommuniqueHeader contains protocol information needed for communications between an endpoint and its peer.
    /// </summary>
    [XmlType(TypeName = "Header")]
    [DataContract(Name = "Header")]
    public class CommuniqueHeader : ProtocolDataContractBase
    {
        #region Constructors

        /// <summary>
        /// Leaves every member unset, including ClientTag, which stays null here. Only the chained
        /// constructors and Clone generate a tag.
        /// </summary>
        public CommuniqueHeader()
        {
        }

        /// <summary>
        /// (string)null makes the call bind to the constructor that takes a type name string; a
        /// bare null would match both the Type and the string overloads. With no earlier header,
        /// ClientTag becomes a new GUID string.
        /// </summary>
        public CommuniqueHeader(string url)
        : this(null, null, (string)null, null, url)
        {
        }

        public CommuniqueHeader(
            string url,
            string eTag)
        : this(null, eTag, (string)null, null, url)
        {
        }

        /// <summary>
        /// Builds a reply header from an earlier one: the result keeps that header's ClientTag and
        /// Directives, takes the given status, and leaves ETag, body type and URL null.
        /// </summary>
        public CommuniqueHeader(
            CommuniqueHeader communiqueHeader,
            HttpStatusCode? statusCode) : this(
                communiqueHeader,
                null,
                (string)null,
                statusCode,
                null)
        {
        }

        /// <summary>
        /// Records the body type as its assembly-qualified name. messageBodyType must not be null,
        /// because AssemblyQualifiedName is read before the chained constructor runs.
        /// </summary>
        public CommuniqueHeader(
            CommuniqueHeader communiqueHeader,
            HttpStatusCode? statusCode,
            Type messageBodyType) : this(
                communiqueHeader,
                null,
                messageBodyType.AssemblyQualifiedName,
                statusCode,
                null)
        {
        }

        public CommuniqueHeader(
            CommuniqueHeader communiqueHeader,
            HttpStatusCode? statusCode,
            string messageBodyTypeName) :
                this(communiqueHeader,
                     null,
                     messageBodyTypeName,
                     statusCode,
                     null)
        {
        }

        /// <summary>
        /// Same as the type-only reply overload, but also sets ETag.
        /// </summary>
        public CommuniqueHeader(
            CommuniqueHeader communiqueHeader,
            HttpStatusCode? statusCode,
            Type messageBodyType,
            string eTag) :
                this(communiqueHeader,
                     eTag,
                     messageBodyType.AssemblyQualifiedName,
                     statusCode,
                     null)
        {
        }

        public CommuniqueHeader(
            CommuniqueHeader communiqueHeader,
            HttpStatusCode? statusCode,
            string messageBodyTypeName,
            string eTag) :
                this(communiqueHeader,
                     eTag,
                     messageBodyTypeName,
                     statusCode,
                     null)
        {
        }

        /// <summary>
        /// As with the other Type overloads, a null messageBodyType fails when
        /// AssemblyQualifiedName is read.
        /// </summary>
        public CommuniqueHeader(
            CommuniqueHeader communiqueHeader,
            string eTag,
            Type messageBodyType,
            HttpStatusCode? statusCode,
            string url) :
                this(
                    communiqueHeader,
                     eTag,
                     messageBodyType.AssemblyQualifiedName,
                     statusCode,
                     url)
        {
        }

        /// <summary>
        /// Every other public constructor ends here, so the tag rules below apply to all of them.
        /// </summary>
        public CommuniqueHeader(
            CommuniqueHeader communiqueHeader,
            string eTag,
            string messageBodyTypeName,
            HttpStatusCode? statusCode,
            string url)
        {
            // Only ClientTag and Directives carry over from the earlier header. Directives is
            // shared by reference, not cloned, so changing it through either header affects both.
            if (communiqueHeader != null)
            {
                this.ClientTag = communiqueHeader.ClientTag;
                this.Directives = communiqueHeader.Directives;
            }

            // A new GUID string is used only when ClientTag is still null, so an empty tag copied
            // from the earlier header is kept as is. With communiqueHeader null, the tag becomes a
            // fresh 36-character hyphenated GUID.
            if (this.ClientTag == null)
            {
                this.ClientTag = Guid.NewGuid().ToString();
            }

            // These four are always taken from the arguments, never from the earlier header, so an
            // ETag or URL on a request does not carry into a header built from it.
            this.ETag = eTag;
            this.MessageBodyTypeName = messageBodyTypeName;
            this.StatusCode = statusCode;
            this.Url = url;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// It must either be TRUE or not specified to signal the Authority Data endpoint to process
        /// a Communicue for a request that did not originate from a Web endpoint but does
        /// originate from a non-Web device. The Authority Data endpoint uses this header to
        /// determine whether the originator of this Communique should receive notification of
        /// changes initiated by other endpoints or whether it may need to request permission for
        /// privileged operations.  
        /// If this header is not communicated in the HTTP header and this is not present in a
        /// message exchange, then the Authority Data endpoint determines whether the message
        /// originates from a non-Web device by evaluating the content of the communicated
        /// identity token.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? Admin { get; set; }

        /// <summary>
        /// It must either be TRUE or not specified to signal the Authority Data endpoint to process
        /// a Communicue for a request that did not originate from a Web endpoint but does
        /// originate from a non-Web device. The Authority Data endpoint uses this header to
        /// determine whether the originator of this Communique should receive notification of
        /// changes initiated by other endpoints or whether it may need to request permission for
        /// privileged operations.  
        /// If this header is not communicated in the HTTP header and this is not present in a
        /// message exchange, then the Authority Data endpoint determines whether the message
        /// originates from a non-Web device by evaluating the content of the communicated
        /// identity token.
        /// </summary>
        [XmlElement(ElementName = "Admin")]
        public bool AdminForXmlSerializer
        {
            // Reading this when Admin is null throws from Nullable.Value. XmlSerializer checks
            // AdminForXmlSerializerSpecified first, so a null Admin is omitted instead of read. In
            // JSON, Admin itself is the data member.
            get => this.Admin.Value;
            set => this.Admin = value;
        }

        /// <summary>
        /// XmlSerializer pairs this with AdminForXmlSerializer by name to decide whether the Admin
        /// element is written.
        /// </summary>
        [XmlIgnore]
        public bool AdminForXmlSerializerSpecified => this.Admin.HasValue;

        /// <summary>
        /// This is an opaque value that is communicated within the HTTP Authorization header
        /// that a Web client uses to prove its identity with an HTTP request to a Belridor
        /// server.
        /// </summary>
        [XmlElement]
        public string AuthorizationToken { get; set; }

        /// <summary>
        /// An empty token counts as absent, so both XML and JSON omit it and HasData ignores it.
        /// </summary>
        [XmlIgnore]
        public bool AuthorizationTokenSpecified =>
            !string.IsNullOrEmpty(this.AuthorizationToken);

        /// <summary>
        /// The JSON member is named Authorization, while the XML element keeps the property name
        /// AuthorizationToken.
        /// </summary>
        [XmlIgnore]
        [DataMember(
            Name = "Authorization",
            EmitDefaultValue = false)]
        public string AuthorizationTokenForJsonSerializer
        {
            get => this.AuthorizationTokenSpecified
                       ? this.AuthorizationToken
                       : null;
            set => this.AuthorizationToken = value;
        }

        /// <summary>
        /// This is a string that uniquely identifies a Communique and is passed by the client originating the
        /// request that initiated the Communique.
        /// </summary>
        [XmlElement]
        public string ClientTag { get; set; }

        /// <summary>
        /// An empty ClientTag is treated like a missing one for serialization and HasData, though
        /// the constructor replaces only a null one.
        /// </summary>
        [XmlIgnore]
        public bool ClientTagSpecified =>
            !string.IsNullOrEmpty(this.ClientTag);

        [XmlIgnore]
        [DataMember(Name = "ClientTag", EmitDefaultValue = false)]
        public string ClientTagForJsonSerializer
        {
            get => this.ClientTagSpecified
                       ? this.ClientTag
                       : null;
            set => this.ClientTag = value;
        }

        /// <summary>
        /// The MIME content type for the body of an HTTP request being communicated with this message.
        /// For example, application/xml; charset=utf-8
        /// </summary>
        [XmlElement]
        public string ContentType { get; set; }

        /// <summary>
        /// An empty content type is dropped from XML and JSON alike.
        /// </summary>
        [XmlIgnore]
        public bool ContentTypeSpecified =>
            !string.IsNullOrEmpty(this.ContentType);

        [XmlIgnore]
        [DataMember(Name = "ContentType", EmitDefaultValue = false)]
        public string ContentTypeForJsonSerializer
        {
            get => this.ContentTypeSpecified
                       ? this.ContentType
                       : null;
            set => this.ContentType = value;
        }

        /// <summary>
        /// The ETag HTTP response header is an identifier for a group of resources and it is
        /// expected to change whenever one of the resources in the group changes. ETag
        /// should be left unchanged for resource updates that do not change any resources
        /// represented when requesting Zones.
        /// </summary>
        [XmlElement]
        public string ETag { get; set; }

        /// <summary>
        /// An empty ETag is neither serialized nor counted as data.
        /// </summary>
        [XmlIgnore]
        public bool ETagSpecified => !string.IsNullOrEmpty(this.ETag);

        [XmlIgnore]
        [DataMember(Name = "ETag", EmitDefaultValue = false)]
        public string ETagForJsonSerializer
        {
            get => this.ETagSpecified
                       ? this.ETag
                       : null;
            set => this.ETag = value;
        }

        /// <summary>
        /// Per WCF Data Contract naming rules, "Type" cannot be a name for a serialized member
        /// if the type class already has a "Type" member; therefore use MessageBodyType as the
        /// name of this property.
        /// This does not hold any actual Type but a string representation of that type for
        /// serialization. This should be a fully qualified type name as typeof(T).AssemblyQualifiedName
        /// in the form of "namespace.type name, assembly name, assembly version, assembly
        /// culture, assembly public key token"
        /// This is mainly used in asynchronous callbacks so the client can receive type of
        /// requested resource for which the client actually had requested.
        /// </summary>
        [XmlElement(ElementName = "MessageBodyType")]
        public string MessageBodyTypeName { get; set; }

        /// <summary>
        /// Governs the MessageBodyType element, since XmlSerializer pairs Specified properties by
        /// property name, not element name.
        /// </summary>
        [XmlIgnore]
        public bool MessageBodyTypeNameSpecified =>
            !string.IsNullOrEmpty(this.MessageBodyTypeName);

        [XmlIgnore]
        [DataMember(Name = "MessageBodyType", EmitDefaultValue = false)]
        public string MessageBodyTypeNameForJsonSerializer
        {
            // The JSON member uses the name MessageBodyType, matching the XML element name rather
            // than the property name.
            get => this.MessageBodyTypeNameSpecified
                       ? this.MessageBodyTypeName
                       : null;
            set => this.MessageBodyTypeName = value;
        }

        /// <summary>
        /// This header contains the RFC 2612 status code which is defined in RFC 2616
        /// (HTTP/1.1 standard).
        /// </summary>
        [XmlIgnore]
        public HttpStatusCode? StatusCode { get; set; }

        /// <summary>
        /// Has no Specified flag, so XmlSerializer omits the element only when this getter returns
        /// null. HasData tests StatusCode.HasValue directly.
        /// </summary>
        [XmlElement(ElementName = "StatusCode")]
        [DataMember(Name = "StatusCode", EmitDefaultValue = false)]
        public string StatusCodeForSerialization
        {
            get => this.StatusCode.ToIntegrationString();
            set => this.StatusCode = value.ParseHttpStatusCodeIntegrationString();
        }

        /// <summary>
        /// This is a local time stamp for the Communique which is not necessarily mapped to
        /// UTC. Any querying for Communiques should take this into account.
        /// </summary>
        [XmlElement]
        public DateTimeResources.DateTimeForSerialization Timestamp { get; set; }

        /// <summary>
        /// A timestamp object with no data counts as absent.
        /// </summary>
        [XmlIgnore]
        public bool TimestampSpecified =>
            this.Timestamp != null && this.Timestamp.HasData;

        [XmlIgnore]
        [DataMember(Name = "Timestamp", EmitDefaultValue = false)]
        public DateTimeResources.DateTimeForSerialization
        TimestampForJsonSerialization
        {
            // Yields null for a missing or empty timestamp, so no Timestamp member appears in
            // JSON.
            get => this.TimestampSpecified
                       ? this.Timestamp
                       : null;
            set => this.Timestamp = value;
        }

        /// <summary>
        /// This is the URL of a requested resource and is mainly used for Notifications.
        /// </summary>
        [XmlElement]
        public string Url { get; set; }

        /// <summary>
        /// An empty URL is not serialized and does not count as data.
        /// </summary>
        [XmlIgnore]
        public bool UrlSpecified => !string.IsNullOrEmpty(this.Url);

        [XmlIgnore]
        [DataMember(Name = "Url", EmitDefaultValue = false)]
        public string UrlForJsonSerializer
        {
            get => this.UrlSpecified
                       ? this.Url
                       : null;
            set => this.Url = value;
        }

        /// <summary>
        /// No constructor creates this list, so it may be null. Each entry is written as a Time
        /// element inside an ElapsedTimes wrapper.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Time")]
        public List<DateTimeResources.ElapsedTimeValue> ElapsedTimes { get; set; }

        /// <summary>
        /// Checks for null before Count, so both a null list and an empty one count as absent.
        /// </summary>
        [XmlIgnore]
        public bool ElapsedTimesSpecified =>
            this.ElapsedTimes != null && this.ElapsedTimes.Count != 0;

        [XmlIgnore]
        [DataMember(Name = "ElapsedTimes", EmitDefaultValue = false)]
        public List<DateTimeResources.ElapsedTimeValue>
        ElapsedTimesForJsonSerialization
        {
            // Returning null for an empty list keeps an empty ElapsedTimes array out of JSON.
            get => this.ElapsedTimesSpecified ? this.ElapsedTimes : null;
            set => this.ElapsedTimes = value;
        }

        /// <summary>
        /// This is a list of names, each mapped to one or more values, that may be used to convey
        /// resource-specific preferences that a client has regarding characteristics of the
        /// server's handling of their requests.
        /// </summary>
        [XmlElement]
        public DirectivesResources.Directives Directives
        {
            get;
            set;
        }

        /// <summary>
        /// A directives object with no data is treated as absent for XML and HasData.
        /// </summary>
        [XmlIgnore]
        public bool DirectivesSpecified =>
            this.Directives != null && this.Directives.HasData;

        [XmlIgnore]
        [DataMember(
            Name = "Directives",
            EmitDefaultValue = false)]
        public DirectivesResources.Directives
        DirectivesForJsonSerialization
        {
            // Returns null for absent or empty directives, so the JSON member is omitted.
            get => this.DirectivesSpecified ? this.Directives : null;
            set => this.Directives = value;
        }

        /// <summary>
        /// For a given request in the Belridor protocol, a server may send several progress resources back to indicate
        /// how the request is proceeding - e.g. take some time to complete or succssfully messaging different
        /// endpoints.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ProgressResource")]
        public List<ProgressResources.ProgressResource> ProgressResources
        {
            get;
            set;
        }

        /// <summary>
        /// Like ElapsedTimes, this list stays null until assigned. Both null and empty count as
        /// absent, and each entry is written as a ProgressResource element.
        /// </summary>
        [XmlIgnore]
        public bool ProgressResourcesSpecified =>
        this.ProgressResources != null && this.ProgressResources.Count != 0;

        [XmlIgnore]
        [DataMember(
            Name = "ProgressResources",
            EmitDefaultValue = false)]
        public List<ProgressResources.ProgressResource>
            ProgressResourcesForJsonSerialization
        {
            // An empty progress list returns null, so no ProgressResources array reaches JSON.
            get => this.ProgressResourcesSpecified
                       ? this.ProgressResources
                       : null;
            set => this.ProgressResources = value;
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// ORs every presence check. A header built by the chained constructors with a generated
        /// ClientTag therefore always reports true, even when nothing else is set. One from the
        /// parameterless constructor reports false until something is assigned.
        /// </summary>
        public override bool HasData => base.HasData ||
                                        this.AdminForXmlSerializerSpecified ||
                                        this.AuthorizationTokenSpecified ||
                                        this.ClientTagSpecified ||
                                        this.ContentTypeSpecified ||
                                        this.ElapsedTimesSpecified ||
                                        this.ETagSpecified ||
                                        this.MessageBodyTypeNameSpecified ||
                                        this.StatusCode.HasValue ||
                                        this.TimestampSpecified ||
                                        this.UrlSpecified ||
                                        this.DirectivesSpecified ||
                                        this.ProgressResourcesSpecified;

        /// <summary>
        /// Copies value fields directly and clones reference fields, so the copy can be changed
        /// without touching the source.
        /// </summary>
        public override object Clone()
        {
            // A null ClientTag is replaced by a new GUID, so cloning a header without a tag gives
            // a copy whose tag is set. Directives is cloned here, unlike in the constructor, which
            // shares it.
            CommuniqueHeader communiqueHeader =
                new CommuniqueHeader
                {
                    Admin = this.Admin,
                    AuthorizationToken = this.AuthorizationToken == null
                                             ? null
                                             : (string)this.AuthorizationToken.Clone(),
                    ClientTag = this.ClientTag == null
                                    ? Guid.NewGuid().ToString()
                                    : (string)this.ClientTag.Clone(),
                    ContentType = this.ContentType == null
                                      ? null
                                      : (string)this.ContentType.Clone(),
                    ETag = this.ETag == null ? null : (string)this.ETag.Clone(),
                    MessageBodyTypeName = this.MessageBodyTypeName == null
                        ? null
                        : (string)this.MessageBodyTypeName.Clone(),
                    StatusCode = this.StatusCode,
                    Timestamp = this.Timestamp == null
                                    ? null
                                    : (DateTimeResources.DateTimeForSerialization)
                                      this.Timestamp.Clone(),
                    Url = this.Url == null ? null : (string)this.Url.Clone(),
                    Directives = this.Directives == null
                        ? null
                        : (DirectivesResources.Directives)this.Directives.Clone()
                };

            // A null list stays null and an empty one becomes a new empty list. Each element is
            // cloned, so two elapsed times give the copy two new objects.
            if (this.ElapsedTimes != null)
            {
                communiqueHeader.ElapsedTimes = new
                List<DateTimeResources.ElapsedTimeValue>();
                foreach (DateTimeResources.ElapsedTimeValue elapsedTime in
                         this.ElapsedTimes)
                {
                     communiqueHeader.ElapsedTimes.Add(
                         (DateTimeResources.ElapsedTimeValue)elapsedTime.Clone());
                }
            }

            // Progress resources follow the same rule: null stays null, and each entry is cloned
            // into a new list.
            if (this.ProgressResources != null)
            {
                communiqueHeader.ProgressResources =
                    new List<ProgressResources.ProgressResource>();

                foreach (ProgressResources.ProgressResource progressResource in
                    this.ProgressResources)
                {
                    communiqueHeader.ProgressResources.Add(
                        (ProgressResources.ProgressResource)progressResource.Clone());
                }
            }

            return communiqueHeader;
        }

        #endregion // Methods
    }
}
