/*
 * Gives a wrapped diagram item a physical place on a page: an insertion point, page number, margin
 * and measured bounds, and works out where wires attach to it. CalculateBounds puts the item at
 * its margin on page one. It then composes the item on a scratch page to measure its extent, and
 * grows that extent by the insertion point and a caller offset. GetConnectionPoint turns a
 * connection description into an absolute point, using named attribute positions relative to the
 * insertion point. It also fills text placeholders for network notes and sensor references with
 * uppercase or localized report text. A placeholder keeps its first value unless a caller asks to
 * overwrite it.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Composers;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class PhysicalPositionAwareDecorator : OneLineItemDecorator, IPhysicalPosistionAware
    {
        public PhysicalPositionAwareDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType)
            : base(objToDecorate)
        {
            this.PageSizeType = pageSizeType;
        }

        /// <summary>
        /// Placeholder keys for the network notes block, filled by FillTextReplacementContext.
        /// </summary>
        public const string EthernetNotes = "{Notes}";
        public const string Para1 = "{Para1}";
        public const string Para2 = "{Para2}";
        public const string Para3 = "{Para3}";
        public const string Para4 = "{Para4}";

        /// <summary>
        /// Only a positive wattage is formatted as a watts value in the report culture; zero or a
        /// negative value gives the not-available text.
        /// </summary>
        public static string GetWattageString(double wattage)
        {
            if (wattage > 0)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.OneLineValueInWatts, Reports.ReportUtilities.ReportCultureInfo, wattage);
            }
            return VisualIdManager.GetManager().GetString(I18NStringKey.ReportsNotAvailablePowerText, Reports.ReportUtilities.ReportCultureInfo);
        }

        /// <summary>
        /// False when the item is null, when its power supply is not an IOneLineDevice, or when the
        /// enclosure type differs.
        /// </summary>
        protected static bool IsPoweredByQSShadePowerSupply30Panel(IOneLineItem oneLineItem)
        {
            var oneLineDevice = oneLineItem?.PowerSupplyAssignedTo as IOneLineDevice;
            return oneLineDevice != null && oneLineDevice.EnclosureType == InfoObjects.ModelInfo.EnclosureType.QSShadePowerSupply30Panel;
        }

        /// <summary>
        /// Zero by default; subclasses override these offsets, which GetConnectionPoint uses when
        /// no attribute position applies.
        /// </summary>
        public virtual double VerticalOffsetFromInsertionPoint
        {
            get { return 0; }
        }

        public PageSizeType PageSizeType
        {
            get;
            private set;
        }

        public virtual double HorizontalOffsetFromInsertionPoint
        {
            get { return 0; }
        }

        /// <summary>
        /// Added to the incoming X in GetConnectionPoint's last branch, together with
        /// HorizontalOffsetFromInsertionPoint.
        /// </summary>
        public double HorizontalOffsetForReference { get; set; }

        public Point InsertionPoint
        {
            get;
            protected set;
        }

        public int PageNumber
        {
            get;
            protected set;
        }

        public Bounds Bound
        {
            get;
            private set;
        }

        public Thickness Margin
        {
            get;
            set;
        }

        /// <summary>
        /// Hides the base two-argument overload, so the first value stored for a key wins and later
        /// calls with that key are ignored. Calls that pass an overwrite flag still reach the base
        /// overload.
        /// </summary>
        public new void AddTextReplacement(string textKey, string textValue)
        {
            OneLineTextReplacementPlaceHolder textReplacement = this.TextReplacementContext.FirstOrDefault(k => k.TextPlaceHolder.Equals(textKey));
            if (textReplacement.Equals(default(OneLineTextReplacementPlaceHolder)))
            {
                textReplacement = new OneLineTextReplacementPlaceHolder(this.TextReplacementContext.Count, textKey, textValue);
                this.TextReplacementContext.Add(textReplacement);
            }
        }

        /// <summary>
        /// Any value of IsNetworkByBelridor other than true takes the second set of strings. Para2
        /// to Para4 are blanked so their placeholders print nothing. Because the first value wins,
        /// keys a subclass set before calling this are kept.
        /// </summary>
        public virtual void FillTextReplacementContext()
        {
            if (Belridor.Gulliver.DomainObjects.Project.Fetch().IsNetworkByBelridor == true)
            {
                AddTextReplacement(EthernetNotes, VisualIdManager.GetManager().GetString(I18NStringKey.OneLineNetworkByBelridorEthernetNotes, Reports.ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement(Para1, VisualIdManager.GetManager().GetString(I18NStringKey.OneLineNetworkByBelridorEthernetNotesPara1, Reports.ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName).ToUpper());
                AddTextReplacement(Para2, string.Empty);
                AddTextReplacement(Para3, string.Empty);
                AddTextReplacement(Para4, string.Empty);
            }
            else
            {
                AddTextReplacement(EthernetNotes, VisualIdManager.GetManager().GetString(I18NStringKey.OneLineOnlyNetworkByBelridorEthernetNotes, Reports.ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement(Para1, VisualIdManager.GetManager().GetString(I18NStringKey.OneLineOnlyNetworkByBelridorEthernetNotesPara1, Reports.ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName).ToUpper());
                AddTextReplacement(Para2, string.Empty);
                AddTextReplacement(Para3, string.Empty);
                AddTextReplacement(Para4, string.Empty);
            }
        }

        /// <summary>
        /// Virtual so a subclass can adjust placement; here it only records the point and page.
        /// </summary>
        public virtual void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            this.InsertionPoint = bottmLeftCornerOfCell;
            this.PageNumber = pageNumber;
        }

        /// <summary>
        /// The order matters: the insertion point is reset to the margin's top-left on page 1
        /// first, because UpdateBound reads it, and any placement set earlier is replaced. For
        /// margin left 10, top -5 and offsetPoint (2, 3), the measured width grows by 12 and the
        /// height by 8.
        /// </summary>
        public void CalculateBounds(Point offsetPoint, Point boundOffsetPoint)
        {
            Point startLocation = new Point(this.Margin.Left, this.Margin.Top);
            this.FillInsertionPointOfOneLineItem(startLocation, 1);
            this.Bound = GetBoundsOfOneLineItem(this, boundOffsetPoint);
            UpdateBound(offsetPoint);
        }

        /// <summary>
        /// Measures by composing the item onto a fresh scratch page model, always at D page size
        /// whatever PageSizeType holds. It then takes the bounds of that page's contents, shifted
        /// by offset.
        /// </summary>
        static Bounds GetBoundsOfOneLineItem(IOneLineItem oneLineItem, Point offset)
        {
            IDxfDraw dxfDraw = DxfDrawFactory.GetInstance();
            IDxfPageModel dxfPageModel = dxfDraw.CreatePageModel();
            IDxfPageComponent dxfPageComponent = new ComponentComposer(oneLineItem, dxfPageModel, PageSizeType.D).ComposeComponent();
            dxfDraw.AddPageComponentToPage(dxfPageModel, dxfPageComponent, null);
            return dxfDraw.GetBoundsOfContentsOfPage(dxfPageModel).Offset(offset);
        }

        private void UpdateBound(Point offsetPoint)
        {
            // GetObjectOfType returns this item itself, since it implements
            // IPhysicalPosistionAware, so this reads its own insertion point; the Y part counts by
            // its absolute value.
            Point insertPoint = this.GetInsertLocationForBlock();
            this.Bound.Width += insertPoint.X + offsetPoint.X;
            this.Bound.Height += Math.Abs(insertPoint.Y) + offsetPoint.Y;
        }

        public Point GetInsertLocationForBlock()
        {
            return this.GetObjectOfType<IPhysicalPosistionAware>().InsertionPoint;
        }

        /// <summary>
        /// The literal English fragments in the drawing are swapped for localized text. Sensor
        /// details are filled only when the sensor has a connected device, and the first device's
        /// display name, or an empty string when it is null, becomes the location name. Model
        /// number, location and area overwrite earlier values, while the reference text and the
        /// blanked input label keep any value already stored.
        /// </summary>
        protected void FillTextReplacementForBallastSensors(IOneLineSensor sensor)
        {
            string sensorName = string.Empty;

            this.AddTextReplacement("To EcoSystem device on", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineNotesToDevicePrefix, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo));
            this.AddTextReplacement("on page {#}", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineNotesToDeviceOnPage, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo));
            this.AddTextReplacement("To multiple devices on pages {1, 2, and 3}", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineNotesTomultipleDevicesOnPages, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo));

            if (sensor.DevicesConnectedTo.Count > 0)
            {
                if (sensor.DevicesConnectedTo[0].DisplayName == null)
                {
                    sensorName = string.Empty;
                }
                else
                {
                    sensorName = sensor.DevicesConnectedTo[0].DisplayName;
                }
                this.AddTextReplacement("{REF Text}", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineSensorBallastreference, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, ((IOneLineItem)sensor).ModelNumber, sensor.AreaName, ((IOneLineItem)sensor).DisplayName));
                this.AddTextReplacement("{Model #}", DSizeDrawingHelper.WrapText(sensor.AssociatedLoadText, 80), true);
                this.AddTextReplacement("{Device Location Name}", sensorName, true);
                this.AddTextReplacement("{Area Name}", sensor.AreaName, true);
            }

            this.AddTextReplacement("Input {###}OS", String.Empty);
        }

        /// <summary>
        /// Attribute keys are the destination type name followed by a wire number. An exact key for
        /// the wire index plus gang position is tried first; failing that, positions are derived
        /// from wire 1, and failing that, the first key in AttributeData is used. With no
        /// description or no attributes, X keeps the caller's value plus the horizontal offsets.
        /// Point is a WPF value type, so only the returned copy carries the result.
        /// </summary>
        public Point GetConnectionPoint(ConnectionTypeData attributeEssentials, Point point)
        {
            // findWireIndex names the first wire of the type and validateFindWireIndex the exact
            // wire; for type T, wire 3 and gang 2 these are T1 and T5.
            string findWireIndex = attributeEssentials != null ? String.Format("{0}1", attributeEssentials.destinationType.ToString()) : string.Empty;
            string validateFindWireIndex = attributeEssentials != null ? String.Format("{0}{1}", attributeEssentials.destinationType.ToString(), attributeEssentials.connectionLineWireIndex + (attributeEssentials.gangPosition.HasValue ? attributeEssentials.gangPosition.Value : 0)) : string.Empty;

            if (!string.IsNullOrEmpty(findWireIndex) && this.AttributeData.Count > 0)
            {
                if (this.AttributeData.ContainsKey(validateFindWireIndex))
                {
                    point.X = this.InsertionPoint.X + this.AttributeData[validateFindWireIndex].X;
                    point.Y = this.InsertionPoint.Y + this.AttributeData[validateFindWireIndex].Y;
                }
                else
                {
                    if (this.AttributeData.ContainsKey(findWireIndex))
                    {
                        switch (attributeEssentials.destinationType)
                        {
                            // Type T spreads wires along X: each wire after the first adds
                            // SpaceBetweenTwoLoads and each gang step adds SpaceBetweenTwoKeyPads.
                            // For wire 3, gang 2 the X is T1's X plus two of each spacing.
                            case DestinationType.T:
                                if (attributeEssentials.gangPosition.HasValue)
                                {
                                    point.X = this.InsertionPoint.X + this.AttributeData[findWireIndex].X + (attributeEssentials.gangPosition.Value * OneLineDrawingConstants.SpaceBetweenTwoKeyPads) + ((attributeEssentials.connectionLineWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads);
                                }
                                else
                                {
                                    point.X = this.InsertionPoint.X + this.AttributeData[findWireIndex].X + ((attributeEssentials.connectionLineWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads);
                                }

                                point.Y = this.InsertionPoint.Y + this.AttributeData[findWireIndex].Y;
                                break;
                            // Type R spreads wires along Y instead, which decreases by
                            // SpaceBetweenTwoLoads for each wire after the first.
                            case DestinationType.R:
                                point.X = this.InsertionPoint.X + this.AttributeData[findWireIndex].X;
                                point.Y = this.InsertionPoint.Y + this.AttributeData[findWireIndex].Y - ((attributeEssentials.connectionLineWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads);
                                break;
                            default:
                                point.X = this.InsertionPoint.X + this.AttributeData[findWireIndex].X;
                                point.Y = this.InsertionPoint.Y + this.AttributeData[findWireIndex].Y;
                                break;
                        }
                    }
                    else
                    {
                        // Uses whichever key the dictionary enumerates first.
                        point.X = this.InsertionPoint.X + AttributeData[this.AttributeData.Keys.ToList()[0]].X;
                        point.Y = this.InsertionPoint.Y + AttributeData[this.AttributeData.Keys.ToList()[0]].Y;
                    }
                }
            }
            else
            {
                // X is added to the caller's value rather than set from the insertion point, while
                // Y is set absolutely from the insertion point.
                point.X += this.HorizontalOffsetFromInsertionPoint + this.HorizontalOffsetForReference;
                point.Y = this.InsertionPoint.Y + this.VerticalOffsetFromInsertionPoint;
            }

            return point;
        }
    }
}
