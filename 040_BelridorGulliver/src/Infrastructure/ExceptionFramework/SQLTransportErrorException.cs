/*
 * Wraps ex under translation entry 3769 with severity ApplicationFatalButNoStackTrace; the layer
 * stays Unknown.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public class SQLTransportErrorException : BelridorException
    {
        public SQLTransportErrorException(Exception ex) : base(StaticTranslations.TranslationList[3769], ex, ExceptionSeverity.ApplicationFatalButNoStackTrace)
        {
        }
    }
}
