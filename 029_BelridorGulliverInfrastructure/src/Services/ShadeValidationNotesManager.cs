/*
 * Derives from Singleton and turns a shade's validation outcome into stored messages, later
 * returning them by severity. GetMessagesIds picks the messages for the given state, stores them
 * in the priority store under that state's priority and hands back their ids. The Get...Infos
 * methods each read one priority band, optionally limited to given ids. Because Unknown and
 * WithoutFabric share the warning priority, their messages come back through GetWarningsInfos, and
 * Dispose empties the store.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.Services
{
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using I18N;

    /// <summary>
    /// Class to manage shade validation notes <see cref="ShadeValidationResultDetail" />
    /// </summary>
    public class ShadeValidationNotesManager : Singleton<ShadeValidationNotesManager>,IDisposable
    {
        #region fields

        /// <summary>
        /// Holds the messages of every shade this manager has been given.
        /// </summary>
        PriorityMessageStore messageStore = new PriorityMessageStore();

        #endregion

        #region constructors
        /// <summary>
        /// Private, so no other class can construct the manager directly.
        /// </summary>
        private ShadeValidationNotesManager()
        {
        }
        #endregion

        #region methods

        /// <summary>
        /// The caller passes the state in rather than it being read from the detail, so the caller
        /// decides the band. Valid and ValidationNotSupported add nothing and return an empty list.
        /// Notices are rebuilt from the detail's features at this call.
        /// </summary>
        public IEnumerable<Guid> GetMessagesIds(ShadeValidationResultDetail shadeValidationDetail, ShadeValidationState shadeValidationState)
        {
            var idsList = new List<Guid>();
            switch (shadeValidationState)
            {
                case ShadeValidationState.WithoutFabric:
                    idsList.AddRange(messageStore.Add(ShadeValidationState.WithoutFabric.GetPriority(), new List<string>()
                    {
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Veloce_WithoutFabricString, (CultureInfo)null)
                    })); break;
                case ShadeValidationState.Unknown:
                    idsList.AddRange(messageStore.Add(ShadeValidationState.Unknown.GetPriority(), new List<string>()
                    {
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.JobSummaryView_ValidationErrorMessage, (CultureInfo)null)
                    }));
                    break;
                case ShadeValidationState.Invalid:
                    idsList.AddRange(messageStore.Add(ShadeValidationState.Invalid.GetPriority(), shadeValidationDetail.Errors.Select(error => error.Message)));
                    break;
                case ShadeValidationState.ValidWithWarnings:
                    idsList.AddRange(messageStore.Add(ShadeValidationState.ValidWithWarnings.GetPriority(), shadeValidationDetail.Warnings.Select(warning => warning.Message)));
                    break;
                case ShadeValidationState.ValidWithNotices:
                    idsList.AddRange(messageStore.Add(ShadeValidationState.ValidWithNotices.GetPriority(), shadeValidationDetail.Notices));
                    break;
            }
            return idsList;
        }

        /// <summary>
        /// Stores a caller-supplied message at warning priority, so it appears among the warnings.
        /// </summary>
        public IEnumerable<Guid> GetMessagesIdsForNonValidatedShades(string message)
        {
            var idsList = new List<Guid>();
            idsList.AddRange(messageStore.Add(ShadeValidationState.ValidWithWarnings.GetPriority(), new List<string>() { message }));

            return idsList;
        }

        public IList<MessageInfo> GetErrorsInfos(IEnumerable<Guid> messagesIds = null)
        {            
            return messageStore.GetMessageInfos(ShadeValidationState.Invalid.GetPriority(), messagesIds);
        }

        public IList<MessageInfo> GetWarningsInfos(IEnumerable<Guid> messagesIds = null)
        {
            return messageStore.GetMessageInfos(ShadeValidationState.ValidWithWarnings.GetPriority(), messagesIds);
        }

        public IList<MessageInfo> GetNoticesInfos(IEnumerable<Guid> messagesIds = null)
        {
            return messageStore.GetMessageInfos(ShadeValidationState.ValidWithNotices.GetPriority(), messagesIds);
        }

        /// <summary>
        /// True when any of the three bands returns a message when queried without an id filter.
        /// </summary>
        public bool IsAnyShadePresent()
        {
            return GetErrorsInfos().Count > 0 || GetWarningsInfos().Count > 0 || GetNoticesInfos().Count > 0;
        }

        /// <summary>
        /// The store is cleared before the base clean-up runs.
        /// </summary>
        public void Dispose()
        {
            messageStore.ClearMessages();
            OnCleanUp();
        }
        #endregion

    }
}
