/*
 * Holds state shared by a copy/paste operation: general cache and option dictionaries, NameCache
 * entries per object type for numbering pasted names, a paste-in-progress flag, exceptions raised
 * during copy/paste, pre-validation exceptions keyed by graphical object, and those already
 * handled. Callers reach it through the static Instance or GetContext, which ask the replaceable
 * ClipboardContextResolver; by default every call returns the same object.
 * GetMessageForAllExceptions folds the collected exceptions into a single message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    public sealed class ClipboardContext : IClipboardContext
    {
        private IDictionary<object, object> cache;
        private IDictionary<object, object> options;
        private IDictionary<ObjectType, NameCache> nameCache;
        private bool isPasteInProgress;
        private ClipboardExceptionCollection copyPasteExceptions;
        private IDictionary<object, PreValidationException> graphicalObjectExceptions;
        private IList<PreValidationException> handledPreValidationExceptions;
        
        /// <summary>
        /// Replacing the resolver changes which context every later Instance and GetContext call
        /// returns. Contexts already handed out are unaffected.
        /// </summary>
        public static IClipboardContextResolver ClipboardContextResolver
        {
            get;
            set;
        } = new SingletonClipboardContextResolver();

        public static IClipboardContext GetContext()
        {
            return ClipboardContextResolver.ResolveClipboardContext();
        }

        /// <summary>
        /// Internal, so code outside the assembly gets contexts only through the resolver. Every
        /// collection starts empty and non-null.
        /// </summary>
        internal ClipboardContext()
        {
            cache = new Dictionary<object, object>();
            options = new Dictionary<object, object>();
            copyPasteExceptions = new ClipboardExceptionCollection();
            graphicalObjectExceptions = new Dictionary<object, PreValidationException>();
            handledPreValidationExceptions = new List<PreValidationException>();
            nameCache = new Dictionary<ObjectType, NameCache>();
        }

        /// <summary>
        /// Gets an instance of the ClipboardContext. Note that this
        /// static resolution is not thread-safe!
        /// See <see cref="ClipboardContextResolver"/>.
        /// </summary>
        public static IClipboardContext Instance
        {
            get
            {
                return GetContext();
            }
        }

        public IDictionary<ObjectType, NameCache> NameCache
        {
            get
            {
                return this.nameCache;
            }
            set
            {
                this.nameCache = value;
            }
        }

        public IDictionary<object, object> Cache
        {
            get
            {
                return this.cache;
            }
            set
            {
                this.cache = value;
            }
        }

        public IDictionary<object, object> Options
        {
            get
            {
                return options;
            }
            set
            {
                this.options = value;
            }
        }

        public bool IsPasteInProgress
        {
            get
            {
                return isPasteInProgress;
            }
            set
            {
                // The comparison only skips a redundant write; no change notification is raised.
                if (isPasteInProgress != value)
                {
                    this.isPasteInProgress = value;
                }
            }
        }
        public ClipboardExceptionCollection CopyPasteExceptions
        {
            get
            {
                return copyPasteExceptions;
            }
            set
            {
                copyPasteExceptions = value;
            }
        }

        public IDictionary<object, PreValidationException> GraphicalObjectExceptions
        {
            get
            {
                return graphicalObjectExceptions;
            }
            set
            {
                graphicalObjectExceptions = value;
            }
        }

        public IList<PreValidationException> HandledPreValidationExceptions
        {
            get
            {
                return handledPreValidationExceptions;
            }
            set
            {
                handledPreValidationExceptions = value;
            }
        }

        /// <summary>
        /// Builds the text in three steps. First each copy/paste exception message goes on its own
        /// line. Next comes the localized text for key 18112, if any of those exceptions is keyed
        /// by a link-assignment rule code. Last comes one message per distinct error code among the
        /// graphical object exceptions.
        /// </summary>
        public string GetMessageForAllExceptions()
        {
            string messageForAllExceptions = string.Empty;
            foreach (var exception in CopyPasteExceptions.Values)
            {
                // Joining onto the running text puts a newline before every message, including the
                // first, so messages A and B give a newline, A, a newline, then B.
                messageForAllExceptions = string.Join(Environment.NewLine, messageForAllExceptions, exception.Message);
            }

            if (CopyPasteExceptions.Count > 0 && ShouldAppendLinkAssignmentMessage())
            {
                // Appended with no separator, directly after the last copy/paste message.
                messageForAllExceptions += BelridorI18NReader
                    .GetReader()
                    .GetInstance()
                    .GetString((I18NStringKey)18112);
            }

            // Grouping by error code keeps only the first message of each code, in order of first
            // appearance in the dictionary, so three objects failing the same rule add one line.
            foreach (var exceptionGroup in GraphicalObjectExceptions.Values.GroupBy(ex => ex.BusinessRulesErrorCodeEnum))
            {
                messageForAllExceptions = string.Join(Environment.NewLine, messageForAllExceptions, exceptionGroup.First().Message);
            }

            return messageForAllExceptions;
        }

        /// <summary>
        /// Keys of the exception collection may be of other types; only BusinessRulesErrorCodeEnum
        /// keys are tested.
        /// </summary>
        private bool ShouldAppendLinkAssignmentMessage()
        {
            return CopyPasteExceptions
                .Keys
                .OfType<BusinessRulesErrorCodeEnum>()
                .Any(codeEnum => codeEnum.IsLinkAssignmentRule());
        }
    }
}
