/*
 * Signals a failed environment check with a plain message, tagged with an unspecified application
 * layer and RequiredActionTaken severity; deserialization goes through the base class.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    [Serializable]
    public class EnvironmentCheckerException : BelridorException
    {
        public EnvironmentCheckerException(string message)
            : base(message, ApplicationLayer.Unknown, ExceptionSeverity.RequiredActionTaken)
        {
        }

        [Obsolete]
        protected EnvironmentCheckerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }
}
