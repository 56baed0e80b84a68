/*
 * Wraps one model that fits a panel position with the display data a selection list needs. That
 * data is a description, a sort order, an abbreviation, a derived module type, and an enable flag
 * that raises PropertyChanged for bindings. Assigning ModelInfo, which only code inside the
 * assembly can do, immediately recomputes PanelModuleType through GetPanelModuleType.
 * ResiPanelDescription builds a localized label from the model's first family category, with
 * special text for certain DPM kits, DALI control and emergency panels, and 0-10V power supplies.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System.ComponentModel;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.I18N;

    public class PanelPositionTypeCompatibleModelInfo : INotifyPropertyChanged
    {
        ModelInfo modelInfo;
        /// <summary>
        /// Starts true, so a new entry is enabled until a caller turns it off.
        /// </summary>
        private bool canComponentBeEnabled = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; when there are no subscribers, nothing
        /// happens.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ModelInfo ModelInfo
        {
            get
            {
                return modelInfo;
            }

            internal set
            {
                modelInfo = value;
                this.PanelModuleType = GetPanelModuleType(modelInfo);
            }
        }

        public bool CanComponentBeEnabled
        {
            get
            {
                return canComponentBeEnabled;
            }

            set
            {
                // The change event fires on every set, even when the value is unchanged.
                canComponentBeEnabled = value;
                OnPropertyChanged("CanComponentBeEnabled");
            }
        }

        public PanelModuleType PanelModuleType { get; private set; }

        public string Description { get; set; }

        public int SortOrderInGroup { get; set; }

        public string Abbreviation
        {
            get; set;
        }

        public string ResiPanelDescription
        {
            get
            {
                string resiPanelDescription = string.Empty;
                // Requires ModelInfo to be set and to have at least one family category; only the
                // first category is used, and an empty list makes First throw.
                var familyCatgory = modelInfo.FamilyCategoryInfoList.First().FamilyCategoryType;

                // For LQSE4A models whose appearance is a DPM kit, three kit values map to fixed
                // visual strings; any other kit leaves the result empty.
                if (familyCatgory == FamilyCategoryType.LQSE4A && modelInfo.ModelAppearance is ModelAppearanceType.DPMKits dpmKit)
                {

                    switch (dpmKit)
                    {
                        case ModelAppearanceType.DPMKits.DPM_Adaptive1A:
                            resiPanelDescription = VisualIdManager.GetManager().GetString(I18NStringKey.VIZ_SID_28219);
                            break;

                        case ModelAppearanceType.DPMKits.DPM_Adaptive:
                            resiPanelDescription = VisualIdManager.GetManager().GetString(I18NStringKey.VIZ_SID_28220);
                            break;

                        case ModelAppearanceType.DPMKits.DPM_Adaptive5A:
                            resiPanelDescription = VisualIdManager.GetManager().GetString(I18NStringKey.VIZ_SID_28221);
                            break;
                    }
                }

                else if(familyCatgory == FamilyCategoryType.LQSEDali)
                {
                    string description;
                    // DALI control and emergency panels show the model's ToolboxName; other
                    // LQSEDali models show the category's localized name.
                    if(modelInfo.GetDeviceClass() == Infrastructure.DomainObjectFramework.DeviceClass.DaliPanelControl || modelInfo.GetDeviceClass() == Infrastructure.DomainObjectFramework.DeviceClass.DaliPanelEmergency)
                    {
                        description = modelInfo.ToolboxName;
                    }
                    else
                    {
                    description = BelridorEnum.GetValueString(familyCatgory, typeof(I18NInformationAttribute));
                }
                    resiPanelDescription = description;
                }

                else if (familyCatgory == FamilyCategoryType.ZeroToTenVolt)
                {
                    // Within ZeroToTenVolt, only the 0-10V power supply gets its own string; the
                    // rest fall back to the category name.
                    if(modelInfo.GetDeviceClass() == Infrastructure.DomainObjectFramework.DeviceClass.Panel0to10VoltPowerSupply)
                    {
                        resiPanelDescription = VisualIdManager.GetManager().GetString(I18NStringKey.VIZ_SID_28512);
                    }
                    else
                    {
                    resiPanelDescription = BelridorEnum.GetValueString(familyCatgory, typeof(I18NInformationAttribute));
                    }
                }
                else
                {
                    // All other families use the category's localized enum text.
                    resiPanelDescription = BelridorEnum.GetValueString(familyCatgory, typeof(I18NInformationAttribute));
                }


                return resiPanelDescription;
            }
        }

        /// <summary>
        /// Checks run in order, so a model that passes several tests gets the first match: control
        /// module, then power supply, then wire landing board. Null, DIN modules and anything
        /// unmatched all become ESNModule.
        /// </summary>
        public static PanelModuleType GetPanelModuleType(ModelInfo modelInfo)
        {
            PanelModuleType panelModuleType;

            if (modelInfo == null)
            {
                panelModuleType = PanelModuleType.ESNModule;
            }

            else if (modelInfo.IsControlModuleForQSPanel())
            {
                panelModuleType = PanelModuleType.ControlModule;
            }
            else if (modelInfo.IsPowerSupplyForQSPanel())
            {
                panelModuleType = PanelModuleType.PowerSupplyModule;
            }
            else if (modelInfo.IsWireLandingBoard())
            {
                panelModuleType = PanelModuleType.WireLandingBoardModule;
            }
            else if (modelInfo.IsDINModuleForQSPanel())
            {
                panelModuleType = PanelModuleType.ESNModule;
            }
            else
            {

                panelModuleType = PanelModuleType.ESNModule;
            }

            return panelModuleType;
        }
    }
}
