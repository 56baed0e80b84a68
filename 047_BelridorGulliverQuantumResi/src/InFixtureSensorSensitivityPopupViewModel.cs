/*
 * Backs the in-fixture sensor sensitivity popup for either a single enclosure device or a whole
 * area. An ObjectSelectedEvent in the EditSensorSettings context hands over the target.
 * OnSensorSettingsSelected records that target and loads its current sensitivity, and every later
 * change of SelectedSensorSensitivity is written straight to the device or the area. The
 * enclosureDevice field decides the level: when it is null the area is the target, and
 * IsAreaLevelSelected exposes this to the view. The project-wide command resolves a value through
 * the same fallback chain and pushes it to the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi
{
    public class InFixtureSensorSensitivityPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only when a single device was picked; null means the popup works at area level.
        /// </summary>
        private EnclosureDevice enclosureDevice;
        /// <summary>
        /// The area being edited, or the parent area of the picked device.
        /// </summary>
        private Area area;
        private List<MotionSensitivityType> motionSenstivityTypes;
        private MotionSensitivityType selectedSensorSensitivity;
        
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter passes only events with the EditSensorSettings context that carry a
            // device or area model view, so OnSensorSettingsSelected can rely on one of its two
            // casts succeeding.
            base.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSensorSettingsSelected,args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.EditSensorSettings && (((UIEventArgs<object>)args).Data is EnclosureDeviceModelView || ((UIEventArgs<object>)args).Data is AreaModelView));
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ApplySensorSensitivityToProjectCommand = new DelegateCommand<object>(ApplySensorSensitivityToProject);
        }

        public IList<MotionSensitivityType> MotionSenstivityTypes
        {
            get
            {
                if (motionSenstivityTypes == null)
                {
                    // Built once from every MotionSensitivityType value, in declaration order, and
                    // cached for later bindings.
                    motionSenstivityTypes = Enum.GetValues(typeof(MotionSensitivityType)).OfType<MotionSensitivityType>().ToList();
                }
                return motionSenstivityTypes;
            }
        }

        public MotionSensitivityType SelectedSensorSensitivity
        {
            get
            {
                return selectedSensorSensitivity;
            }

            set
            {
                // Only a real change is applied, so re-binding the same value does not write to
                // the domain objects again.
                if (selectedSensorSensitivity != value)
                {
                    // When a device is set, the device level wins; otherwise the value goes to the
                    // area.
                    if (enclosureDevice != null)
                    {
                        this.enclosureDevice.ApplyInFixtureSensorSensitivity(value);
                    }
                    else
                    {
                        this.area.ApplyInFixtureSensorSensitivity(value);
                    }

                    this.selectedSensorSensitivity = value;
                    RaisePropertyChangedEvent(nameof(SelectedSensorSensitivity));
                }
            }
        }

        public bool IsAreaLevelSelected
        {
            get
            {
                return enclosureDevice == null;
            }
        }
        
        public ICommand ApplySensorSensitivityToProjectCommand { get; set; }

        private void ApplySensorSensitivityToProject(object obj)
        {
            // Resolves the value from the most specific level first. For example, a device without
            // sensor settings falls back to its area's sensitivity, and an area without settings
            // falls back to the project's own value.
            var sensorSensitivity = enclosureDevice?.SensorSettings?.Sensitivity ?? this.area.SensorSettings?.Sensitivity ?? Project.Fetch().SensorSettings.Sensitivity;

            Project.Fetch().ApplyInFixtureSensorSensitivity(sensorSensitivity);
            // The confirmation is shown only after the project has been updated.
            this.MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.AppliedToEntireProject));
        }

        private void OnSensorSettingsSelected(UIEventArgs args)
        {
            if(((UIEventArgs<object>)args).Data is EnclosureDeviceModelView)
            {
                this.enclosureDevice = ((((UIEventArgs<object>)args).Data as EnclosureDeviceModelView).EnclosureDevice);
                // Keeps the enclosing area so the fallback chain can read its settings.
                this.area = this.enclosureDevice.GetAncestorObject(ObjectType.Area) as Area;
            }
            else
            {
                // Cleared so that a device picked earlier does not keep the popup at device level.
                this.enclosureDevice = null;
                this.area = (((UIEventArgs<object>)args).Data as AreaModelView).Area;
            }

            // Writes the backing field, not the property, so loading the current value does not
            // run the setter's Apply calls; the notifications that follow refresh the view by
            // hand.
            selectedSensorSensitivity = enclosureDevice?.SensorSettings?.Sensitivity ?? this.area.SensorSettings?.Sensitivity ?? Project.Fetch().SensorSettings.Sensitivity;
            RaisePropertyChangedEvent(nameof(SelectedSensorSensitivity));
            RaisePropertyChangedEvent(nameof(IsAreaLevelSelected));
            
        }
    }
}
