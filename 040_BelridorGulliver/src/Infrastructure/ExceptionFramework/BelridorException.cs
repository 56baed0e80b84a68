/*
 * Base type for the application's exceptions, holding a severity, an application layer and a
 * logged flag beside the standard Exception data. Constructors follow two paths: string-message
 * ones hand the text to Exception and reset the extra fields through IntializeMembers, while
 * key-based ones chain down to a few terminal constructors that store an I18NStringKey, optional
 * token values and a locale taken from I18NConfiguration.CurrentUICulture. Message resolves the
 * key through BelridorI18NReader on every read, and two further properties resolve it in the
 * invariant culture or the stored locale. Serialization carries only the logged flag, severity and
 * layer.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Diagnostics;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// BelridorException is the super class of the application's exceptions.
    /// The message is retrieved from the i18n resources when a String Key is given.
    /// Date         :: 08/9/07
    /// </summary>
    [Serializable]
    public class BelridorException : Exception, ISerializable
    {
        /// <summary>
        /// Written for the build: the keys that 007's commands throw BelridorException with by name
        /// (BelridorException.ExceptionCode.ProjManNotImplementedExceptionCode, from the UndoDo of a command
        /// that has no undo step); the first commit declares them nowhere.
        /// </summary>
        public static class ExceptionCode
        {
            public static readonly I18NStringKey ProjManNotImplementedExceptionCode = "ProjManNotImplementedExceptionCode";
        }

        /// <summary>
        /// Written for the build: the message keys that 007's DeviceSceneCompiler throws BelridorException with
        /// (BelridorException.GULBI0116 and the like); the first commit declares them nowhere. Each key is its own name.
        /// </summary>
        public static readonly I18NStringKey GULBI0116 = "GULBI0116";
        public static readonly I18NStringKey GULBL0139 = "GULBL0139";
        public static readonly I18NStringKey GULBSS0040 = "GULBSS0040";

        #region Constants
        /// <summary>
        /// Keys under which GetObjectData stores the three extra fields and the serialization
        /// constructor reads them back; both sides must use the same names, since SerializationInfo
        /// throws when a requested name is missing.
        /// </summary>
        const string propertyNamehasBeenLogged = "hasBeenLogged";
        const string propertyNameseverity = "severity";
        const string propertyNamelayer = "layer";
        #endregion

        /// <summary>
        /// False after every constructor; only the HasBeenLogged setter or deserialization changes
        /// it.
        /// </summary>
        private bool hasBeenLogged;
        private ExceptionSeverity severity;
        private ApplicationLayer layer;
        /// <summary>
        /// When non-null, Message and the two MessageWithoutStringKey properties build their text
        /// from this key instead of the message held by Exception; the string-message constructors
        /// leave it null.
        /// </summary>
        private I18NStringKey stringKey;
        /// <summary>
        /// Substitution values handed to the reader together with the key; null unless a params
        /// constructor was used, and the caller's array is kept by reference.
        /// </summary>
        private object[] tokenReplacementValues;
        /// <summary>
        /// Culture for MessageWithoutStringKeyInUserLocale; key-based constructors without an
        /// explicit locale take the current UI culture at construction, so later culture changes do
        /// not affect it. String-message constructors leave it null.
        /// </summary>
        private CultureInfo locale;

        #region Constructors

        ///<summary>
        /// A constructor to intitialize members from the serialized object
        ///</summary>
        ///<param name="info"></param>
        ///<param name="context"></param>
        [Obsolete]
        protected BelridorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // set the hasBeenLogged member variable to default 

            IntializeMembers();

            // Restores the fields written by GetObjectData over the defaults set just above. The
            // key, token values, locale and error code are not serialized, so after a round trip
            // Message falls back to the base message.
            if (info != null)
            {
                HasBeenLogged = info.GetBoolean(propertyNamehasBeenLogged);
                Severity = (ExceptionSeverity)info.GetValue(propertyNameseverity, typeof(ExceptionSeverity));
                Layer = (ApplicationLayer)info.GetValue(propertyNamelayer, typeof(ApplicationLayer));
            }
        }

        /// <summary>
        /// A contructor that takes only message as parameter.
        /// </summary>
        /// <param name ="message">Error message which has to be logged</param>
        public BelridorException(string message) : base(message)
        {
            // The key stays null, so Message returns the text passed to Exception.
            IntializeMembers();
        }

        /// <summary>
        /// A contructor that takes only message, layer as parameters.
        /// </summary>
        /// <param name ="message">Error message which has to be logged</param>
        /// <param name="layer"></param>
        public BelridorException(string message, ApplicationLayer layer) : base(message)
        {
            IntializeMembers();
            // Set after IntializeMembers so the caller's value replaces the Unknown default; the
            // other string-message constructors follow the same order.
            Layer = layer;
        }

        /// <summary>
        /// A constructor that takes only message and severity as parameters.
        /// </summary>
        /// <param name ="message">Error message which has to be logged</param>
        /// <param name="severity"></param>
        public BelridorException(string message, ExceptionSeverity severity) : base(message)
        {
            IntializeMembers();
            Severity = severity;
        }

        /// <summary>
        /// A contructor that takes  message and exception as input parameters.
        /// </summary>
        /// <param name ="message">Error message which has to be logged</param>
        /// <param name ="innerException">Inner exception generated</param>
        public BelridorException(string message, Exception innerException) : base(message, innerException)
        {
            IntializeMembers();
        }

        /// <summary>
        /// A contructor that takes  message, exception and layer as input parameters.
        /// </summary>
        /// <param name ="message">Error message which has to be logged</param>
        /// <param name ="innerException">Inner exception generated</param>
        /// <param name ="layer">layer where the exception has been raised further</param>
        public BelridorException(string message, Exception innerException, ApplicationLayer layer) : base(message, innerException)
        {
            IntializeMembers();
            Layer = layer;
        }

        /// <summary>
        /// A constructor that takes  message, exception and severity
        /// as input parameters.
        /// </summary>
        /// <param name ="message">Error message which has to be logged</param>
        /// <param name ="innerException">Inner exception generated</param>
        /// <param name ="severity">Severity defined for the raised exception</param>
        public BelridorException(string message, Exception innerException, ExceptionSeverity severity) : base(message, innerException)
        {
            IntializeMembers();
            Severity = severity;
        }

        /// <summary>
        /// A constructor that takes  message, severity and the layer name as input parameter
        /// </summary>
        /// <param name ="message">Error message which has to be logged</param>
        /// <param name ="severity">Severity defined for the raised exception</param>
        /// <param name ="layer">layer where the exception has been raised further</param>
        protected BelridorException(string message, ApplicationLayer layer, ExceptionSeverity severity) : base(message)
        {
            IntializeMembers();
            Layer = layer;
            Severity = severity;
        }

        /// <summary>
        ///  A constructor that takes  message, exception, severity and the layer name as input parameter
        /// </summary>
        /// <param name ="message">Error message which has to be logged</param>
        /// <param name ="innerException">Inner exception generated</param>
        /// <param name ="severity">Severity defined for the raised exception</param>
        /// <param name ="layer">layer where the exception has been raised further</param>
        protected BelridorException(string message, Exception innerException, ApplicationLayer layer, ExceptionSeverity severity) : base(message, innerException)
        {
            IntializeMembers();
            Layer = layer;
            Severity = severity;
        }

        /// <summary>
        /// A constructor which takes the string id as a input and retrives the string based
        /// on the default locale.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        public BelridorException(I18NStringKey stringKey) : this(stringKey, ApplicationLayer.Unknown, ExceptionSeverity.Unknown)
        {
        }

        /// <summary>
        /// The only constructor that sets ErrorCode. It chains through the key, inner exception,
        /// layer and severity overload with layer Unknown, so the locale is the UI culture at
        /// construction and Message later appends the code.
        /// </summary>
        public BelridorException(I18NStringKey stringKey, int errorCode, Exception innerException, ExceptionSeverity exceptionSeverity) : this(stringKey, innerException, ApplicationLayer.Unknown, exceptionSeverity)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// A constructor which takes the string id as a input and retrives the string based
        /// on the default locale.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="layer">layer where the application is generated</param>
        public BelridorException(I18NStringKey stringKey, ApplicationLayer layer) : this(stringKey, layer, ExceptionSeverity.Unknown)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the exception severity as inputs and
        /// retrieves the string based on default locale.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="severity">Exception severity enumeration</param>
        public BelridorException(I18NStringKey stringKey, ExceptionSeverity severity) : this(stringKey, ApplicationLayer.Unknown, severity)
        {
        }

        /// <summary>
        /// A constructor that takes stringkey, layer, severity and locale as input parameters.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>        
        /// <param name="layer"></param>
        /// <param name="severity">Exception severity enumeration</param>
        /// <param name="locale">Exception locale info</param>
        public BelridorException(I18NStringKey stringKey, ApplicationLayer layer, ExceptionSeverity severity, CultureInfo locale)
        {
            // No Exception constructor is named, so Exception's parameterless one runs and there
            // is no inner exception. The key-only, key-and-layer and key-and-severity overloads
            // all end here, each with tokenReplacementValues left null.
            hasBeenLogged = false;
            this.stringKey = stringKey;
            this.layer = layer;
            Severity = severity;
            this.locale = locale;
        }

        /// <summary>
        /// A constructor that takes stringkey, layer and severity
        /// </summary>
        /// <param name="stringKey">i18n string key</param>        
        /// <param name="layer"></param>
        /// <param name="severity">Exception severity enumeration</param>
        public BelridorException(I18NStringKey stringKey, ApplicationLayer layer, ExceptionSeverity severity) : this(stringKey, layer, severity, I18NConfiguration.CurrentUICulture)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="innerException">Exception causing this exception</param>
        public BelridorException(I18NStringKey stringKey, Exception innerException) : this(stringKey, innerException, ApplicationLayer.Unknown, ExceptionSeverity.Unknown)
        {
        }

        /// <summary>
        /// A constructor which takes the string id, exception and the layer as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="layer">layer where the exception is generated</param>
        public BelridorException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer) : this(stringKey, innerException, layer, ExceptionSeverity.Unknown)
        {
        }

        /// <summary>
        /// A constructor which takes the string id, exception and exceptionseverity as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="severity">Exception severity enumeration</param>
        public BelridorException(I18NStringKey stringKey, Exception innerException, ExceptionSeverity severity) : this(stringKey, innerException, ApplicationLayer.Unknown, severity)
        {
        }

        /// <summary>
        /// A constructor which takes the string id, inner exception, layer and severity as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="layer">layer where the exception is generated</param>
        /// <param name="severity">Exception exceptionseverity enumeration</param>
        public BelridorException(I18NStringKey stringKey, CultureInfo locale, Exception innerException, ApplicationLayer layer, ExceptionSeverity severity) : base(string.Empty, innerException)
        {
            // Terminal overload for a key plus an inner exception without tokens. Exception
            // receives string.Empty with the inner exception, so base.Message carries no text of
            // its own and matters only when stringKey is null.
            hasBeenLogged = false;
            this.stringKey = stringKey;
            this.locale = locale;
            this.layer = layer;
            Severity = severity;
        }

        /// <summary>
        /// A constructor that takes inner exception, stringkey, layer and severity as input parameters.
        /// </summary>
        /// <param name="innerException">Inner Exception</param>
        /// <param name="stringKey">i18n string key</param>        
        /// <param name="layer"></param>
        /// <param name="severity">Exception severity enumeration</param>
        public BelridorException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer, ExceptionSeverity severity) : this(stringKey, I18NConfiguration.CurrentUICulture, innerException, layer, severity)
        {
        }

        /// <summary>
        /// A constructor which takes the string id with some info such as the file name being
        /// referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>        
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorException(I18NStringKey stringKey, params object[] tokenReplacementValues) : this(stringKey, ApplicationLayer.Unknown, ExceptionSeverity.Unknown, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id with some info such as the file name being
        /// referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="layer">layer where the exception is generated</param>            
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorException(I18NStringKey stringKey, ApplicationLayer layer, params object[] tokenReplacementValues) : this(stringKey, I18NConfiguration.CurrentUICulture, layer, ExceptionSeverity.Unknown, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id with some info such as the file name being
        /// referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="layer">layer where the exception is generated</param>
        /// <param name="severity">Exception severity enumeration</param> 
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorException(I18NStringKey stringKey, ApplicationLayer layer, ExceptionSeverity severity, params object[] tokenReplacementValues) : this(stringKey, I18NConfiguration.CurrentUICulture, layer, severity, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id with some info such as the file name being
        /// referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param> 
        /// <param name="severity">Exception severity enumeration</param> 
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorException(I18NStringKey stringKey, ExceptionSeverity severity, params object[] tokenReplacementValues) : this(stringKey, ApplicationLayer.Unknown, severity, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id with some info such as the file name being
        /// referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param> 
        /// <param name="layer">layer where the exception is generated</param>
        /// <param name="severity">Exception severity enumeration</param> 
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorException(I18NStringKey stringKey, CultureInfo locale, ApplicationLayer layer, ExceptionSeverity severity, params object[] tokenReplacementValues)
        {
            // Terminal overload for tokens without an inner exception; like the overload at the
            // top it relies on Exception's parameterless constructor. The key-with-tokens
            // overloads that take a layer, a severity, both or neither all arrive here.
            this.stringKey = stringKey;
            this.tokenReplacementValues = tokenReplacementValues;

            hasBeenLogged = false;
            this.layer = layer;
            Severity = severity;

            this.locale = locale;
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception with some info such as 
        /// the file name being referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="innerException">Exception causing this exception</param>        
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorException(I18NStringKey stringKey, Exception innerException, params object[] tokenReplacementValues) : this(stringKey, innerException, ApplicationLayer.Unknown, ExceptionSeverity.Unknown, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception with some info such as
        /// the file name being referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="layer">layer where the exception is generated</param>                
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer, params object[] tokenReplacementValues) : this(stringKey, I18NConfiguration.CurrentUICulture, innerException, layer, ExceptionSeverity.Unknown, tokenReplacementValues)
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
        public BelridorException(I18NStringKey stringKey, Exception innerException, ExceptionSeverity severity, params object[] tokenReplacementValues) : this(stringKey, innerException, ApplicationLayer.Unknown, severity, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception with some info such as
        /// the file name being referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="layer">layer where the exception is generated</param>        
        /// <param name="severity">Exception severity enumeration</param> 
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorException(I18NStringKey stringKey, CultureInfo locale, Exception innerException, ApplicationLayer layer, ExceptionSeverity severity, params object[] tokenReplacementValues) : base(string.Empty, innerException)
        {
            // Terminal overload for key, inner exception and tokens; every key-and-inner-exception
            // overload with a params argument ends here after filling in Unknown and the current
            // UI culture.
            hasBeenLogged = false;
            this.stringKey = stringKey;
            this.tokenReplacementValues = tokenReplacementValues;
            this.layer = layer;
            Severity = severity;
            this.locale = locale;
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception with some info such as
        /// the file name being referenced.
        /// </summary>
        /// <param name="stringKey">i18nstring key of the exception file</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <param name="layer">layer where the exception is generated</param>        
        /// <param name="severity">Exception severity enumeration</param> 
        /// <param name="tokenReplacementValues">token replacement values associated with the exception file</param>
        public BelridorException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer, ExceptionSeverity severity, params object[] tokenReplacementValues) : this(stringKey, I18NConfiguration.CurrentUICulture, innerException, layer, severity, tokenReplacementValues)
        {
        }
        #endregion

        /// <summary>
        /// Sets and gets the hasBeenLogged member variable which indicates whether the exception
        /// has been logged.
        /// </summary>
        public bool HasBeenLogged { get => hasBeenLogged; set => hasBeenLogged = value; }
        /// <summary>
        /// Sets and gets the severity member variable which indicates the 
        /// severity of the exception.
        /// </summary>
        public ExceptionSeverity Severity { get => severity; set => severity = value; }

        /// <summary>
        /// Sets and gets the layer member variable which indicates the 
        /// layer of the exception.
        /// </summary>
        public ApplicationLayer Layer { get => layer; set => layer = value; }

        /// <summary>
        /// Null unless the error-code constructor was used; when set, Message appends it.
        /// </summary>
        public int? ErrorCode { get; private set; } = null;

        /// <summary>
        /// Overriding the Exception.Message to return the string retrieved from the i18n
        /// resources.
        /// </summary>
        #region Methods
        public override string Message
        {
            get
            {
                // Key-based exceptions get their text from the reader on each read, so the result
                // follows the reader's current state; the culture stored in locale is not passed
                // by this getter.
                if (stringKey != null)
                {
                    // The second argument is false only for BusinessRule severity; Unknown and
                    // every other severity pass true. tokenReplacementValues is null here when no
                    // params constructor was used.
                    string result = BelridorI18NReader.GetReader().GetInstance().GetExceptionString(stringKey, (severity != ExceptionSeverity.BusinessRule), tokenReplacementValues);

                    // Example: with ErrorCode 42 and looked-up text "Save failed", the result
                    // becomes "Save failed (label: 42).", where the label is translation entry
                    // 36060 resolved through GetString. A final period is always added after the
                    // parenthesis.
                    if (ErrorCode != null)
                    {
                        var errorCodeText = BelridorI18NReader.GetReader().GetInstance().GetString(StaticTranslations.TranslationList[36060]);
                        result = $"{result} ({errorCodeText}: {ErrorCode.Value}).";
                    }
                    return result;
                }
                // String-message constructors and deserialized instances end here with the text
                // Exception holds.
                return base.Message;
            }
        }

        /// <summary>
        /// Defaults for the string-message and serialization constructors, which do not pass
        /// through a key-based chain; callers set layer or severity after this call so that their
        /// values win.
        /// </summary>
        private void IntializeMembers()
        {
            HasBeenLogged = false;
            Layer = ApplicationLayer.Unknown;
            Severity = ExceptionSeverity.Unknown;
        }

        /// <summary>
        /// Returns the Exception message looked up in the invariant culture.
        /// </summary>
        public string MessageWithoutStringKey
        {
            get
            {
                // Same lookup as Message, but always in the invariant culture, with the second
                // argument false and no error-code suffix. Failures in the reader propagate,
                // unlike in the user-locale variant below.
                if (stringKey != null)
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetExceptionString(stringKey, false, CultureInfo.InvariantCulture, tokenReplacementValues);
                }
                return base.Message;
            }
        }

        /// <summary>
        /// Returns the Exception message looked up in the exception's locale.
        /// </summary>
        public string MessageWithoutStringKeyInUserLocale
        {
            get
            {
                try
                {
                    // String-message exceptions reach this point with a null locale. The getter
                    // fills it with the current UI culture and keeps it, so reading this property
                    // changes the instance even when no key is present.
                    if (locale == null)
                    {
                        locale = I18NConfiguration.CurrentUICulture;
                    }

                    if (stringKey != null)
                    {
                        return BelridorI18NReader.GetReader().GetInstance().GetExceptionString(stringKey, false, locale, tokenReplacementValues);
                    }
                }
                catch
                {
                    // Any failure in the culture read or the lookup is swallowed, and the base
                    // message is returned with the "(i18n failed)" prefix, so reader errors never
                    // escape this property.
                    return "(i18n failed)" + base.Message;
                }
                return base.Message;
            }
        }


        /// <summary>
        /// exception must not be null, because its members are read without a check.
        /// GetBaseException returns the innermost exception of the InnerException chain, or
        /// exception itself when there is none, so the root message, target method and stack trace
        /// describe the deepest cause.
        /// </summary>
        public static string ExceptionDetailWithStackTrace(Exception exception)
        {
            String details = String.Empty;
            String targetMethod = String.Empty;
            String messageException = String.Empty;
            String whereExceptionOccured = String.Empty;
            // These headers are joined directly to the trace that follows, with no line break
            // between header and trace.
            string stackTrace = "******** Stack Trace *********";
            string baseStackTrace = "******** BaseStack Trace *********";
            string innerStackTrace = "******** InnerException Trace *********";

            if (exception.GetBaseException() != null)
            {
                var inMessageExceptionPart = exception.GetBaseException();
                messageException = inMessageExceptionPart.Message;
                if (inMessageExceptionPart.TargetSite != null)
                {
                    targetMethod = inMessageExceptionPart.TargetSite.ToString();
                }
                whereExceptionOccured = inMessageExceptionPart.StackTrace;
            }
            // Order: source, target site of exception, target site of the root cause, root
            // message, the inner exception's full ToString, then the outer stack trace and, after
            // a blank line, the root stack trace. Null parts such as a missing TargetSite or
            // StackTrace become empty text in the interpolation.
            details = $"{exception.Source}{Environment.NewLine}{exception.TargetSite}{Environment.NewLine}{targetMethod}{Environment.NewLine}{messageException}{Environment.NewLine}{exception.InnerException}{Environment.NewLine}{stackTrace}{exception.StackTrace}{Environment.NewLine}{Environment.NewLine}{baseStackTrace}{whereExceptionOccured}";
            if (exception.InnerException != null)
            {
                // With an inner exception the text gains a leading newline and ends with the inner
                // exception's message and stack trace under their header. Levels below the direct
                // inner exception appear only through the root-cause part and the inner ToString
                // above.
                details = $"{Environment.NewLine}{details}{innerStackTrace}{exception.InnerException.Message}{Environment.NewLine}{exception.InnerException.StackTrace}";
            }
            return details;
        }
        #endregion

        ///<summary>
        /// To serialize the object
        ///</summary>
        ///<param name="info"></param>
        ///<param name="context"></param>
        [Obsolete]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the three extra fields before base.GetObjectData adds the standard Exception
            // data. Derived classes add their own values and then call this method.
            if (info != null)
            {
                info.AddValue(propertyNamehasBeenLogged, HasBeenLogged);
                info.AddValue(propertyNameseverity, Severity);
                info.AddValue(propertyNamelayer, Layer);
            }
            base.GetObjectData(info, context);
        }
    }
}
