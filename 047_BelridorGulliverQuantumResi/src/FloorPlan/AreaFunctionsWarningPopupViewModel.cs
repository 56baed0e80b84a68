/*
 * Supplies the validation popup with an area's distinct error and warning texts and flags saying
 * which list to show. It is filled through an InitializeWarningPopUp UI event in the AreaFunction
 * context. The event's payload is either an Area or an area template list item, and each
 * Initialize overload sets the flags its own way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class AreaFunctionsWarningPopupViewModel : ViewModelBase
    {

        #region Input & Output

        /// <summary>
        /// Stores a deferred query over the area's result for every AreaItemType, so ErrorMessages
        /// and WarningMessages re-read area.AreaValidationResult each time they are enumerated,
        /// while the two flags are computed once here.
        /// </summary>
        public void Initialize(Area area)
        {
            Initialize();

            //Initialize the validation messages
            validationMessages = Enum.GetValues(typeof(AreaItemType)).Cast<AreaItemType>()
                                 .Select(item => area.AreaValidationResult[item]);

            //Determine whether to show Error or Warning messages
            ShowErrorMessages = ErrorMessages.Any();
            ShowWarningMessages = WarningMessages.Any();
        }

        /// <summary>
        /// Error mode applies when any assigned area has a non-empty error message for any item
        /// type; otherwise warning mode applies, even if no warnings exist. validationMessages holds
        /// the results of every assigned area for every item type.
        /// </summary>
        public void Initialize(AreaTemplate areaTemplate)
        {
            Initialize();

            validationMessages = areaTemplate.GetAssignedAreas()
                                 .SelectMany(area => Enum.GetValues(typeof(AreaItemType)).Cast<AreaItemType>()
                                                         .Select(item => area.AreaValidationResult[item]));

            if (areaTemplate.GetAssignedAreas().Any(area =>
                                                   Enum.GetValues(typeof(AreaItemType)).Cast<AreaItemType>()
                                                       .Select(item => area.AreaValidationResult[item])
                                                       .Where(item => !String.IsNullOrEmpty(item.ErrorMessage))
                                                       .Select(item => item.ErrorMessage).Distinct().Any()))
            {
                //Error Message
                ShowErrorMessages = true;
                ShowWarningMessages = false;
            }
            else
            {
                //Warning Message
                ShowErrorMessages = false;
                ShowWarningMessages = true;
            }            
        }

        #endregion

        #region Private Methods

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnInitializeWarningPopUp,
                QuantumResiUICommunicationType.InitializeWarningPopUp,
                args => args.UIContext == QuantumResiUIContext.AreaFunction, false);
        }

        private void OnInitializeWarningPopUp(UICommunicationEventArgs obj)
        {
            // Data must be an Area or an AreaTemplateListItemViewModel; any other non-null type
            // fails the direct cast below with InvalidCastException, and a null payload is
            // ignored.
            if (obj == null || obj.Data == null)
            {
                return;
            }

            var area = obj.Data as Area;
            if (area != null)
            {
                Initialize(area);
                return;
            }

            var areaTemplate = ((AreaTemplateListItemViewModel)obj.Data).AreaTemplate;
            if (areaTemplate != null)
            {
                Initialize(areaTemplate);
            }

        }

        #endregion

        #region UI bound properties

        public IEnumerable<string> ErrorMessages
        {
            get
            {
                // Blank texts are skipped and duplicates collapse, so two item types reporting the
                // same error show it once.
                return validationMessages.Where(item => !String.IsNullOrEmpty(item.ErrorMessage))
                           .Select(item => item.ErrorMessage).Distinct();
            }
        }

        public IEnumerable<string> WarningMessages
        {
            get
            {
                return validationMessages.Where(item => !String.IsNullOrEmpty(item.WarningMessage))
                           .Select(item => item.WarningMessage).Distinct();
            }
        }

        private IEnumerable<AreaItemValidationMessage> validationMessages = new List<AreaItemValidationMessage>();

        public Boolean ShowErrorMessages { get; private set; }

        public Boolean ShowWarningMessages { get; private set; }

        #endregion
    }
}
