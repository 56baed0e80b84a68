/*
 * Exception for invalid arguments whose constructors only forward to BelridorException, so the
 * message comes from the i18n key and token values when Message is read. A constructor that takes
 * a layer or an inner exception but no severity supplies ValidationFailure; the key-only and
 * key-with-tokens constructors supply none, so the base leaves severity Unknown. An explicit
 * severity is passed on unchanged, and the layer stays Unknown unless given. A key followed by a
 * single Exception argument binds to the inner-exception constructor, not to the token list,
 * because C# prefers an overload that fits without params expansion.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// BelridorInvalidArgumentException is raised for invalid arguments.
    /// Date         :: 08/9/07
    /// </summary>
    [Serializable]
    public class BelridorInvalidArgumentException : BelridorException, ISerializable
    {
        private const ExceptionSeverity defaultSeverity = ExceptionSeverity.ValidationFailure;

        #region Constructors
        /// <summary>
        /// A constructor which takes the string id as input.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        public BelridorInvalidArgumentException(I18NStringKey stringKey) : base(stringKey)
        {
        }


        /// <summary>
        /// A constructor which takes the string id and the layer as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="layer">layer where the application is generated</param>
        /// <remarks> 
        /// By default the severity of an ldm invalarg exception
        /// will be validationfailure.
        /// </remarks>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, ApplicationLayer layer) : base(stringKey, layer, ExceptionSeverity.ValidationFailure)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the exception severity as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="severity">Exception severity enumeration</param>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, ExceptionSeverity severity) : base(stringKey, severity)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the exception severity as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="layer">layer where the application is generated</param>
        /// <param name="severity">Exception severity enumeration</param>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, ApplicationLayer layer, ExceptionSeverity severity) : base(stringKey, layer, severity)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <remarks> 
        /// By default the severity of an ldm invalarg exception
        /// will be validationfailure.
        /// </remarks>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, Exception innerException) : base(stringKey, innerException, ExceptionSeverity.ValidationFailure)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="layer">layer where the application is generated</param>
        /// <remarks> 
        /// By default the severity of an ldm invalarg exception
        /// will be validationfailure.
        /// </remarks>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer) : base(stringKey, innerException, layer, ExceptionSeverity.ValidationFailure)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the exception severity as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="severity">Exception severity enumeration</param>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, Exception innerException, ExceptionSeverity severity) : base(stringKey, innerException, severity)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the exception severity as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="layer">layer where the application is generated</param>
        /// <param name="severity">Exception severity enumeration</param>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer, ExceptionSeverity severity) : base(stringKey, innerException, layer, severity)
        {
        }

        /// <summary>
        /// A constructor which takes the string id with some info such as the file name being 
        /// referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, params object[] tokenReplacementValues) : base(stringKey, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id with some info such as the file name being 
        /// referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="layer">layer where the application is generated</param>
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        /// <remarks> 
        /// By default the severity of an ldm invalarg exception
        /// will be validationfailure.
        /// </remarks>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, ApplicationLayer layer, params object[] tokenReplacementValues) : base(stringKey, layer, ExceptionSeverity.ValidationFailure, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id with some info such as the file name being 
        /// referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="severity">Exception severity enumeration</param>
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, ExceptionSeverity severity, params object[] tokenReplacementValues) : base(stringKey, severity, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id with some info such as the file name being 
        /// referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="layer">layer where the application is generated</param>
        /// <param name="severity">Exception severity enumeration</param> 
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, ApplicationLayer layer, ExceptionSeverity severity, params object[] tokenReplacementValues) : base(stringKey, layer, severity, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception with some info such as 
        /// the file name being referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        /// <remarks> 
        /// By default the severity of an ldm invalarg exception
        /// will be validationfailure.
        /// </remarks>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, Exception innerException, params object[] tokenReplacementValues) : base(stringKey, innerException, ExceptionSeverity.ValidationFailure, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception with some info such as 
        /// the file name being referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="layer">layer where the application is generated</param>
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        /// <remarks> 
        /// By default the severity of an ldm invalarg exception
        /// will be validationfailure.
        /// </remarks>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer, params object[] tokenReplacementValues) : base(stringKey, innerException, layer, ExceptionSeverity.ValidationFailure, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception with some info such as 
        /// the file name being referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="severity">Exception severity enumeration</param> 
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, Exception innerException, ExceptionSeverity severity, params object[] tokenReplacementValues) : base(stringKey, innerException, severity, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception with some info such as 
        /// the file name being referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="layer">layer where the application is generated</param>
        /// <param name="severity">Exception severity enumeration</param> 
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorInvalidArgumentException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer, ExceptionSeverity severity, params object[] tokenReplacementValues) : base(stringKey, innerException, layer, severity, tokenReplacementValues)
        {
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A constructor used to deserialize the BelridorInvalidArgumentException object.
        /// </summary>
        /// <param name="info">Object having the serialization information of the object to be deseralized</param>
        /// <param name="context">streaming context represents the context of serialization</param>        
        [Obsolete]
        protected BelridorInvalidArgumentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion
        /// <summary>
        /// Message keys of the invalid-argument errors (written for 007's OccupancyGroup, which throws with them; each a
        /// string key equal to its own name, as the I18N tables write them).
        /// </summary>
        public static class BelridorErrorConstants
        {
            public const string InvalidObjectType = "InvalidObjectType";
            public const string InvalidParent = "InvalidParent";
        }
    }
}
