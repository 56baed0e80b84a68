/*
 * Presents one device family category as a pickable device: it tracks the chosen model, the colour
 * and whether the model was picked automatically. From the current ModelInfo it derives the image,
 * model number, colour parts and toolbox platforms. Model and colour changes are copied to a
 * linked FamilyCategoryPlaceholderModelView, and a newly linked placeholder's model is copied
 * back. ModelInfo, IsAuto and IsFiltered drive each other: a new model re-evaluates IsAuto,
 * turning IsAuto on snaps the model to the family default, and setting IsFiltered replaces a model
 * no longer in ModelInfos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews.Collections;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// FamilyCategoryInfoModelView
    /// </summary>
    public class FamilyCategoryInfoModelView : ModelViewBase, IDeviceModel, IFaceplateSize
    {

        #region Fields

        private FamilyCategoryInfo familyCategoryInfo;

        /// <summary>
        /// The colour as last set; the ColorInfo getter may return a substitute without changing
        /// this field.
        /// </summary>
        private ColorInfo colorInfo;

        private ModelInfo modelInfo;
        /// <summary>
        /// Backing field for IsAuto; it is set true only alongside the family default model.
        /// </summary>
        private bool isAuto;
        private FamilyCategoryPlaceholderModelView relatedFamilyCategoryPlaceholder;

        private bool isFiltered;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FamilyCategoryInfoModelView" /> class.
        /// </summary>
        /// <param name="familyCategoryInfo">The FamilyCategoryInfo.</param>
        /// <param name="colorInfo">The ColorInfo.</param>
        public FamilyCategoryInfoModelView(FamilyCategoryInfo familyCategoryInfo, ColorInfo colorInfo)
        {
            // Order matters. FamilyCategoryInfo must be set before ModelInfo, because the
            // ModelInfo setter calls ResetIsAuto, which reads ModelInfos and FamilyCategoryInfo.
            // The colour is set after the model, so the given colour overrides any colour the
            // setter picked for models passing IsPalladiomKeypad or IsPico.
            this.InitializeMyself();
            this.FamilyCategoryInfo = familyCategoryInfo;
            this.ModelInfo = this.FamilyCategoryInfo.GetDefaultModel();
            this.ColorInfo = colorInfo;
            // Only control-station models with family-category entries, and only while a project
            // is open, get the stricter check against the project's location and product. Other
            // models keep the IsAuto value ResetIsAuto gave them.
            if (!ProjectModelView.IsProjectNull && ModelInfo != null && ModelInfo.ControlStationDeviceInfo != null && ModelInfo.FamilyCategoryModelInfoList.Count != 0)
            {
                IList<ModelInfo> filteredModelInfoList = ProjectModelView.GetInstance.GetCompatibleModelInfosBasedOnLocationAndProduct(ModelInfo);
                if (CanSetIsAuto(filteredModelInfoList))//product count is > 1
                {
                    // Setting IsAuto true assigns the default model, which ModelInfo already is at
                    // this point, so the model does not change.
                    this.IsAuto = true; //Set as Automatically selected model.
                }
                else
                {
                    this.IsAuto = false;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FamilyCategoryInfoModelView"/> class.
        /// </summary>
        /// <param name="familyCategoryInfo">The family category information.</param>
        /// <param name="colorInfo">The color information.</param>
        /// <param name="keypadButtonEngravings">The keypad button engravings.</param>
        public FamilyCategoryInfoModelView(FamilyCategoryInfo familyCategoryInfo, ColorInfo colorInfo, Dictionary<int, string> keypadButtonEngravings)
            : this(familyCategoryInfo, colorInfo)
        {
            KeypadButtonEngravings = keypadButtonEngravings;
        }
        #endregion

        #region PublicMethods

        private bool CanSetIsAuto(IList<ModelInfo> modelInfos)
        {
            // Auto selection needs more than one candidate model and a family type that supports
            // auto models. The category must be neither SceneControllers nor
            // SwitchedAndDimmedReceptacles. Either the model must report auto support for load
            // controllers, or the category must be non-selectable or non-dimmable load
            // controllers. Example: three candidates in a NonDimmableLoadControllers family whose
            // type supports auto gives true; the same family with one candidate gives false.
            return modelInfos.Count > 1
                && FamilyCategoryInfo.FamilyType.IsAutoModelSupported() && (FamilyCategoryInfo.FamilyCategoryType != FamilyCategoryType.SceneControllers)
                && (FamilyCategoryInfo.FamilyCategoryType != FamilyCategoryType.SwitchedAndDimmedReceptacles) && (ModelInfo.IsAutoModelSupportedForLoadController() || FamilyCategoryInfo.FamilyCategoryType == FamilyCategoryType.NonSelectableLoadControllers || FamilyCategoryInfo.FamilyCategoryType == FamilyCategoryType.NonDimmableLoadControllers);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is filtered.
        /// Used to filter based on FamilyCategoryPlaceholder 
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is filtered; otherwise, <c>false</c>.
        /// </value>
        public bool IsFiltered
        {
            get
            {
                return isFiltered;
            }
            set
            {
                // The notification is raised only on change, but the model check below runs on
                // every set.
                if (isFiltered != value)
                {
                    isFiltered = value;

                    OnPropertyChanged("IsFiltered");
                }

                // when there are no items filtered
                // reset the model info used based on user selection

                var newModelInfos = ModelInfos;

                // If the current model is no longer among ModelInfos, the placeholder's selection
                // is used when it is in the list, otherwise the family default. A model still in
                // the list is kept.
                if (ModelInfos.Count > 0 && !newModelInfos.Contains(ModelInfo))
                {
                    if (RelatedFamilyCategoryPlaceholder == null
                        || !newModelInfos.Contains(RelatedFamilyCategoryPlaceholder.SelectedModelInfo))
                    {
                        ModelInfo = FamilyCategoryInfo.GetDefaultModel();
                    }
                    else
                    {
                        ModelInfo = RelatedFamilyCategoryPlaceholder.SelectedModelInfo;
                    }

                    // Raised after the replacement so that bindings on FamilyCategoryInfo are
                    // refreshed.
                    OnPropertyChanged("FamilyCategoryInfo");
                }
            }
        }

        /// <summary>
        /// Gets or sets the related family category placeholder.
        /// </summary>
        /// <value>
        /// The related family category placeholder.
        /// </value>
        public FamilyCategoryPlaceholderModelView RelatedFamilyCategoryPlaceholder
        {
            get
            {
                return relatedFamilyCategoryPlaceholder;
            }
            set
            {
                if (relatedFamilyCategoryPlaceholder != value)
                {
                    relatedFamilyCategoryPlaceholder = value;

                    // A new placeholder's selected model is pulled in, and the ModelInfo setter
                    // then finds it equal to the placeholder's selection and does not write it
                    // back. Clearing the placeholder to null keeps the current model.
                    if (relatedFamilyCategoryPlaceholder != null)
                    {
                        ModelInfo = relatedFamilyCategoryPlaceholder.SelectedModelInfo;
                    }
                }

                // Raised even when the same placeholder is set again.
                OnPropertyChanged("RelatedFamilyCategoryPlaceholder");
            }
        }
        /// <summary>
        /// Gets or sets the keypad button engravings.
        /// </summary>
        /// <value>
        /// The keypad button engravings.
        /// </value>
        public Dictionary<int, string> KeypadButtonEngravings { get; set; }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public ImageSource Image
        {
            get
            {
                // Reads the model's OddFaceplateSquare image and converts it for WPF; this needs a
                // non-null ModelInfo.
                return ModelInfo.GetImage(ImageType.OddFaceplateSquare).ConvertDrawingImageToMediaImage();
            }
        }

        /// <summary>
        /// Gets the model info.
        /// </summary>
        public ModelInfo ModelInfo
        {
            get
            {
                return this.modelInfo;
            }
            set
            {
                if (modelInfo != value)
                {
                    this.modelInfo = value;

                    // Copies the model to the placeholder only when the placeholder holds a
                    // different one, so a value that came from the placeholder is not sent back to
                    // it.
                    if (RelatedFamilyCategoryPlaceholder != null && modelInfo != RelatedFamilyCategoryPlaceholder.SelectedModelInfo)
                    {
                        RelatedFamilyCategoryPlaceholder.SelectedModelInfo = this.ModelInfo;
                    }

                    // Re-evaluates IsAuto for the new model. If that turns IsAuto on, the model
                    // already equals the default, so the reassignment in the IsAuto setter changes
                    // nothing.
                    ResetIsAuto();
                    if (ModelInfo != null)
                    {
                        // Models passing IsPalladiomKeypad or IsPico take their colour from
                        // FamilyCategoryInfoModelViewCollectionCache, replacing the current one.
                        if (ModelInfo.IsPalladiomKeypad() || ModelInfo.IsPico())
                        {
                            ColorInfo = FamilyCategoryInfoModelViewCollectionCache.GetColorForModelInfo(ModelInfo);
                        }
                    }
                    // Notifies the properties derived from the model, including ColorInfo and
                    // DeviceColor, whose values depend on which colours the model supports.
                    OnPropertyChanged("ModelInfo");
                    OnPropertyChanged("ModelNumber");
                    OnPropertyChanged("ColorInfo");
                    OnPropertyChanged("DeviceColor");
                    OnPropertyChanged("CompatibleToolboxPlatformTypes");
                }
            }
        }

        internal void ResetIsAuto()
        {
            // Unlike the constructor, which uses the project-filtered list, this counts every
            // model of the family except obsolete ones.
            var availableModelInfos = ModelInfos.Where((model) => !model.IsObsolete).ToList();

            if (CanSetIsAuto(availableModelInfos))
            {
                // Auto stays on only while the current model is the family default; choosing any
                // other model turns it off.
                IsAuto = modelInfo == FamilyCategoryInfo.GetDefaultModel();
            }
            else
            {
                IsAuto = false;
            }
        }

        /// <summary>
        /// Gets the ModelInfos.
        /// </summary>
        public IList<ModelInfo> ModelInfos
        {
            get
            {
                // Null when no family is set. Otherwise a new list is built on every read, so
                // callers can change it without touching FamilyCategoryInfo.ModelInfos, and each
                // Contains or Count rebuilds it.
                if (FamilyCategoryInfo == null)
                {
                    return null;
                }

                IList<ModelInfo> models = new List<ModelInfo>();

                foreach (var model in FamilyCategoryInfo.ModelInfos)
                {
                    models.Add(model);
                }

                return models;
            }
        }

        /// <summary>
        /// Gets or sets the FamilyCategoryInfo.
        /// </summary>
        public FamilyCategoryInfo FamilyCategoryInfo
        {
            get
            {
                return this.familyCategoryInfo;
            }
            set
            {
                // Changing the family does not reset ModelInfo or ColorInfo.
                if (this.familyCategoryInfo != value)
                {
                    this.familyCategoryInfo = value;
                    OnPropertyChanged("FamilyCategoryInfo");
                }
            }
        }

        /// <summary>
        /// ModelAppearance
        /// </summary>
        public Enum ModelAppearance
        {
            get
            {
                return (Enum)this.ModelInfo.ModelAppearance;
            }
        }

        /// <summary>
        /// DeviceType
        /// </summary>
        public Enum DeviceType
        {
            get
            {
                // A control-station device type wins over an enclosure type; null when the model
                // has neither.
                if (ModelInfo.ControlStationDeviceInfo != null)
                {
                    return ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
                }
                else if (ModelInfo.EnclosureDeviceInfo != null)
                {
                    return ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                }

                return null;
            }
        }

        /// <summary>
        /// ModelNumber
        /// </summary>
        public string ModelNumber
        {
            get
            {
                return this.ModelInfo.GetFullBelridorModelNumber();
            }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get
            {
                return BelridorEnum.GetValueString(this.FamilyCategoryInfo.FamilyCategoryType);
            }
        }

        /// <summary>
        /// Gets the compatible toolbox platform types string.
        /// </summary>
        /// <value>
        /// The compatible toolbox platform types.
        /// </value>
        public string CompatibleToolboxPlatformTypes
        {
            get
            {
                IList<string> compatibleToolboxPlatformTypes = new List<string>();
                // Without a model, the family's own platform types are used, since
                // GetCompatibleToolboxPlatformTypes needs a model of this family.
                var availableToolboxPlatformTypes = ModelInfo != null ?
                    GetCompatibleToolboxPlatformTypes(ModelInfo) :
                    FamilyCategoryInfo.ToolboxPlatformTypes;

                foreach (
                    ToolboxPlatformTypes toolboxType in
                        GulliverConfiguration.Instance.ProductType.GetSupportedToolboxPlatformTypesForProductType())
                {
                    // Lists only the platform types that are both supported for the configured
                    // product and set in the available flags, in the order the product type
                    // supplies them. Example: available A|B with supported A, C gives "A"; no
                    // match gives an empty string.
                    if (availableToolboxPlatformTypes.HasFlag(toolboxType))
                    {
                        compatibleToolboxPlatformTypes.Add(BelridorEnum.GetValueString(toolboxType));
                    }
                }

                return String.Join(", ", compatibleToolboxPlatformTypes);
            }
        }

        /// <summary>
        /// Gets the toolbox platform types the given model is compatible with.
        /// </summary>
        /// <param name="modelInfo">The model info, which must belong to this family category.</param>
        /// <returns>The compatible toolbox platform types.</returns>
        public ToolboxPlatformTypes GetCompatibleToolboxPlatformTypes(ModelInfo modelInfo)
        {
            // The model must belong to this family, otherwise ArgumentException is thrown. The
            // result is the location-based types combined, by bitwise OR, with the types
            // GetAvailableToolboxPlatformTypesForToolBox derives from them.
            if (ModelInfos.Contains(modelInfo))
            {
                ToolboxPlatformTypes locationBasedPlatformTypes = ProductInfoHelper.GetLocationBasedToolboxPlatformTypesForModel(modelInfo);
                return locationBasedPlatformTypes | locationBasedPlatformTypes.GetAvailableToolboxPlatformTypesForToolBox();
            }
            throw new ArgumentException("Model Info is not part of Family Category Info");
        }

        /// <summary>
        ///true if its CCI else false.
        /// </summary>
        public bool IsCustomDevice
        {
            get
            {
                return this.FamilyCategoryInfo.FamilyCategoryType == FamilyCategoryType.CCIAndLocalEcosystemSensor;
            }
        }

        /// <summary>
        /// ColorInfo
        /// </summary>
        public ColorInfo ColorInfo
        {
            get
            {
                // For control-station models only, a stored colour the model does not support is
                // replaced by the cache's colour for that model. The field keeps the stored
                // colour, so a later model that supports it shows it again.
                if (colorInfo != null && !ModelInfo.DoesSupportColor(colorInfo.Id) && ModelInfo.ControlStationDeviceInfo != null)
                {
                    //Min support will be 1 color.
                    return FamilyCategoryInfoModelViewCollectionCache.GetColorForModelInfo(ModelInfo);
                }
                return colorInfo;
            }
            set
            {
                if (colorInfo != value)
                {
                    // The placeholder receives every new colour, and the dependent colour
                    // properties are notified because their getters all derive from the colour.
                    this.colorInfo = value;
                    if (RelatedFamilyCategoryPlaceholder != null)
                    {
                        RelatedFamilyCategoryPlaceholder.ColorInfo = value;
                    }
                    OnPropertyChanged("ColorInfo");
                    OnPropertyChanged("ButtonColor");
                    OnPropertyChanged("StripeColor");
                    OnPropertyChanged("ButtonEngravingTextColor");
                    OnPropertyChanged("DeviceColor");
                    OnPropertyChanged("ColorFinish");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is auto.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is auto; otherwise, <c>false</c>.
        /// </value>
        public bool IsAuto
        {
            get
            {
                return this.isAuto;
            }
            set
            {
                if (this.isAuto != value)
                {
                    this.isAuto = value;
                    OnPropertyChanged("IsAuto");
                    // Turning auto on snaps the model to the family default; turning it off leaves
                    // the current model. If the model changes, its setter runs ResetIsAuto, which
                    // turns IsAuto off again when CanSetIsAuto fails for the family's non-obsolete
                    // models.
                    if(isAuto && ModelInfos.Count > 0)
                    {
                        ModelInfo = this.FamilyCategoryInfo.GetDefaultModel();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of IDeviceModels.
        /// </summary>
        public IList<IDeviceModel> AsList
        {
            // Returns a new single-item list on each read.
            get { return new List<IDeviceModel> { this }; }
        }

        /// <summary>
        /// ButtonColor
        /// </summary>
        public ColorInfo ButtonColor
        {
            get
            {
                // This and the other colour-part getters need a control-station model with a
                // FaceplateSystemInfo, and they pass the possibly substituted ColorInfo.
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonColor(ColorInfo);
            }
        }

        /// <summary>
        /// StripeColor
        /// </summary>
        public ColorInfo StripeColor
        {
            get
            {
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetStripeColor(ColorInfo);
            }
        }

        /// <summary>
        /// ThermostatSensorColor
        /// </summary>
        public ColorInfo ThermostatSensorColor
        {
            get
            {
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetThermostatSensorColor(ColorInfo); 
            }
        }
        /// <summary>
        /// ButtonEngravingTextColor
        /// </summary>
        public ColorInfo ButtonEngravingTextColor
        {
            get
            {
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonEngravingTextColor(ColorInfo);
            }
        }

        /// <summary>
        /// DeviceColor
        /// </summary>
        public ColorInfo DeviceColor
        {
            get
            {
                return this.modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetDeviceColor(this.ColorInfo, true);
            }
        }

        /// <summary>
        /// ColorFinish
        /// </summary>
        public ColorFinish ColorFinish
        {
            get
            {
                // Passes the possibly substituted ColorInfo, like DeviceColor.
                return this.modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetColorFinish(this.ColorInfo);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is narrow faceplate model.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is narrow faceplate model; otherwise, <c>false</c>.
        /// </value>
        public bool IsNarrowFaceplateModel
        {
            get { return ModelInfo.IsNarrowFaceplateModel; }
        }

        /// <summary>
        /// Gets the count of shade groups.
        /// </summary>
        /// <value>
        /// The count of shade groups.
        /// </value>
        public int ShadeGroupCount
        {
            get
            {
                // Only SeeTouchGrafikEye control stations have shade groups, read from
                // GrafikEyeFilterInfo by model Id; every other model gives 0.
                if (this.modelInfo.ControlStationDeviceInfo != null && this.modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SeeTouchGrafikEye)
                {
                    return GrafikEyeFilterInfo.Fetch(ModelInfo.Id).NumberOfShadeGroups;
                }
                return 0;
            }
        }
        #endregion Properties

        #region ToString

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns> A string that represents the current object.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Environment.NewLine);
            // base.GetType() still returns the runtime type, since GetType is not virtual.
            sb.Append("Type: ").AppendLine(base.GetType().ToString());
            // Each id is written as "null" when its object is missing; ColorInfo here is the
            // getter's value, which may be a substitute.
            sb.Append("ColorInfo Id: ").AppendLine(this.ColorInfo != null ? this.ColorInfo.Id.ToString() : "null");
            sb.Append("FamilyCategoryInfo Id: ").AppendLine(this.FamilyCategoryInfo != null ? this.FamilyCategoryInfo.Id.ToString() : "null");
            sb.Append("ModelInfo Id: ").Append(this.ModelInfo != null ? this.ModelInfo.Id.ToString() : "null");

            return sb.ToString();
        }

        #endregion ToString
    }

    
}
