/*
 * Exposes an area template's daylighting settings to the UI, reading and writing straight through
 * to the wrapped DaylightingTemplateSetting. The target set point is also offered as a percent
 * string, which is parsed and range-checked on the way in. The time-clock list is rebuilt from the
 * parent AreaTemplateModelView's events every time it is read. A change of
 * IsDaylightHarvestingEnabled on the parent raises a change notice for that list, so bindings read
 * it again. The summary text is built from an I18N format string on each read.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace Belridor.Gulliver.ModelViews
{
    public class DaylightHarvestTemplateSettingModelView : DomainObjectModelViewBase, IParentModelViewType<AreaTemplateModelView, AreaTemplate>
    {
        /// <summary>
        /// One instance lives as long as the view model. TimeClockTemplateSettings clears and
        /// refills it rather than replacing it, so bound views keep the same collection and see the
        /// Clear and Add notices.
        /// </summary>
        private ObservableCollection<TimeClockEventTemplateModelView> timeClockTemplateSettings = new ObservableCollection<TimeClockEventTemplateModelView>();
        
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);

            // Relies on the base initialization having set ParentModelView; a null parent would
            // throw here.
            this.ParentModelView.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(parentModelView_PropertyChanged);
        }
        
        void parentModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only this parent property matters here, because the list below is derived from the
            // parent's time-clock events and bindings must be told to read it again.
            if (e.PropertyName == "IsDaylightHarvestingEnabled")
            {
                OnPropertyChanged("TimeClockTemplateSettings");
            }
        }
        
        private string CalculateDaylightHarvestingSummary()
        {
            // Desired light level goes in as argument 0 and work surface height as argument 1,
            // both already turned into strings.
            object[] arguments =
            {
                this.DesiredLightLevel.ToString(), this.WorkSurfaceHeight.ToString()
            };

            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightHarvestingSummary, arguments);
        }

        internal DaylightingTemplateSetting DaylightHarvestTemplateSetting
        {
            get
            {
                return (DaylightingTemplateSetting)this.DomainObject;
            }
        }
        
        public ushort DesiredLightLevel
        {
            get
            {
                return this.DaylightHarvestTemplateSetting.DesiredLightLevel;
            }
            set
            {
                this.DaylightHarvestTemplateSetting.DesiredLightLevel = value;
            }
        }

        public short TargetSetPoint
        {
            get
            {
                return this.DaylightHarvestTemplateSetting.TargetSetPoint;
            }
            set
            {
                this.DaylightHarvestTemplateSetting.TargetSetPoint = value;
            }
        }

        public ushort WorkSurfaceHeight
        {
            get
            {
                return this.DaylightHarvestTemplateSetting.WorkSurfaceHeight;
            }
            set
            {
                this.DaylightHarvestTemplateSetting.WorkSurfaceHeight = value;
            }
        }
        
        public bool IsDaylightHarvestingEnabled
        {
            get
            {
                return this.DaylightHarvestTemplateSetting.IsDaylightHarvestingEnabled;
            }
            set
            {
                this.DaylightHarvestTemplateSetting.IsDaylightHarvestingEnabled = value;
                
            }
        }

        public bool IsAlwaysEnabled
        {
            get
            {
                return this.DaylightHarvestTemplateSetting.IsAlwaysEnabled;
            }
            set
            {
                this.DaylightHarvestTemplateSetting.IsAlwaysEnabled = value;
            }
        }

        public bool HasDaylightToOff
        {
            get
            {
                return this.DaylightHarvestTemplateSetting.HasDaylightToOff;
            }
            set
            {
                this.DaylightHarvestTemplateSetting.HasDaylightToOff = value;
            }
        }

        public bool HasAdvancedSettings
        {
            get
            {
                return this.DaylightHarvestTemplateSetting.HasAdvancedSettings;
            }
            set
            {
                this.DaylightHarvestTemplateSetting.HasAdvancedSettings = value;
            }
        }

        public string CurrentTargetSetPointValue
        {
            get
            {
                return I18NUtilities.ConvertToPercentString(Convert.ToDouble(TargetSetPoint), false);
            }
            set
            {
                // A null entry is ignored and the stored value stays as it was.
                if (value == null)
                {
                    return;
                }

                string toConvert = value;

                // The percent symbol comes from the current culture, so "75%" in en-US is stripped
                // to "75"; text without the symbol goes to the parse as it is.
                if (toConvert.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
                {
                    toConvert = I18NUtilities.RemovePercentSymbol(toConvert);
                }

                short convertedValue;

                // Only whole numbers from 0 to 100 are kept. Text that fails to parse or falls
                // outside that range, such as "150" or "7.5", is silently dropped and no change
                // notice is raised.
                if (short.TryParse(toConvert, out convertedValue) && ((0 <= convertedValue) && (convertedValue <= 100)))
                {
                    this.TargetSetPoint = convertedValue;
                    RaisePropertyChangedEvent("CurrentTargetSetPointValue");
                }
            }
        }
        
        public ObservableCollection<TimeClockEventTemplateModelView> TimeClockTemplateSettings
        {
            get
            {
                // When the parent is not an AreaTemplateModelView, the collection is returned as
                // it last was, without a rebuild.
                if (this.ParentModelView is AreaTemplateModelView)
                {
                    AreaTemplateModelView parentAreaTemplateModelView = this.ParentModelView as AreaTemplateModelView;
                    
                    // The list is cleared on every read, so it reflects the parent's current
                    // events instead of piling up duplicates.
                    timeClockTemplateSettings.Clear();
                     
                    // The light-on-in-daylight event goes first and the light-on-ex-daylight event
                    // second. Either is skipped if the parent has no event of that command type,
                    // and only the first match of each type is taken.
                    TimeClockEventTemplateModelView lightOnInDaylightingTemplateModelView = parentAreaTemplateModelView.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.LightOnInDaylight);

                    if (null != lightOnInDaylightingTemplateModelView)
                    {
                        timeClockTemplateSettings.Add(lightOnInDaylightingTemplateModelView);
                    }

                    TimeClockEventTemplateModelView lightOnExDaylightingTemplateModelView = parentAreaTemplateModelView.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.LightOnExDaylight);

                    if (null != lightOnExDaylightingTemplateModelView)
                    {
                        timeClockTemplateSettings.Add(lightOnExDaylightingTemplateModelView);
                    }
                }

                return timeClockTemplateSettings;
            }
        }

        public string DaylightHarvestingSummary
        {
            get
            {
                // Recomputed from DesiredLightLevel and WorkSurfaceHeight on every read, with
                // nothing cached.
                return CalculateDaylightHarvestingSummary();
            }
        }

    }
}
