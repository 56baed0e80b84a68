/*
 * Holds the catalogue-product side of a line item. Model number and description are read from the
 * attached ModelInfo and cannot be assigned, while the finish is a ColorInfo that can be set
 * directly or derived. Assigning BelridorModelInfo runs SetDefaultColorOfLineItem and then raises
 * change notifications through the owning LineItem, so a new model always goes through color
 * derivation. Loading from the database assigns the fields directly and skips that derivation, so
 * a saved finish survives a reload. Saving writes ids for the model and the color, and
 * InitializeFromDatabase parses them back.
 */
using BelridorColorID = Belridor.Gulliver.InfoObjects.ModelInfo.BelridorColors;

namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text;

    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Class representing Belridor model related properties in Line Item domain object
    /// </summary>
    internal class BelridorModelLineItemProperties : LineItemPropertiesBase
    {
        #region Member Variables

        /// <summary>
        /// The Belridor Model Info object
        /// </summary>
        private ModelInfo modelInfo;

        /// <summary>
        /// The BelridorColorInfo object
        /// </summary>
        private ColorInfo color;

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Gets a value indicating whether can apply color.
        /// </summary>
        public bool CanApplyColor
        {
            get
            {
                bool canApplyColor = false;

                // Color is offered when the model has a control station device with a faceplate
                // system and is neither IsQSGrafikEye nor IsGrafikT; IsOblaniaCable models qualify
                // separately. Every other model takes the non-color branch of
                // SetDefaultColorOfLineItem. BelridorModelInfo must be set, because the first test
                // dereferences it.
                if ((BelridorModelInfo.ControlStationDeviceInfo != null) && (BelridorModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo != null) && !BelridorModelInfo.ControlStationDeviceInfo.IsQSGrafikEye && !BelridorModelInfo.IsGrafikT())
                {
                    // Color option is disabled when BelridorModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo is null.
                    canApplyColor = true;
                }
                else if (BelridorModelInfo.IsOblaniaCable())
                {
                    canApplyColor = true;
                }

                return canApplyColor;
            }
        }

        /// <summary>
        /// Gets LineItemPropertiesType : Belridor Model
        /// </summary>
        public override LineItemPropertiesType LineItemPropertiesType
        {
            get
            {
                return LineItemPropertiesType.BelridorModel;
            }
        }

        /// <summary>
        /// Gets or sets model number of the Belridor model.
        /// </summary>
        public override string ModelNumber
        {
            get
            {
                // Needs a model: with BelridorModelInfo null, this getter throws a
                // NullReferenceException.
                return this.modelInfo.BelridorModelNumberBase;
            }

            set
            {
                // The number is fixed by the model data; to change it, assign a different
                // BelridorModelInfo instead.
                throw new Infrastructure.ExceptionFramework.BelridorException(I18NStringKey.Strings_Model_Info_Cannot_Assin_Or_Modify_BelridorModelNumber_Exception);
            }
        }

        /// <summary>
        /// Gets color of the Belridor Model
        /// </summary>
        public override string Color
        {
            get
            {
                // Returns an empty string, never null, when no finish is held, for example for
                // models that take no color.
                if (this.color != null)
                {
                    return this.color.Abbreviation;
                }

                return string.Empty;
            }

            // Written here (the base property is read-write): the text names one of the
            // model's colors by its abbreviation and selects it, as assigning BelridorColorInfo does;
            // an empty text clears the finish.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.BelridorColorInfo = null;
                    return;
                }

                ColorInfo namedColor = this.modelInfo?.ColorInfoList.FirstOrDefault(colorInfo => colorInfo.Abbreviation == value);
                if (namedColor == null)
                {
                    throw new ArgumentException(value, nameof(Color));
                }

                this.BelridorColorInfo = namedColor;
            }
        }

        /// <summary>
        /// Gets or sets Belridor Model Info object
        /// </summary>
        public ColorInfo BelridorColorInfo
        {
            get { return color; }
            set
            {
                // Assigning the current value raises nothing; a real change raises only the Color
                // notification, unlike the model setter.
                if (color != value)
                {
                    color = value;
                    Owner.RaisePropertyChangeAndMarkDirty("Color");
                }
            }
        }

        /// <summary>
        /// Gets or sets Belridor Model Description
        /// </summary>
        public override string Description
        {
            get
            {
                return this.modelInfo.Description;
            }

            set
            {
                // Like ModelNumber, the description follows the model; WriteProperties still
                // stores it, but InitializeFromDatabase never reads it back.
                throw new Infrastructure.ExceptionFramework.BelridorException(I18NStringKey.Strings_Model_Info_Cannot_Assin_Or_Modify_Description_Exception);
            }
        }

        /// <summary>
        /// Gets or sets Belridor Model Info object
        /// </summary>
        public ModelInfo BelridorModelInfo
        {
            get { return modelInfo; }
            set
            {
                if (modelInfo != value)
                {
                    modelInfo = value;
                    // Runs before the notifications so that listeners handling Color already see
                    // the default derived for the new model; this derivation may overwrite a
                    // finish chosen for the previous model.
                    this.SetDefaultColorOfLineItem();
                    Owner.RaisePropertyChangeAndMarkDirty("ModelNumber");
                    Owner.RaisePropertyChangeAndMarkDirty("Description");
                    // UnitCost and ModelInfo are announced as well, for listeners that derive them
                    // from the model.
                    Owner.RaisePropertyChangeAndMarkDirty("UnitCost");
                    Owner.RaisePropertyChangeAndMarkDirty("Color");
                    Owner.RaisePropertyChangeAndMarkDirty("ModelInfo");
                }
            }
        }
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BelridorModelLineItemProperties"/> class.
        /// </summary>
        /// <param name="owner">owner of the property i.e., LineItem object</param>
        public BelridorModelLineItemProperties(LineItem owner) : base()
        {
            this.owner = owner;
            // modelInfo is already null, so the setter's change check fails here: no color is
            // derived and no notification is raised.
            BelridorModelInfo = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BelridorModelLineItemProperties"/> class.
        /// </summary>
        /// <param name="modelInfo">BelridorModelInfo</param>
        /// <param name="owner">owner of the property i.e., LineItem object</param>
        public BelridorModelLineItemProperties(ModelInfo modelInfo, LineItem owner)
            : base()
        {
            // The owner is set first because assigning BelridorModelInfo below calls
            // Owner.RaisePropertyChangeAndMarkDirty.
            this.owner = owner;
            // Goes through the setter, so the default color is derived and the five change
            // notifications fire during construction.
            BelridorModelInfo = modelInfo;
        }

        #endregion Constructor

        #region Internal Overridden Methods

        /// <summary>
        /// Initializes properties of BelridorModelInfo, and Location in project.
        /// </summary>
        /// <param name="reader">IBelridorDataManager reader object</param>
        internal override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The ModelNumber column holds the id that WriteProperties stored, not the
            // BelridorModelNumberBase text; uint.Parse throws a FormatException for text that is
            // not an unsigned number.
            uint modelNumber = uint.Parse(reader.GetString("ModelNumber"));
            // The field is set directly, so SetDefaultColorOfLineItem does not run and no change
            // is raised.
            this.modelInfo = ModelInfo.Fetch(modelNumber);

            string colorId = reader.GetString("Color");
            // An empty or null Color column means no finish; color is then left as it was, which
            // is null on an instance built with the owner-only constructor.
            if (!string.IsNullOrEmpty(colorId))
            {
                uint id = uint.Parse(colorId);
                color = ColorInfo.Fetch(id);
            }
        }

        /// <summary>
        /// Writes current state of properties in to Cator. 
        /// </summary>
        /// <param name="writer">ICator object that will store the properties in it.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Both values pass through GetIdAsString, which matches the uint ids that
            // InitializeFromDatabase parses back.
            writer.Write("ModelNumber", GetIdAsString(this.BelridorModelInfo));           
            writer.Write("Color", GetIdAsString(this.BelridorColorInfo));
            writer.Write("Description", this.Description);
        }
        #endregion
        private void SetDefaultColorOfLineItem()
        {
            if (this.modelInfo != null)
            {
                Project currentProject = Project.Fetch();
                // In the non-IsOblaniaCable color branch below, deviceInfo and its
                // FaceplateSystemInfo are non-null, because CanApplyColor returns true there only
                // when both exist.
                ControlStationDeviceInfo deviceInfo = this.modelInfo.ControlStationDeviceInfo;

                if (this.CanApplyColor)
                {
                    if (this.modelInfo.IsOblaniaCable())
                    {
                        // Takes the color of the first OblaniaCableInfos entry for this model; First
                        // throws an InvalidOperationException if the controller lists no cable for
                        // it. The early return skips the faceplate logic.
                        this.color = ModelInfoController.GetController().OblaniaCableInfos.Where(cables => cables.ModelInfo == modelInfo).First().CableColor;
                        return;
                    }
                    else
                    {
                        this.color = null;

                        // This is only a starting value: the loop below may replace it, and
                        // because color is then non-null, the faceplate fallback after the loop is
                        // skipped.
                        if (deviceInfo.ModelInfo.IsStandardEngravingPalladiomKeypad)
                        {
                            this.color = modelInfo.ColorInfoList[0];
                        }

                        // To get default color of BelridorColorGroup of Model.
                        foreach (var item in currentProject.ObservableFacePlateSystemGroupColors)
                        {
                            // An entry matches when its faceplate system group includes this
                            // model's faceplate system and the model offers that color. Entries
                            // are tried in the project's order, and the first accepted one wins.
                            if (item.FaceplateSystemGroupInfo.FaceplateSystemInfos.Contains(this.modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo)
                               && this.modelInfo.ColorInfoList.Contains(item.ColorInfo))
                            {
                                // This continue also bypasses the PalladiomKeypad block further
                                // down, so for these keypads that block sees only entries that
                                // failed the match.
                                if (deviceInfo.ControlStationDeviceType == ControlStationDeviceType.PalladiomKeypad)
                                {
                                    // Skipping alternate colors for Palladiom Keypads.
                                    continue;
                                }

                                ColorGroupInfo colorGroup = deviceInfo.AvailableColorGroups
                                    .FirstOrDefault(clrGrp => clrGrp.Colors.Contains(item.ColorInfo));

                                // Only colors whose group in the device's AvailableColorGroups is
                                // non-metallic are taken; a color in no group, or in a metallic
                                // one, moves on to the next entry.
                                if (colorGroup == null || !colorGroup.IsNonMetallic())
                                {
                                    continue;
                                }

                                this.color = item.ColorInfo;
                                break;
                            }
                            else if (item.ColorInfo.Id == (uint)BelridorColorID.Ivory)
                            {
                                if (deviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTKeypadColumn
                                    || deviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTKeypadWallbox)
                                {
                                    this.color = item.ColorInfo;
                                    break;
                                }
                            }

                            // Reached only by non-matching entries, since matching ones always
                            // break or continue above; a PalladiomKeypad stops at the first such
                            // entry.
                            if (deviceInfo.ControlStationDeviceType == ControlStationDeviceType.PalladiomKeypad)
                            {
                                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                                {
                                    // Takes that entry's color through the BelridorColorInfo
                                    // setter, which raises a Color notification on the owner,
                                    // unlike the direct field writes used elsewhere here.
                                    BelridorColorInfo = item.ColorInfo;
                                    break;
                                }

                                // For other product types, PalladiomKeypad devices are fixed to
                                // Ivory.
                                this.color = ColorInfo.Fetch((uint)BelridorColorID.Ivory);
                                break;
                            }
                            else if (deviceInfo.ControlStationDeviceType == ControlStationDeviceType.TouchscreenInVisor)
                            {
                                    // For TouchscreenInVisor devices, the color follows the model
                                    // appearance: Touchscreen gives Graphite and WallStation gives
                                    // White. There is no break, so later entries are still
                                    // checked, and a matching non-metallic entry can replace this
                                    // color.
                                    if ((ModelAppearanceType.TouchscreenKeypad)this.modelInfo.ModelAppearance == ModelAppearanceType.TouchscreenKeypad.Touchscreen)
                                        this.color = ColorInfo.Fetch((uint)BelridorColorID.Graphite);
                                    else if ((ModelAppearanceType.TouchscreenKeypad)this.modelInfo.ModelAppearance == ModelAppearanceType.TouchscreenKeypad.WallStation)
                                        this.color = this.color = ColorInfo.Fetch((uint)BelridorColorID.White);
                            }
                        }

                        // Fallback when nothing above set a color: the faceplate system's default,
                        // kept only if the device lists it among AvailableColors or lists no
                        // colors at all.
                        if (this.color == null)
                        {
                            this.color = this.modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.DefaultColor;
                            // In some cases if facePlateSystemGroupColor entry is missing we will still pick up an available color
                            if (deviceInfo.AvailableColors.Count > 0 && !deviceInfo.AvailableColors.Contains(this.color))
                            {
                                // Picks the lowest SortOrder: with available colors of SortOrder 3
                                // and 1 and a default outside them, the color with SortOrder 1 is
                                // used.
                                this.color = deviceInfo.AvailableColors
                                    .OrderBy(color => color.SortOrder)
                                    .FirstOrDefault();
                            }
                        }
                    }
                }
                else
                {
                    // Plug-type models with neither a control station nor an enclosure take the
                    // first plug color, or null when that list is empty.
                    if (this.modelInfo.PlugTypeInfo != null && deviceInfo == null && this.modelInfo.EnclosureDeviceInfo == null)
                    {
                        this.color = modelInfo.PlugTypeInfo.ColorInfoList.FirstOrDefault();
                    }
                    else
                    {
                        // Otherwise the sensor group's color with the lowest SortOrder is used,
                        // and models with neither get no finish.
                        if (this.modelInfo.SensorGroupInfo != null && this.modelInfo.SensorGroupInfo.AvailableColors.Count > 0)
                        {
                            this.color = this.modelInfo.SensorGroupInfo.AvailableColors.OrderBy(color => color.SortOrder).FirstOrDefault(); // Imported Jobs are expecting SensorGroup as default color details
                        }
                        else
                        {
                            this.color = null;
                        }
                    }
                }
            }
            else
            {
                this.color = null; // Clear color if modelInfo is null
            }
        }
    }
}
