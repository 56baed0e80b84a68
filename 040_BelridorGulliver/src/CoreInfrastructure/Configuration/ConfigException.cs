/*
 * Exception types raised for configuration problems, each derived from BelridorException with a
 * fixed message, ApplicationLayer.Unknown and ExceptionSeverity.ApplicationFatal.
 * ConfigAgent.LoadConfigurationFile throws the environment-variable, location and not-well-formed
 * exceptions, while the missing-key exception carries its key in the message.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{
    [Serializable]
    public class ConfigurationInformationMissingException : BelridorException
    {
        /// <summary>
        /// The key is concatenated into the message, so a key of Timeout produces "The expected key
        /// 'Timeout' was missing in ...".
        /// </summary>
        public ConfigurationInformationMissingException(string key) 
            : base("The expected key '" + key + "' was missing in the Belridor.Gulliver.Infrastructure.Configuration.dll.config configuration file.", ApplicationLayer.Unknown, ExceptionSeverity.ApplicationFatal)
        {
        }

        public ConfigurationInformationMissingException(string key, Exception innerException) : base("The expected key '" + key + "' was missing in the Belridor.Gulliver.Infrastructure.Configuration.dll.config configuration file.", innerException, ApplicationLayer.Unknown, ExceptionSeverity.ApplicationFatal)
        {
        }

        /// <summary>
        /// Serialization constructors pass info and context straight to BelridorException and are
        /// marked Obsolete.
        /// </summary>
        [Obsolete]
        protected ConfigurationInformationMissingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    public class EnvironmentVariableNotFoundException : BelridorException
    {
        /// <summary>
        /// Takes no arguments; the message names GulliverConfigurationLocation, the variable
        /// ConfigAgent reads.
        /// </summary>
        public EnvironmentVariableNotFoundException() 
            : base("The Windows environment variable 'GulliverConfigurationLocation' is not set.  This must be set to the location of the Belridor.Gulliver.Infrastructure.Configuration.dll.config file for the software to function correctly.", ApplicationLayer.Unknown, ExceptionSeverity.ApplicationFatal)
        {
        }

        [Obsolete]
        protected EnvironmentVariableNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    public class InvalidConfigurationLocationException : BelridorException
    {
        /// <summary>
        /// The path argument is accepted, but the message text is the same for every path.
        /// </summary>
        public InvalidConfigurationLocationException(string invalidConfigurationPath) 
            : base("The configuration file Belridor.Gulliver.Infrastructure.dll.config could not be found.", ApplicationLayer.Unknown, ExceptionSeverity.ApplicationFatal)
        {
        }

        /// <summary>
        /// This overload also keeps the underlying exception as the inner exception.
        /// </summary>
        public InvalidConfigurationLocationException(string invalidConfigurationPath, Exception innerException) : base("The configuration file Belridor.Gulliver.Infrastructure.dll.config could not be found.", innerException, ApplicationLayer.Unknown, ExceptionSeverity.ApplicationFatal)
        {
        }

        [Obsolete]
        protected InvalidConfigurationLocationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    public class NotWellFormedConfigurationException : BelridorException
    {
        /// <summary>
        /// ConfigAgent passes Path.GetFileName of the loaded path, so the message shows the file
        /// name without its folder.
        /// </summary>
        public NotWellFormedConfigurationException(string fileName) 
            : base("The contents of " + fileName + " are not well formed XML.", ApplicationLayer.Unknown, ExceptionSeverity.ApplicationFatal)
        {
        }

        [Obsolete]
        protected NotWellFormedConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
