/*
 * Presents a bill-of-materials line item in an area. Quantity, model number, description, unit
 * cost and colour are read from and written to the domain line item, and setters skip the write
 * when the value is unchanged. The main work is building the list of colours a user may pick,
 * which depends on the kind of device the model describes; the list is cached in a field and
 * discarded only when the model number changes. It also reports whether a standard item's price
 * differs from the fetched price, and shows a localized colour text for one faceplate system.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// Represents a ModelView for LineItem
	/// </summary>
	public class LineItemModelView : DomainObjectModelViewBase, IParentModelViewType<AreaModelView, Area>
    {
        #region Fields
        /// <summary>
        /// Cache for ColorInfoList, null until first read. The ModelNumber setter resets it to null
        /// so the next read rebuilds it for the new model.
        /// </summary>
        private List<ColorInfo> sortedColorInfoList;
        #endregion

        #region Internal Properties

        internal LineItem LineItem
		{
			get { return DomainObject as LineItem; }
        }

		#endregion

		#region Public Properties
        /// <summary>
        /// The QuantityTapped property gets/sets the value of the quantity of LineItem tapped.
        /// </summary>
        /// <value>The quantity of LineItem.</value>
        public int Quantity
        {
            get
            {
                return LineItem.Quantity;
            }
            set
            {
                // Writes only on a real change, so assigning the same quantity causes no domain
                // update.
                if (LineItem.Quantity != value)
                {
                    LineItem.Quantity = value;
                }
            }
        }

        /// <summary>
        /// The ModelNumber property gets/sets the model number of the LineItem.
        /// </summary>
        /// <value>The model number of the LineItem.</value>
        public string ModelNumber
        {
            get
            {
                return LineItem.ModelNumber;
            }
            set
            {
                if(LineItem.ModelNumber != value)
                {
                    // After the write, the standard-model flag and the colour list are announced
                    // again. The cache must be cleared before the ColorInfoList notification so
                    // that bound readers get the rebuilt list instead of the old one.
                    LineItem.ModelNumber = value;
                    OnPropertyChanged("IsBelridorModel");
                    sortedColorInfoList = null; //Clearing the color cache since the possible colors will change for this model number
                    OnPropertyChanged(nameof(ColorInfoList));
                }
            }
        }

        /// <summary>
        /// The Description property gets/sets the description of LineItem
        /// </summary>
        /// <value>The description of LineItem.</value>
        public string Description
        {
            get
            {
                return LineItem.Description;
            }
            set
            {
                if (LineItem.Description != value)
                {
                    LineItem.Description = value;
                }
            }
        }

        /// <summary>
        /// The UnitCost property gets/sets the cost for a single unit
        /// </summary>
        /// <value>The unit cost for a single unit.</value>
        public double UnitCost
        {
            get
            {
                return LineItem.UnitCost;
            }
            set
            {
                if (LineItem.UnitCost != value)
                {
                    LineItem.UnitCost = value;
                }
            }
        }

        /// <summary>
        /// Gets the equivalent ColorInfo for this instance.
        /// </summary>
        /// <value>The equivalent ColorInfo for this instance.</value>
        public string Color
        {
            get
            {
                // Reads go through GetColorDisplayValue, so the shown text can differ from what
                // was set. The setter compares against the stored LineItem.Color, not against the
                // display text.
                return GetColorDisplayValue();
            }
            set
            {
                if (LineItem.Color != value)
                {
                    LineItem.Color = value;
                }
            }
        }

        /// <summary>
        /// Gets the Belridor ColorInfo for this instance.
        /// </summary>
        /// <value>The Belridor ColorInfo for this instance.</value>
        public ColorInfo BelridorColorInfo
		{
			get
			{
				return LineItem.BelridorColorInfo;
			}
			set
			{
				// Compared by reference, so an equal but distinct ColorInfo instance is still
				// written.
				if (!ReferenceEquals(LineItem.BelridorColorInfo, value))
				{
                    LineItem.BelridorColorInfo = value;
                }
			}
		}

        /// <summary>
        /// The ModelInfo for the LineItem. This value is returned from domain layer.
        /// If this has been modified, then The line item was done using ad hoc mode.
        /// </summary>
		public ModelInfo ModelInfo
		{
			get { return LineItem.ModelInfo; }
			set { LineItem.ModelInfo = value; }
		}

        /// <summary>
        /// Gets a value indicating whether [IsBelridorModel].
        /// </summary>
        /// <value><c>true</c> if [IsBelridorModel]; otherwise, <c>false</c>.</value>
        public bool IsBelridorModel
        {
            get
            {
                // Not stored here; it is recomputed from the line item's properties type on every
                // read.
                return LineItem.LineItemPropertiesType == LineItemPropertiesType.Standard;
            }
        }

		/// <summary>
		/// Gets the possible color info list.
		/// </summary> 
		/// <value>The possible color info list.</value>
		public ReadOnlyCollection<ColorInfo> ColorInfoList
		{
			get
			{
				// if we can apply color, then set up the possible colors
                if (LineItem.CanApplyColor)
                {
                    // Computed once per model number. The branches below are tried in order, and
                    // the first one that matches decides where the colours come from.
                    if (this.sortedColorInfoList == null)
                    {
                        // Null for models without control-station device info; the first three
                        // branches require it to be non-null.
                        var cntrlDev = LineItem.ModelInfo.ControlStationDeviceInfo;
                        //For QS, we need to show the colors from only the next color group for Color Tuning Devices
                        if ((GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()) &&
                            (cntrlDev != null) &&
                            (cntrlDev.ControlStationDeviceType == ControlStationDeviceType.PaladiomFiveButtonGroupingColorTune ||
                             cntrlDev.ControlStationDeviceType == ControlStationDeviceType.PaladiomFiveButtonOffsetColorTune ||
                             cntrlDev.ControlStationDeviceType == ControlStationDeviceType.PaladiomTenButtonGroupingColorTune))
                        {
                            // The three colour-tuning types take every colour from every available
                            // group only when the product-type check passes. If it fails, they
                            // fall through to the later branches.
                            sortedColorInfoList = new List<ColorInfo>();
                            foreach (var colorInfo in cntrlDev.AvailableColorGroups)
                            {
                                this.sortedColorInfoList.AddRange(colorInfo.Colors);
                            }
                        } //for all others non tapering we need to show from only the group with non-metallic colors
                        else if (cntrlDev != null &&
                                    (cntrlDev.ControlStationDeviceType == ControlStationDeviceType.PaladiomTwoButton ||
                                     cntrlDev.ControlStationDeviceType == ControlStationDeviceType.PaladiomFiveButtonGroupingColorTune ||
                                     cntrlDev.ControlStationDeviceType == ControlStationDeviceType.PaladiomFiveButtonOffsetColorTune ||
                                     cntrlDev.ControlStationDeviceType.IsHybridSeeTouchKeypad() ||
                                     cntrlDev.ControlStationDeviceType == ControlStationDeviceType.RemoteKeypadCommissioned ||
                                     cntrlDev.ControlStationDeviceType == ControlStationDeviceType.GrafikEye3Channel ||
                                     cntrlDev.ControlStationDeviceType == ControlStationDeviceType.RemoteKeypadSelectorCommissioned ||
                                     cntrlDev.ControlStationDeviceType == ControlStationDeviceType.SeeLoopk8 ||
                                     cntrlDev.ControlStationDeviceType == ControlStationDeviceType.PaladiomThreeButton ||
                                     cntrlDev.ControlStationDeviceType == ControlStationDeviceType.Alien ||
									 cntrlDev.IsPico))
                        {
                            // Only non-metallic groups are kept. The two five-button colour-tune
                            // types reach this branch only when the product-type check above
                            // failed.
                            sortedColorInfoList = new List<ColorInfo>();
                            foreach (var colorInfo in cntrlDev.AvailableColorGroups)
                            {
                                if (colorInfo.IsNonMetallic())
                                {
                                    this.sortedColorInfoList.AddRange(colorInfo.Colors);
                                }
                            }

                            // For example, a five-button grouping colour-tune device outside the
                            // checked product types gets its non-metallic colours plus the colour
                            // fetched by ID 44 appended.
                            if (cntrlDev.ControlStationDeviceType == ControlStationDeviceType.PaladiomFiveButtonGroupingColorTune
                                || cntrlDev.ControlStationDeviceType == ControlStationDeviceType.PaladiomFiveButtonOffsetColorTune)
                            {
                                // Need to show Blank metal finish, since primary contoller is blank metal
                                sortedColorInfoList.Add(ColorInfo.Fetch(44));
                            }
                        }
                        else if (cntrlDev != null && cntrlDev.ControlStationDeviceType == ControlStationDeviceType.PaladiomTenButtonGroupingColorTune)
                        {
                                // The ten-button colour-tune type lands here only when the
                                // product-type check failed, and it then offers that single
                                // fetched colour.
                                sortedColorInfoList = new List<ColorInfo>() { ColorInfo.Fetch(44) };
                        }
                        else if (LineItem.ModelInfo.PlugTypeInfo != null && cntrlDev == null && LineItem.ModelInfo.EnclosureDeviceInfo == null)
                        {
                            // Plug colours apply only when the model has plug info and has neither
                            // control-station nor enclosure info.
                            sortedColorInfoList = LineItem.ModelInfo.PlugTypeInfo.ColorInfoList.ToList();
                        }
                        else if (LineItem.ModelInfo.SensorGroupInfo != null)
                        {
                            sortedColorInfoList = LineItem.ModelInfo.SensorGroupInfo.AvailableColors.ToList();
                        }
                        else if (LineItem.ModelInfo.IsArchitecturalReceptacle() && !LineItem.ModelInfo.AssociatedLineItems.Any())
                        {
                            // Taken from all available colour groups of the control-station device
                            // info, without the non-metallic filter.
                            sortedColorInfoList = cntrlDev.AvailableColorGroups.SelectMany(cg => cg.Colors).ToList();
                        }
                        else if (LineItem.ModelInfo.IsOblaniaCable())
                        {
                            // For a cable model, colours come from every cable info whose
                            // ModelInfo equals this line item's, one colour per matching entry.
                            sortedColorInfoList = ModelInfoController.GetController().OblaniaCableInfos
                                .Where(cable => cable.ModelInfo == LineItem.ModelInfo)
                                .Select(cableInfo => cableInfo.CableColor)
                                .ToList();
                        }

                        else
                        {
                            // Fallback for all remaining models: the model's own colour list.
                            sortedColorInfoList = LineItem.ModelInfo.ColorInfoList.ToList();
                        }
                        // Duplicates are removed because several groups or cable entries can yield
                        // the same colour. The list is then sorted by abbreviation using string
                        // CompareTo, which is culture-sensitive.
                        this.sortedColorInfoList = this.sortedColorInfoList.Distinct().ToList();
						this.sortedColorInfoList.Sort((colorInfo1, colorInfo2) => colorInfo1.Abbreviation.CompareTo(colorInfo2.Abbreviation));
                    }
                    // Returns a read-only view over the cached list, so callers cannot edit the
                    // cache.
                    return sortedColorInfoList.AsReadOnly();
                }
                else
                {
                    // Returns null rather than an empty collection when the line item cannot take
                    // a colour, so callers must check for null.
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is unit cost editable].
        /// </summary>
        /// <value><c>true</c> if [is unit cost editable]; otherwise, <c>false</c>.</value>
		public bool IsUnitCostEditable
		{
			get
			{
                return LineItem.IsUnitCostEditable;
			}
		}

		/// <summary>
		/// Return whether the Line Item's price was manually changed for standard products.
		/// </summary>
        public bool IsPricingChanged
		{
			get
			{
                // True only when a standard item with editable cost has a unit cost not exactly
                // equal to the fetched price. For example, a fetched price of 120.0 with a unit
                // cost of 99.5 gives true, while a unit cost of 120.0 gives false.
                return LineItem.LineItemPropertiesType == LineItemPropertiesType.Standard &&
                       IsUnitCostEditable && 
                    !(UnitCost == DomainUtilityFunctions.PriceFetcher(this.LineItem));
			}
		}

		#endregion

		#region Private Methods
		private string GetColorDisplayValue()
		{
			string displayValue = LineItem.Color;

			// Only standard items are translated. For the one faceplate system tested below, the
			// localized adjacent-tint text replaces the stored colour; otherwise the stored colour
			// is shown.
			if (LineItem.LineItemPropertiesType == LineItemPropertiesType.Standard)
			{
				if (this.ModelInfo != null && this.ModelInfo.ControlStationDeviceInfo != null && this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PaladiomPico)
				{
					displayValue = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AdjacentTintColor, null);
				}
				else
				{
					displayValue = LineItem.Color;
				}
			}
			return displayValue;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Refreshes the unit cost. This can occur when the model info
		/// has been updated by the user via a modelInfo database import file.
		/// </summary>
        public void RefreshUnitCost()
        {
            // Delegates entirely to the domain line item; nothing here raises UnitCost or
            // IsPricingChanged notifications afterwards.
            LineItem.RefreshUnitCost();
        }
		#endregion
	}
}
