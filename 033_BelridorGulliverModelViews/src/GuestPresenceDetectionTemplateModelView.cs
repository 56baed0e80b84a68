/*
 * Model view for a guest presence detection template setting within an area template. It offers a
 * list of timeout choices built from the defaults 15, 30 and 45, plus the stored timeout when that
 * is not one of them, and keeps the list in step as the timeout changes. The two feature flags
 * write through to the setting and also announce GuestPresenceDetectionSummary, a parenthesised,
 * localised text that is recomputed on every read.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.ModelViews
{
	public class GuestPresenceDetectionTemplateModelView : DomainObjectModelViewBase, IParentModelViewType<AreaTemplateModelView, AreaTemplate>
	{
        internal GuestPresenceDetectionTemplateSetting GuestPresenceDetectionTemplate
        {
            get
            {
                return (GuestPresenceDetectionTemplateSetting)DomainObject;
            }
        }
 
        private ObservableCollection<uint> timeOutPeriodList;
        /// <summary>
        /// Default choices. The list is always rebuilt from these, so at most one value outside
        /// them appears in it.
        /// </summary>
        private uint[] TimeoutPeriods = new uint[] { 15, 30, 45 };
       
        public uint TimeOutPeriod
        {
            get
            {
                return GuestPresenceDetectionTemplate.TimeoutPeriod;
            }
            // Reads TimeoutPeriodList, which creates the list field when it does not exist yet.
            // Setting a default value keeps any earlier custom entry, while a
            // new custom value replaces it.
            set
            {
                if (GuestPresenceDetectionTemplate.TimeoutPeriod != value)
                {
                    GuestPresenceDetectionTemplate.TimeoutPeriod = value;
                    if (!(TimeoutPeriodList.Contains(value)))
                    {
                        AddTimeOutPeriodCustomValue(GuestPresenceDetectionTemplate.TimeoutPeriod);
                    }
                    OnPropertyChanged("TimeOutPeriod");
                }
            }
        }

        /// <summary>
        /// Returns list of Timeout Periods
        /// </summary>
        public ObservableCollection<uint> TimeoutPeriodList
        {
            get
            {
                if (timeOutPeriodList == null)
                {
                    timeOutPeriodList = new ObservableCollection<uint>(TimeoutPeriods);
                    // Example: a stored timeout of 20 yields 15, 20, 30, 45.
                    if (!(timeOutPeriodList.Contains(GuestPresenceDetectionTemplate.TimeoutPeriod)))
                    {
                        AddTimeOutPeriodCustomValue(GuestPresenceDetectionTemplate.TimeoutPeriod);
                    }
                }
                return timeOutPeriodList;
            }
        }
        
        public bool IsPropertyManagementEnabled
        {
            get
            {
                return this.GuestPresenceDetectionTemplate.IsPropertyManagementEnabled;
            }
            set
            {
                // The summary is computed on read, so it is announced together with the flag. The
                // same holds for the welcome flag below.
                this.GuestPresenceDetectionTemplate.IsPropertyManagementEnabled = value;
                this.OnPropertyChanged("GuestPresenceDetectionSummary");
                this.OnPropertyChanged("IsPropertyManagementEnabled");
            }
        }
        
        public bool IsDayNightWelcomeEnabled
        {
            get
            {
                return this.GuestPresenceDetectionTemplate.IsDayNightWelcomeEnabled;
            }
            set
            {
                this.GuestPresenceDetectionTemplate.IsDayNightWelcomeEnabled = value;
                this.OnPropertyChanged("GuestPresenceDetectionSummary");
                this.OnPropertyChanged("IsDayNightWelcomeEnabled");
            }
        }
        public string GuestPresenceDetectionSummary
        {
            get
            {
                return this.CalculateGuestPresenceDetectionSummary();
            }
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }

        private void AddTimeOutPeriodCustomValue(uint value)
        {
            // Replaces the list instance instead of editing it, so bindings pick up a new
            // collection through the TimeoutPeriodList notification. After a custom 20, a value of
            // 60 gives 15, 30, 45, 60.
            timeOutPeriodList = new ObservableCollection<uint>(TimeoutPeriods);
            timeOutPeriodList.Add(value);
            timeOutPeriodList = new ObservableCollection<uint>(timeOutPeriodList.OrderBy(a => a));           
            OnPropertyChanged("TimeoutPeriodList");
        }

        private string CalculateGuestPresenceDetectionSummary()
        {
            // With both flags off the result is the localised None text; otherwise the enabled
            // labels are joined with a comma and a space. A non-empty result is wrapped in
            // parentheses, for example (A, B) when both are enabled.
            StringBuilder summary = new StringBuilder();
            //None
            if (this.IsPropertyManagementEnabled == false
                && this.IsDayNightWelcomeEnabled == false)
            {
                summary.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.None));
            }
            else
            {
                //Property Management
                if (this.IsPropertyManagementEnabled == true)
                {
                    summary.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PropertyManagement));
                }

                //Daytime/Nighttime Welcome
                if (this.IsDayNightWelcomeEnabled == true)
                {
                    if (summary.Length > 0)
                    {
                        summary.Append(", ");
                    }
                    summary.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaytimeNightTimeWelcome));
                }
            }

            //Add parentheses
            if (summary.Length > 0)
            {
                summary = summary.Insert(0, "(").Append(")");
            }

            return summary.ToString();
        }
        
    }
}
