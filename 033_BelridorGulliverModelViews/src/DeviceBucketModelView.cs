/*
 * Wraps a toolbox device bucket for the view and exposes its family category placeholders as a
 * model view collection over the bucket's observable placeholder list. The collection is created
 * on first access. For product types that pass the configuration check, each placeholder's
 * faceplate color is set at that moment from the project color preference. Adding and moving
 * placeholders is done on the domain bucket, and the matching model views are read back from the
 * collection. Obsolete placeholders can be deleted in one pass.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    public class DeviceBucketModelView
        : DomainObjectModelViewBase, IParentModelViewType<DeviceToolboxModelView, DeviceToolbox>
    {
        #region Public Properties

        private FamilyCategoryPlaceholderModelViewCollection familyCategoryPlaceholderModelViewCollection;

        /// <summary>
        /// Plain cast of DomainObject: a domain object of any other type makes this throw
        /// InvalidCastException.
        /// </summary>
        private DeviceBucket DeviceBucket
        {
            get { return (DeviceBucket)this.DomainObject; }
        }

        public FamilyCategoryPlaceholderModelViewCollection FamilyCategoryPlaceholderModelViewCollection
        {
            get
            {
                if (familyCategoryPlaceholderModelViewCollection == null)
                {
                    familyCategoryPlaceholderModelViewCollection =
                        new FamilyCategoryPlaceholderModelViewCollection(
                            DeviceBucket.ObservableFamilyCategoryPlaceholders, this);
                    // Faceplate colors are applied only here, when the collection is created;
                    // placeholders added later are not touched by this step.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        UpdateFaceplateInformation();
                    }
                }

                return familyCategoryPlaceholderModelViewCollection;
            }
        }

        public DeviceBucketType BucketType
        {
            get { return DeviceBucket.BucketType; }
        }

        public bool IsFilteredEmptyDeviceBucket { get { return DeviceBucket.IsFilteredEmptyDeviceBucket; } }

        #endregion

        #region Private Methods
        
      /// <summary>
        /// Deletes any obsolete devices in this view. 
      /// </summary>
        internal void DeleteObsoleteDevices()
        {
            // Does nothing when no placeholder is obsolete. Reading the collection here creates it
            // if it does not exist yet.
            if(HasObsoleteDevices)
            {
                // Obsolete placeholders are gathered first and deleted in a second loop, so Delete
                // never runs while the collection is being enumerated. This matters if Delete
                // removes the entry from the collection.
                List<FamilyCategoryPlaceholderModelView> obsoleteFamilies = new List<FamilyCategoryPlaceholderModelView>();

                foreach(FamilyCategoryPlaceholderModelView fcpmv in FamilyCategoryPlaceholderModelViewCollection)
                {
                    if(fcpmv.SelectedModelInfo.IsObsolete)
                    {
                        obsoleteFamilies.Add(fcpmv);
                    }
                }

                foreach(FamilyCategoryPlaceholderModelView fcpmv in obsoleteFamilies)
                {
                    fcpmv.Delete();
                }
            }
        }

        private void UpdateFaceplateInformation()
        {
            // Reads the backing field, not the property, so this must run only after the field has
            // been assigned, as it is in the collection getter.
            foreach (FamilyCategoryPlaceholderModelView familyPlaceholder in familyCategoryPlaceholderModelViewCollection)
            {
                // Only placeholders that have both control station data and a device model can
                // carry a faceplate color.
                if (familyPlaceholder.ModelInfo.ControlStationDeviceInfo != null && familyPlaceholder.DeviceModel != null)
                {
                    FaceplateSystemGroupInfo faceplateSystemGroupInfo = DomainObjects.FaceplateSystemGroupManager.GetManager().GetFaceplateSystemGroupInfo(familyPlaceholder.ModelInfo.ControlStationDeviceInfo, PreferenceTypes.Project);
                    if (faceplateSystemGroupInfo != null)
                    {
                        var colorPreferenceInfoType = DomainObjects.FaceplateSystemGroupManager.GetManager().GetColorPreferenceInfoType(faceplateSystemGroupInfo);
                        var preference = Singleton<PreferenceManager>.Instance.GetPreference(colorPreferenceInfoType, PreferenceTypes.Project);
                        if (preference != null)
                        {
                            // The preference value is converted to a color id. The color is
                            // applied only if the model offers it; otherwise the placeholder keeps
                            // its current color.
                            ColorInfo colorInfo = ColorInfo.Fetch(Convert.ToUInt32(preference.PreferenceValue));
                            if (familyPlaceholder.ModelInfo.ControlStationDeviceInfo.AvailableColors.Contains(colorInfo))
                            {
                                familyPlaceholder.ColorInfo = colorInfo;
                            }
                        }
                    }
                }
            }
        }

        private bool HasObsoleteDevices
        {
            get 
            {
                // Returns true at the first obsolete placeholder and false for an empty
                // collection.
                foreach(FamilyCategoryPlaceholderModelView fcpmv in this.FamilyCategoryPlaceholderModelViewCollection)
                {
                    if(fcpmv.SelectedModelInfo.IsObsolete)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Add a new device from device toolbox palette
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        public FamilyCategoryPlaceholderModelView AddFamilyCategoryPlaceholderModelView(IDeviceModel deviceModel, ModelInfo selectedModelInfo, bool isAuto)
        {
            // Only FamilyCategoryInfoModelView instances are accepted; any other IDeviceModel
            // makes this cast throw InvalidCastException.
            FamilyCategoryInfoModelView catInfoModel = (FamilyCategoryInfoModelView)deviceModel;
            // The placeholder is first added to the domain bucket, and then its model view is
            // looked up in the collection that wraps the bucket's observable list.
            return FamilyCategoryPlaceholderModelViewCollection.GetModelView(DeviceBucket.AddNewFamilyCategoryPlaceholder(catInfoModel.FamilyCategoryInfo, selectedModelInfo, isAuto));
        }

        public void MoveFamilyCategoryPlaceholderModelView(int index, FamilyCategoryPlaceholderModelView familyCategoryPlaceholderModelView)
        {
            // Only the domain placeholder is moved, and the index is passed to the bucket
            // unchanged.
            DeviceBucket.MoveFamilyCategoryPlaceholder(index, familyCategoryPlaceholderModelView.FamilyCategoryPlaceholder);
        }

        #endregion
    }
}
