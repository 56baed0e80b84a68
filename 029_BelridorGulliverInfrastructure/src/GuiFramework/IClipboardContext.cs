using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    /// <summary>
    /// IClipboardContext provides a place to track seamlessly integrated copy\paste exception aggregation and any other context
    /// tied to the copy\paste of a particular DomainView for reuse.
    /// </summary>
    public interface IClipboardContext
    {
        /// <summary>
        /// Caches AKAS to their shared name objects for the duration of the clipboard context.
        /// Keys are the original AKAS.
        /// </summary>
        IDictionary<object, object> Cache { get; set; }
        /// <summary>
        /// List of exceptions generated within GraphicalObject.CloneGraphicalObject()
        /// </summary>
        ClipboardExceptionCollection CopyPasteExceptions { get; set; }
        /// <summary>
        /// Tracks clipboard pre-validation exceptions which occur during an integrated cut\copy\paste operation.  Cut\copy\pasting \ via GEMIs are
        /// not tracked currently as they are not tied to DVs and have no integrated UIContexts.
        /// Graphical objects with exceptions are the keys, the exception is the value.
        /// </summary>
        IDictionary<object, PreValidationException> GraphicalObjectExceptions { get; set; }

        /// <summary>
        /// A list of Pre-Validation Exceptions that have been handled so we don't get double messages when we do it the second time.
        /// </summary>
        IList<PreValidationException> HandledPreValidationExceptions { get; set; }

        /// <summary>
        /// Sets when the paste is in progress so AKA information is persisted correctly.
        /// </summary>
        bool IsPasteInProgress { get; set; }

        /// <summary>
        /// Caches the NameProvider's TableValues for use during the duration of a clipboard context.
        /// </summary>
        IDictionary<ObjectType, NameCache> NameCache { get; set; }

        /// <summary>
        /// Options are abstractly defined here in order to allow them to be passed up\down (if required) efficiently between Gulliver and Presentation.
        /// </summary>
        IDictionary<object, object> Options { get; set; }
        /// <summary>
        /// Provides the message for all pre and cliptime validation exceptions that have occurred inline with copy\paste.
        /// Necessary as the PreValidationException.Message only passes type and id which is not helpful debug logging.
        /// </summary>
        /// <returns></returns>
        string GetMessageForAllExceptions();
    }
}
