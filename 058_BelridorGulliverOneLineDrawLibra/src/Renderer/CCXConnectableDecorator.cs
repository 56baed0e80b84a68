/*
 * Builds the label texts and the drawing position for a connectable device or smart-lamp fixture
 * on a one-line page. Seven description parameters are combined into the {Text} replacement;
 * voltage, an optional emergency description and, for some fixture product types, the connected
 * fixture details are added alongside it. The name and wattage helpers share one test: a product
 * type whose wattage applies, together with a wattage value, switches the name to the zone name
 * and the wattage text to the product-description form. The insertion point depends on
 * IsConnectedToLPOEEnabledProc and on the page size.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class CCXConnectableDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// This placeholder is filled only for the OrlunaFloorWash, OrlunaFixture and KitKat
        /// product types.
        /// </summary>
        const string Connected_Fixture_Details = "{fixture_details}";
        public CCXConnectableDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }

        public override void FillTextReplacementContext()
        {
            var oneCCXConnectable = this.GetObjectOfType<IOneLineCCXConnectable>();
            // If the decorated item is not of this type, no replacements are added at all.
            if (oneCCXConnectable == null) return;

            // The parameters are handed to GenerateOneLineDescription in this order, and the
            // capacity matches the seven entries.
            var oneLineDescriptionParameter = new List<OneLineItemDescriptionParameter>(7)
            {
                new (oneCCXConnectable.ModelNumber),
                new (oneCCXConnectable.AreaName),
                new (GetName(oneCCXConnectable)),
                new (oneCCXConnectable.Description),
                new (GetWattage(oneCCXConnectable)),
                new (oneCCXConnectable.FixtureType),
                new (GetReferenceText(oneCCXConnectable))
            };

            AddTextReplacement("{Text}", GenerateOneLineDescription(oneLineDescriptionParameter));
            AddTextReplacement("{inpv1}", oneCCXConnectable.Voltage);
            AddDescription(oneCCXConnectable);
            AddConnectedFixtureDetails(oneCCXConnectable);
        }
        private void AddDescription(IOneLineCCXConnectable oneCCXConnectable)
        {
            // Only a wireless wall station, dimming or non-dimming, that is also marked emergency
            // gets a {Description} replacement; for any other device it stays unset.
            if(oneCCXConnectable.DeviceType == DeviceClass.WirelessWallStationDimmingDevice ||
                oneCCXConnectable.DeviceType == DeviceClass.WirelessWallStationNonDimmingDevice)
            {
                if(oneCCXConnectable.IsEmergency)
                {
                    AddTextReplacement("{Description}", VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_CCIL_Description_Value, ReportUtilities.ReportCultureInfo));
                }
            }
        }

        private void AddConnectedFixtureDetails(IOneLineCCXConnectable oneCCXConnectable)
        {
            // Returns early unless ProductType is one of the three listed fixture types.
            if(oneCCXConnectable.ProductType != SmartLampFixtureType.OrlunaFloorWash &&
                oneCCXConnectable.ProductType != SmartLampFixtureType.OrlunaFixture &&
                oneCCXConnectable.ProductType != SmartLampFixtureType.KitKat)
            {
                return;
            }
            AddTextReplacement(Connected_Fixture_Details, oneCCXConnectable.AssignedLoadDetails);
        }

        private string GetReferenceText(IOneLineCCXConnectable oneCCXConnectable)
        {
            // Only KitKat and OrlunaFloorWash get the localized reference text; OrlunaFixture and
            // every other type get an empty string.
            if(oneCCXConnectable.ProductType == SmartLampFixtureType.KitKat
                    || oneCCXConnectable.ProductType == SmartLampFixtureType.OrlunaFloorWash) 
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.OneLineCCReferenceDetails, ReportUtilities.ReportCultureInfo);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string when there is no wattage. Otherwise the result is formatted with
        /// the wattage string and either a product-type text or the load type.
        /// </summary>
        private string GetWattage(IOneLineCCXConnectable oneCCXConnectable)
        {
            if (!oneCCXConnectable.Wattage.HasValue) return string.Empty;

            // For a product type whose wattage applies, the text is its description plus the load
            // type in parentheses; for example, description "A" with load type "B" gives "A (B)".
            if (oneCCXConnectable.ProductType != null && !oneCCXConnectable.ProductType.IsWattageNotApplicable())
            {
                var typeWattageText = oneCCXConnectable.ProductType.Description;
                if (oneCCXConnectable.LoadType != null)
                {
                    typeWattageText += " (" + oneCCXConnectable.LoadType + ")";
                }
                return VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_CCIL_SLF_Normal, ReportUtilities.ReportCultureInfo,
                    GetWattageString(oneCCXConnectable.Wattage.Value), typeWattageText);
            }

            // This fallback covers a null product type or one whose wattage is not applicable. It
            // still shows the wattage with the load type when DeviceType is not the default value
            // and LoadType is present.
            return oneCCXConnectable.DeviceType != default(DeviceClass) && oneCCXConnectable.LoadType != null
                ? VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_CCIL_SLF_Normal, ReportUtilities.ReportCultureInfo,
                    GetWattageString(oneCCXConnectable.Wattage.Value), oneCCXConnectable.LoadType)
                : string.Empty;
        }

        /// <summary>
        /// Uses the same condition as the first branch of GetWattage, so the zone name appears
        /// exactly when the wattage is shown with the product description.
        /// </summary>
        private string GetName(IOneLineCCXConnectable oneCCXConnectable)
        {
            if (oneCCXConnectable.ProductType != null && !oneCCXConnectable.ProductType.IsWattageNotApplicable())
            {
                if (oneCCXConnectable.Wattage.HasValue)
                { 
                    return oneCCXConnectable.ZoneName;
                }
            }

            return oneCCXConnectable.Name;
        }

        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            var oneLineDevice = this.GetObjectOfType<IOneLineCCXConnectable>();

            // A null flag counts as false and takes the LoadInsertionPointX shift.
            if (oneLineDevice.IsConnectedToLPOEEnabledProc.HasValue && oneLineDevice.IsConnectedToLPOEEnabledProc.Value == true)
            {
                bottmLeftCornerOfCell.X += OneLineDrawingConstants.CCXConnectableInsertionPointX;
            }      
            else
            {
                bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
            }

            // On page size D the Y offset is subtracted; on all other sizes it is added. The X
            // shift chosen above is independent of page size.
            if (PageSizeType == PageSizeType.D)
            {
                bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY;
            }
            else
            {
                bottmLeftCornerOfCell.Y += OneLineDrawingConstants.LoadInsertionPointY;
            }

            // Point is a struct, so the parameter was changed as a local copy and takes effect
            // only once it is stored here.
            InsertionPoint = bottmLeftCornerOfCell;
            PageNumber = pageNumber;
        }
    }
}
