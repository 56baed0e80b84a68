/*
 * Exception whose default message is translation entry 33619, turned into text by GetString when
 * the exception is constructed, so it keeps the culture of that moment.
 */
using System.Text;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public class ProcessorVersionNotFoundException : BelridorException
    {
        public ProcessorVersionNotFoundException() : base(I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.StaticTranslations.TranslationList[33619]))
        {
        }

        public ProcessorVersionNotFoundException(string message) : base(message)
        {
        }
    }
}
