/*
 * A notifiable holder that pairs an area template model view with an optional selected area, plus
 * a template settings type and an edit flag, for the template settings views to bind to. Only
 * SelectedAreaFunction raises a change notification. SelectedArea is fixed at construction, and
 * TemplateSettingType and CanEditAreaTemplate are plain auto-properties. ErrorText builds a
 * localized range message from the template's after-hours sensor timeout limits.
 */
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AreaTemplateData : NotifiableDependencyObjectBase
    {
        private AreaTemplateModelView areaTemplate;
        private AreaModelView selectedArea;

        public AreaTemplateData(AreaTemplateModelView areaTemplate, AreaModelView selectedAreaModelView)
        {
            this.areaTemplate = areaTemplate;
            this.selectedArea = selectedAreaModelView;
        }

        /// <summary>
        /// With this constructor, SelectedArea stays null.
        /// </summary>
        public AreaTemplateData(AreaTemplateModelView areaTemplate)
        {
            this.areaTemplate = areaTemplate;
        }

        /// <summary>
        /// Gets or sets the selected area function.
        /// </summary>
        /// <value>
        /// The selected area function.
        /// </value>
        public AreaTemplateModelView SelectedAreaFunction
        {
            get
            {
                return areaTemplate;
            }

            set
            {
                // Reference comparison: assigning the same model view again raises no
                // notification.
                if (this.areaTemplate != value)
                {
                    areaTemplate = value;
                    RaisePropertyChangedEvent("SelectedAreaFunction");
                }
            }
        }

        /// <summary>
        /// Gets the selected area.
        /// </summary>
        /// <value>
        /// The selected area.
        /// </value>
        public AreaModelView SelectedArea
        {
            get
            {
                return this.selectedArea;
            }
        }

        /// <summary>
        /// Gets or sets the type of the template settings.
        /// </summary>
        /// <value>
        /// The type of the template settings.
        /// </value>
        public AreaTemplateType TemplateSettingType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the area template can be edited.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the area template can be edited; otherwise, <c>false</c>.
        /// </value>
        public bool CanEditAreaTemplate { get; set; }

        public string ErrorText
        {
            get
            {
                // Built fresh on every read from the localized after-hours detection label and the
                // minimum and maximum sensor timeouts, so it always reflects the current limits.
                // It needs SelectedAreaFunction and its AfterHourTemplateSetting to be set, and
                // passes a null culture for the inner label lookup.
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimerMustBeBetweenValueNameAndValueName, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AfterHoursDetection, (System.Globalization.CultureInfo)null), SelectedAreaFunction.AfterHourTemplateSetting.MinimumSensorTimeout, SelectedAreaFunction.AfterHourTemplateSetting.MaximumSensorTimeout);
            }
        }

    }
}
