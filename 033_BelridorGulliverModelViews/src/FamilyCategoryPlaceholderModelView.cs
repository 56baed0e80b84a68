/*
 * Wraps a placeholder for a device family category so the screen can show it like a real device,
 * with model number, description, thumbnail, colour and faceplate colours. Model details come from
 * the placeholder's selected model. Colour comes from a device model that a singleton cache looks
 * up by the placeholder's family category info. Setting the selected model or the colour raises
 * change notices for every dependent display property, so bindings refresh together. Deleting the
 * placeholder also clears the link that the cached device model keeps back to it.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.BaseClasses;
using Belridor.Gulliver.ModelViews.Collections;
using static Belridor.Gulliver.ModelViews.ProgrammingModelView;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.ModelViews;

public class FamilyCategoryPlaceholderModelView : DomainObjectModelViewBase, IDeviceModel, IFaceplateSize, IParentModelViewType<DeviceBucketModelView, DeviceBucket>
{
    /// <summary>
    /// Casts the base domain object on every read, so the object given at initialization must be a
    /// FamilyCategoryPlaceholder or this cast throws.
    /// </summary>
    internal FamilyCategoryPlaceholder FamilyCategoryPlaceholder => (FamilyCategoryPlaceholder)base.DomainObject;

    public IDeviceModel DeviceModel
    {
        get
        {
            // A category with no models yields no device model. ColorInfo then returns null, and
            // Delete skips clearing the back-link.
            if (FamilyCategoryPlaceholder.FamilyCategoryInfo.AllModelInfos.Count == 0)
            {
                return null;
            }
            // Looked up again in the singleton cache on every read, keyed by the placeholder's
            // family category info.
            return Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.GetDeviceModel(((FamilyCategoryPlaceholder)base.DomainObject).FamilyCategoryInfo);
        }
    }

    public bool IsAuto
    {
        get
        {
            return FamilyCategoryPlaceholder.IsAuto;
        }
        set
        {
            // Raises the notice only on a real change, so assigning the same value causes no
            // refresh.
            if (FamilyCategoryPlaceholder.IsAuto != value)
            {
                FamilyCategoryPlaceholder.IsAuto = value;
                OnPropertyChanged("IsAuto");
            }
        }
    }

    public ModelInfo SelectedModelInfo
    {
        get
        {
            return FamilyCategoryPlaceholder.SelectedModelInfo;
        }
        set
        {
            if (FamilyCategoryPlaceholder.SelectedModelInfo != value)
            {
                FamilyCategoryPlaceholder.SelectedModelInfo = (value);
            }
            // These notices fire even when the value is unchanged. They include the aliases
            // ModelInfo and ModelNumber, so every binding derived from the selected model re-reads
            // it.
            OnPropertyChanged("SelectedModelInfo");
            OnPropertyChanged("ModelInfo");
            OnPropertyChanged("BelridorModelNumber");
            OnPropertyChanged("ModelNumber");
            OnPropertyChanged("Description");
            OnPropertyChanged("ColorInfo");
            OnPropertyChanged("DeviceColor");
        }
    }

    public ModelInfo ModelInfo => SelectedModelInfo;

    /// <summary>
    /// Converts the selected model's medium thumbnail into a WPF image source on each read; nothing
    /// is cached.
    /// </summary>
    public ImageSource Image => ConversionUtilities.ConvertDrawingImageToMediaImage(SelectedModelInfo.GetImage(ImageType.ThumbnailMedium));

    public Enum ModelAppearance => DeviceModel?.ModelAppearance;

    public ColorInfo ColorInfo
    {
        get
        {
            ColorInfo result = null;
            if (DeviceModel != null)
            {
                // Uses the cache's colour for the model in two cases: the device model's colour is
                // not supported by a model that has control station info, or IsPalladiomKeypad or
                // IsPico is true. Otherwise it uses the device model's own colour. For example, a
                // keypad model that lacks support for the current colour id shows the cache's
                // colour for that model.
                if ((DeviceModel.ColorInfo != null && !ModelInfo.DoesSupportColor(DeviceModel.ColorInfo.Id) && ModelInfo.ControlStationDeviceInfo != null) || ModelInfo.IsPalladiomKeypad() || ModelInfo.IsPico())
                {
                    result = FamilyCategoryInfoModelViewCollectionCache.GetColorForModelInfo(ModelInfo);
                }
                else
                {
                    result = DeviceModel.ColorInfo;
                }
            }
            return result;
        }
        set
        {
            // Stores the colour on the cached device model rather than on the placeholder. The
            // notices let the faceplate colours, which are all derived from ColorInfo, be read
            // again.
            if (DeviceModel != null)
            {
                DeviceModel.ColorInfo = value;
            }
            OnPropertyChanged("ColorInfo");
            OnPropertyChanged("ButtonColor");
            OnPropertyChanged("StripeColor");
            OnPropertyChanged("ButtonEngravingTextColor");
            OnPropertyChanged("DeviceColor");
            OnPropertyChanged("ColorFinish");
        }
    }

    public string BelridorModelNumber => SelectedModelInfo.GetFullBelridorModelNumber();

    public string ModelNumber => BelridorModelNumber;

    public string Description => SelectedModelInfo.Description;

    /// <summary>
    /// Builds a new one-item list on every read, so a single placeholder can bind where a list of
    /// device models is expected.
    /// </summary>
    public IList<IDeviceModel> AsList
    {
        get
        {
            return new List<IDeviceModel>
            {
                this
            };
        }
    }

    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
        base.InitializeMyself(domainObject);
    }

    public int ShadeGroupCount
    {
        get
        {
            // Only Grafik_Eye_Q_Filter control station models report shade groups, fetched by
            // model id; every other model reports zero.
            if (SelectedModelInfo.ControlStationDeviceInfo != null && SelectedModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Grafik_Eye_Q_Filter)
            {
                return GrafikEyeFilterInfo.Fetch(ModelInfo.Id).NumberOfShadeGroups;
            }
            return 0;
        }
    }

    public override void Delete()
    {
        base.Delete();
        // After the base delete, clears RelatedFamilyCategoryPlaceholder on the cached device
        // model so it no longer points at this placeholder. The cast expects the cache to return a
        // FamilyCategoryInfoModelView.
        if (DeviceModel != null)
        {
            ((FamilyCategoryInfoModelView)DeviceModel).RelatedFamilyCategoryPlaceholder = null;
        }
    }

    /// <summary>
    /// This and the following faceplate colours ask the model's faceplate system to map the current
    /// ColorInfo. All of them read ControlStationDeviceInfo directly, except
    /// ButtonEngravingTextColor, which returns null when that info is absent.
    /// </summary>
    public ColorInfo ButtonColor
    {
        get
        {
            return ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonColor(ColorInfo);
        }
    }

    public ColorInfo StripeColor
    {
        get
        {
            return ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetStripeColor(ColorInfo);
        }
    }

    public ColorInfo ThermostatSensorColor
    {
        get
        {
            return ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetThermostatSensorColor(ColorInfo);
        }
    }

    public ColorInfo ButtonEngravingTextColor
    {
        get
        {
            return ModelInfo.ControlStationDeviceInfo?.FaceplateSystemInfo.GetButtonEngravingTextColor(ColorInfo);
        }
    }

    public ColorInfo DeviceColor
    {
        get
        {
            return ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetDeviceColor(ColorInfo, true);
        }
    }

    public ColorFinish ColorFinish
    {
        get
        {
            return ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetColorFinish(ColorInfo);
        }
    }

    public bool IsNarrowFaceplateModel
    {
        get
        {
            return ModelInfo.IsNarrowFaceplateModel;
        }
    }

    public void ResetFamilyCategoryInfo()
    {
        // Replaces the placeholder's family category info with a fresh fetch by the same id.
        FamilyCategoryPlaceholder.FamilyCategoryInfo = FamilyCategoryInfo.Fetch(FamilyCategoryPlaceholder.FamilyCategoryInfo.Id);
    }
}
