/*
 * Decorates emergency-lighting-interface items on the one-line drawing so the shared drawing
 * pipeline can label and place them: the interface or its device, its power supply, three-phase
 * input power, the fire-alarm link, and the two cross-reference symbols.
 * FillTextReplacementContext chooses label text by OneLineItemType. It registers replacements for
 * template text and builds a description list that becomes {Text}. FillInsertionPointOfOneLineItem
 * offsets the cell's bottom-left corner by page size and item kind, then stores InsertionPoint and
 * PageNumber. AddAllDevicePageReferences needs pages whose cells already hold the laid-out items,
 * because it finds linked devices there by ID and writes their page numbers into the reference
 * symbols.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.DomainObjects.Reports;
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Emergency Lighting Interface
    /// </summary>
    /// <seealso cref="Belridor.Gulliver.DomainObjects.OneLine.PhysicalPositionAwareDecorator" />
    public class EmergencyLightingInterfaceDecorator : PhysicalPositionAwareDecorator
    {
        #region Private Variables        
        /// <summary>
        /// Numeric I18N string keys. Each is cast to I18NStringKey and either resolved through
        /// VisualIdManager or BelridorI18NReader with the report culture, or passed unresolved
        /// inside an OneLineItemDescriptionParameter.
        /// </summary>
        private const int SenseVoltageInput = 23292;
        private const int NormalEmergencyInputPower = 23612;
        private const int ACThreePhase120V = 23293;        
        private const int NormalDistributionPanel = 23294;
        private const int FireAlarmPanel = 23295;
        private const int CCI = 23296;
        private const int Optional = 23554;
        private const int EmergencyPanelInputPower = 26307;
        private const int GrafikEye = 4212;
        private const int ESN = 6613;
        private const int Processor = 20980;
        private const int Voltage120 = 244;
        private const int Voltage277 = 247;
        private const int LEIwithLEID = 19394;
        private const int PageWithNum = 14287;
        private const int To = 19391;
        private const int Others = 18530;
        private const int Equipment = 25037;
        private const int Shade = 7574;
        /// <summary>
        /// Backing values for the overriding offset properties. They are set once in the
        /// constructor and stay 0 for items that are not EmergencyLightingInterface.
        /// </summary>
        private readonly double verticalOffsetFromInsertionPoint;
        private readonly double horizontalOffsetFromInsertionPoint;
        /// <summary>
        /// These are passed as the first argument of AddTextReplacement, the same position as
        /// template tokens such as {Model #}. They name sample label text in the reference symbols
        /// that gets swapped for real values.
        /// </summary>
        private string To31other = "To 31 other";
        private string GRAFIKEyeQS = "GRAFIK Eye QS";
        private string OnPage1234 = "on page 1,2,3,4";
        private string FromTelneriaELIArea = "From Telneria ELI, First Floor";
        private string EmergencyLightInterface001 = "Emergency Light Interface 001";
        private string OnPage1 = "on Page 1";
        private readonly string GRAFIKEyeQSDescription = VisualIdManager.GetManager().GetString((I18NStringKey)GrafikEye, ReportUtilities.ReportCultureInfo);
        private readonly string ESNDescription = VisualIdManager.GetManager().GetString((I18NStringKey)ESN, ReportUtilities.ReportCultureInfo);
        private readonly string ProcessorDescription = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)Processor);        
        /// <summary>
        /// Offsets used on non-D pages for items other than interface devices: X shift 1.15, plus
        /// 0.025 more for LelInterfaceReference; Y shift 0.128 for the interface and its power
        /// supply, 0.25 for everything else.
        /// </summary>
        private double InsertionPointXFactor = 1.15;
        private double FromReferenceInsertionPointXFactor = 0.025;
        private double TelneriaEliInsertionPoint = 0.128;
        private double TelneriaEliInsertionPointYFactor = 0.25;

        #endregion



        #region Constructor

        /// <summary>
	    /// Initializes a new instance of the <see cref="EmergencyLightingInterfaceDecorator" /> class.
	    /// </summary>
	    /// <param name="objToDecorate">The object to decorate.</param>
	    /// <param name="pageSizeType">Type of the page size.</param>
	    public EmergencyLightingInterfaceDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {            
            // Only the EmergencyLightingInterface item type gets non-zero offsets; every other
            // type this decorator handles reports 0 for both.
            if (objToDecorate.OneLineItemType == OneLineItemType.EmergencyLightingInterface)
            {
                // A concrete OneLineEmergencyLightingInterface gets vertical 0.128 and horizontal
                // 0.020. Any other object of this item type keeps vertical 0 and gets horizontal
                // -0.480.
                if (this.ObjToDecorate is OneLineEmergencyLightingInterface)
                {
                    this.verticalOffsetFromInsertionPoint = 0.128;
                    this.horizontalOffsetFromInsertionPoint = 0.020;
                }
                else
                {
                    this.horizontalOffsetFromInsertionPoint = -0.480;
                }
            }            
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the vertical offset from insertion point.
        /// </summary>
        /// <value>
        /// The vertical offset from insertion point.
        /// </value>
        public override double VerticalOffsetFromInsertionPoint
        {
            get { return this.verticalOffsetFromInsertionPoint; }
        }

        /// <summary>
        /// Gets the horizontal offset from insertion point.
        /// </summary>
        /// <value>
        /// The horizontal offset from insertion point.
        /// </value>
        public override double HorizontalOffsetFromInsertionPoint
        {
            get { return this.horizontalOffsetFromInsertionPoint; }
        }
        #endregion

        #region Overridden methods

        /// <summary>
        /// Fills the Text Replacement Context Dictionary with the replacement string to be placed.
        /// </summary>
        public override void FillTextReplacementContext()
        {
            // The list stays empty for item types not listed below, or when neither an interface
            // nor a device is found, so {Text} is then generated from an empty list.
            List<OneLineItemDescriptionParameter> descriptionParameters = new List<OneLineItemDescriptionParameter>();
            this.GetPrimaryAndAlternateVoltageString();
            switch (this.ObjToDecorate.OneLineItemType)
            {
                case OneLineItemType.EmergencyLightingInterface:
                    // The interface itself is tried first. Only when the decorated item is not one
                    // does the code fall back to an interface device, which uses DisplayName
                    // instead of Name in the area line.
                    var lightingInterface = ((PhysicalPositionAwareDecorator)this).GetObjectOfType<IOneLineEmergencyLightingInterface>();
                    if (lightingInterface != null)
                    {
                        // Three description lines: model number, "Area - Name" (area First Floor
                        // and name ELI 1 give "First Floor - ELI 1"), then the description.
                        descriptionParameters = new List<OneLineItemDescriptionParameter>()
                                                {
                                                    new OneLineItemDescriptionParameter(lightingInterface.ModelNumber),
                                                    new OneLineItemDescriptionParameter(string.Format("{0} - {1}", lightingInterface.AreaName, lightingInterface.Name)),
                                                    new OneLineItemDescriptionParameter(lightingInterface.Description)
                                                };
                    }
                    else
                    {
                        var lelid = ((PhysicalPositionAwareDecorator)this).GetObjectOfType<IOneLineEmergencyLightingInterfaceDevice>();
                        if (lelid != null)
                        {
                            descriptionParameters = new List<OneLineItemDescriptionParameter>()
                                                    {
                                                        new OneLineItemDescriptionParameter(lelid.ModelNumber),
                                                        new OneLineItemDescriptionParameter(string.Format("{0} - {1}", lelid.AreaName, lelid.DisplayName)),
                                                        new OneLineItemDescriptionParameter(lelid.Description)
                                                    };
                        }
                    }
                    break;
                case OneLineItemType.LightingInterfacePowerSupply:
                    // Precondition: GetObjectOfType must find a power supply here, because its
                    // members are read directly.
                    var lightingInterfacePowerSupply = ((PhysicalPositionAwareDecorator)this).GetObjectOfType<IOneLineLightingInterfacePowerSupply>();
                    this.AddTextReplacement("{Model #}", lightingInterfacePowerSupply.ModelNumber, true);
                    this.AddTextReplacement("Description", lightingInterfacePowerSupply.Description, true);
                    string normalEmergencyOnPanel = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)NormalEmergencyInputPower, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
                    // The on-symbol label always uses the NormalEmergencyInputPower text, while
                    // the description line below chooses between two keys.
                    this.AddTextReplacement("120V AC Normal/Emergency", normalEmergencyOnPanel, true);
                    // The third description line uses the EmergencyPanelInputPower key when
                    // IsPoweringTelneriaELIConnectedToEmergencyPanel is true, otherwise
                    // NormalEmergencyInputPower. The key is passed unformatted, with no arguments.
                    descriptionParameters = new List<OneLineItemDescriptionParameter>()
                                                {
                                                    new OneLineItemDescriptionParameter(lightingInterfacePowerSupply.ModelNumber),
                                                    new OneLineItemDescriptionParameter(lightingInterfacePowerSupply.Description),
                                                    new OneLineItemDescriptionParameter((I18NStringKey)(lightingInterfacePowerSupply.IsPoweringTelneriaELIConnectedToEmergencyPanel ? EmergencyPanelInputPower : NormalEmergencyInputPower), new object[] { })
                                                };
                    break;
                case OneLineItemType.ThreePhaseInputPower:
                    {
                        // The three-phase key is formatted with the parent item's Voltage, both
                        // for this label and for the second description line.
                        this.AddTextReplacement("120 V AC Three Phase", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)ACThreePhase120V, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, this.ObjToDecorate.Parent.Voltage), true);
                        List<OneLineItemDescriptionParameter> inputPowerDescriptionParameter = new List<OneLineItemDescriptionParameter>();
                        // Description order: sense-voltage input, then the three-phase line with
                        // the same voltage argument, then the normal distribution panel.
                        inputPowerDescriptionParameter.Add(new OneLineItemDescriptionParameter((I18NStringKey)SenseVoltageInput, new object[] { }));                        
                        inputPowerDescriptionParameter.Add(new OneLineItemDescriptionParameter((I18NStringKey)ACThreePhase120V, new object[] { this.ObjToDecorate.Parent.Voltage }));
                        inputPowerDescriptionParameter.Add(new OneLineItemDescriptionParameter((I18NStringKey)NormalDistributionPanel, new object[] { }));
                        descriptionParameters = inputPowerDescriptionParameter;                        
                        break;
                    }
                case OneLineItemType.FireAlarm:                    
                    descriptionParameters = new List<OneLineItemDescriptionParameter>();
                    // True when the parent interface or interface device has IsFireAlarmSelected
                    // false. A parent of any other type gives false.
                    bool isLEliFireAlarmWanted = (this.Parent is IOneLineEmergencyLightingInterface && !((IOneLineEmergencyLightingInterface)this.Parent).IsFireAlarmSelected) ||
                                                 (this.Parent is IOneLineEmergencyLightingInterfaceDevice && !((IOneLineEmergencyLightingInterfaceDevice)this.Parent).IsFireAlarmSelected);
                    if (isLEliFireAlarmWanted)
                    {
                        // An unselected fire alarm therefore yields Optional, FireAlarmPanel, CCI;
                        // a selected one yields only FireAlarmPanel, CCI.
                        descriptionParameters.Add(new OneLineItemDescriptionParameter((I18NStringKey)Optional, new object[] { }));
                    }                    
                    descriptionParameters.Add(new OneLineItemDescriptionParameter((I18NStringKey)FireAlarmPanel, new object[] { }));                    
                    descriptionParameters.Add(new OneLineItemDescriptionParameter((I18NStringKey)CCI, new object[] { }));                    
                    break;
            }
            // Every path reaches this line, so {Text} is always registered whatever the item type.
            this.AddTextReplacement("{Text}", this.GenerateOneLineDescription(descriptionParameters));            
        }

        /// <summary>
        /// Generates the primary and alternate voltage text, separated by "/".
        /// </summary>
        /// <returns></returns>
        private string GetPrimaryAndAlternateVoltageString()
        {
            // Both candidate strings are resolved up front and passed down, so the two helpers
            // only choose between them.
            var Voltage120String = VisualIdManager.GetManager().GetString((I18NStringKey)Voltage120, ReportUtilities.ReportCultureInfo);
            var Voltage277String = VisualIdManager.GetManager().GetString((I18NStringKey)Voltage277, ReportUtilities.ReportCultureInfo);            
            var project = Project.Fetch();
            var primaryAndAlternateVoltage = this.GetPrimaryVoltageString(project, Voltage120String, Voltage277String);
            // Example: a 120-family most common voltage with alternate V277minus346 gives "<120
            // text>/<277 text>". If only one side maps, that text alone is returned; if neither
            // maps, the result is empty.
            primaryAndAlternateVoltage = this.GetAlternateVoltageString(project, Voltage120String, Voltage277String,primaryAndAlternateVoltage);

            return primaryAndAlternateVoltage;
        }

        private string GetAlternateVoltageString(Project project, string voltageString120V, string voltageString277V, string primaryAndAlternateVoltage)
        {
            VoltageTypes alternateVoltage = project.AlternateVoltage;
            string result = string.Empty;
            string alternateVoltageString = string.Empty;
            // The four V120minus types map to the 120 string and V277minus346 maps to the 277
            // string. Any other alternate voltage leaves result empty.
            switch (alternateVoltage)
            {
                case VoltageTypes.V120minus150:
                case VoltageTypes.V120minus208:
                case VoltageTypes.V120minus240:
                case VoltageTypes.V120minus415:
                    result = voltageString120V;
                    break;
            }

            if (alternateVoltage == VoltageTypes.V277minus346)
            {
                result = voltageString277V;
            }
            // The slash is added only when both primary and alternate text are non-empty;
            // otherwise whichever part exists is returned unchanged.
            if (!primaryAndAlternateVoltage.Equals(string.Empty))
            {
                alternateVoltageString = primaryAndAlternateVoltage;
                if (!result.Equals(string.Empty))
                {
                    alternateVoltageString += "/" + result;
                }
            }
            else{
                alternateVoltageString = result;
            }
            return alternateVoltageString;
        }

        private string GetPrimaryVoltageString(Project project, string voltageString120V, string voltageString277V)
        {
            var result = string.Empty;
            VoltageTypes mostCommonVoltage = project.MostCommonVoltage;
            // Same mapping as the alternate helper, applied to MostCommonVoltage; an unmatched
            // type returns an empty string.
            switch (mostCommonVoltage)
            {
                case VoltageTypes.V120minus150:
                case VoltageTypes.V120minus208:
                case VoltageTypes.V120minus240:
                case VoltageTypes.V120minus415:
                    result = voltageString120V;
                    break;
            }

            if (mostCommonVoltage == VoltageTypes.V277minus346)
            {
                result = voltageString277V;
            }

            return result;
        }


        /// <summary>
        /// Fills the insertion point of one line item.
        /// </summary>
        /// <param name="bottmLeftCornerOfCell">The bottm left corner of cell.</param>
        /// <param name="pageNumber">The pagenumber.</param>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // Works on a copy of the cell corner, so the argument itself is never modified.
            var newInsertionPoint = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);
            // A non-null interface device selects the device offsets on either page size; every
            // other item uses load-style offsets.
            var lelid = ((PhysicalPositionAwareDecorator)this).GetObjectOfType<IOneLineEmergencyLightingInterfaceDevice>();
            // On D pages Y moves down (subtracted), while on other page sizes it moves up (added).
            if (this.PageSizeType == PageSizeType.D)
            {
                if (lelid != null)
                {
                    newInsertionPoint.X = newInsertionPoint.X + OneLineDrawingConstants.DeviceInsertionPoint.X;
                    newInsertionPoint.Y = newInsertionPoint.Y - OneLineDrawingConstants.DeviceInsertionPoint.Y;
                }
                else
                {
                    if (this.ObjToDecorate.OneLineItemType == OneLineItemType.LightingInterfacePowerSupply)
                    {
                        // The power supply adds its own X factor on top of the load X, the
                        // interface sits 0.028 left of the load X, and other items use the plain
                        // load X.
                        newInsertionPoint.X += OneLineDrawingConstants.LoadInsertionPointX + OneLineDrawingConstants.EmergencyLightingInterfacePowerSupplyFactorX;
                    }
                    else if (this.ObjToDecorate.OneLineItemType == OneLineItemType.EmergencyLightingInterface)
                    {
                        newInsertionPoint.X += OneLineDrawingConstants.LoadInsertionPointX - 0.028;
                    }
                    else
                    {
                        newInsertionPoint.X += OneLineDrawingConstants.LoadInsertionPointX;
                    }
                    newInsertionPoint.Y -= OneLineDrawingConstants.LoadInsertionPointY;
                }
            }
            else
            {
                if (lelid != null)
                {
                    newInsertionPoint.X += OneLineDrawingConstants.TelneriaEliDeviceInsertionPointX;
                    newInsertionPoint.Y = newInsertionPoint.Y + OneLineDrawingConstants.DeviceInsertionPoint.Y;
                }
                else
                {
                    // Example on a non-D page from corner (2, 3): LelInterfaceReference ends at
                    // (3.175, 3.25), the interface or power supply at (3.15, 3.128), and other
                    // items at (3.15, 3.25).
                    newInsertionPoint.X += InsertionPointXFactor;
                    if (this.ObjToDecorate.OneLineItemType == OneLineItemType.LelInterfaceReference)
                    {
                        newInsertionPoint.X += FromReferenceInsertionPointXFactor;
                    }
                    if (this.ObjToDecorate.OneLineItemType == OneLineItemType.EmergencyLightingInterface || this.ObjToDecorate.OneLineItemType == OneLineItemType.LightingInterfacePowerSupply)
                    {
                        newInsertionPoint.Y += TelneriaEliInsertionPoint;
                    }
                    else
                    {
                        newInsertionPoint.Y += TelneriaEliInsertionPointYFactor;
                    }
                }
            }                        
            // Position and page are stored together, and PageNumber records which page the
            // position belongs to.
            this.InsertionPoint = newInsertionPoint;
            this.PageNumber = pageNumber;
        }

        /// <summary>
        /// Adds the all device page references.
        /// </summary>
        /// <param name="pageCollection">The page collection.</param>
        /// <param name="pageSizeType">Type of the page size.</param>
        public override void AddAllDevicePageReferences(IList<IPage> pageCollection, PageSizeType pageSizeType)
        {
            // Precondition: the decorated item's parent must be an emergency lighting interface,
            // because its members are read below without a null check.
            var lei = this.ObjToDecorate.Parent as IOneLineEmergencyLightingInterface;
            // The first associated concrete OneLineEmergencyLightingInterfaceDevice, or null when
            // there is none. It decides which ID the "from" reference searches for and which
            // device the "to" reference skips.
            var lelid = lei.AllDeviceAssociations.OfType<OneLineEmergencyLightingInterfaceDevice>().FirstOrDefault();

            if (this.ObjToDecorate.OneLineItemType == OneLineItemType.LelInterfaceReference)
            {
                // Builds the LEIwithLEID text, a space, the area name and a trailing comma, for
                // example "<text> First Floor,".
                string FromTelneriaELIAreaStr = string.Format("{0} {1}{2}", VisualIdManager.GetManager().GetString((I18NStringKey)LEIwithLEID, ReportUtilities.ReportCultureInfo), lei.AreaName, ",");
                this.AddTextReplacement(FromTelneriaELIArea, FromTelneriaELIAreaStr);
                this.AddTextReplacement(EmergencyLightInterface001, lei.Name);
                // The search uses the device's ID when a device exists, otherwise the interface's
                // own ID.
                UInt32 deviceIdToBeChecked = lei.ID;
                if (lelid != null)
                {
                    deviceIdToBeChecked = lelid.ID;
                }

                // A-size pages keep items in AllGridContents, while other sizes keep them in
                // section columns read row by row, which is why there are two searches.
                if (pageSizeType == PageSizeType.A)
                {                    
                    // First throws InvalidOperationException if no page holds the ID; null grid
                    // contents are skipped.
                    IPage leipage = pageCollection.First(page => page.AllGridContents.Any(gridContent => gridContent != null && gridContent.Items.Any(gridItem => gridItem.ID == deviceIdToBeChecked)));                    
                    this.AddTextReplacement(OnPage1, VisualIdManager.GetManager().GetString((I18NStringKey)PageWithNum, ReportUtilities.ReportCultureInfo, new object[] { leipage.PageNumber }));                    
                }
                else
                {
                    // Every page is scanned with no early exit, so each matching cell registers
                    // the page replacement again, in page order.
                    foreach (IPage page in pageCollection)
                    {
                        foreach (KeyValuePair<int, PageSection> topBottompageSection in page.Sections)
                        {
                            foreach (var column in topBottompageSection.Value.Columns)
                            {
                                for (int rowCount = 0; rowCount < column.RowCount; rowCount++)
                                {
                                    var cellContents = column.GetColumnContent(rowCount);
                                    if (cellContents != null)
                                    {
                                        foreach (OneLineItemDecorator cellContent in cellContents)
                                        {
                                            if (deviceIdToBeChecked == cellContent.ID)
                                            {
                                                IPage tempPage = page;
                                                this.AddTextReplacement(OnPage1, VisualIdManager.GetManager().GetString((I18NStringKey)PageWithNum, ReportUtilities.ReportCultureInfo, new object[] { tempPage.PageNumber }));
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                   
                }
                // {P} receives the interface's ReferenceNumber in both reference kinds.
                AddTextReplacement("{P}", lei.ReferenceNumber.ToString());
            }
            else if (this.ObjToDecorate.OneLineItemType == OneLineItemType.LightsInterfaceDeviceReference)
            {
                var interfaceDevicePageNumbers = new List<IPage>();
                // This is the device left out of the page list: the first concrete device, or else
                // the first association of any kind, which throws if there are none.
                IOneLineItem firstDevice = lelid ?? lei.AllDeviceAssociations.First();

                // collect the pages of every device except the first one
                foreach (var device in lei.AllDeviceAssociations)
                {
                    // The comparison is by reference, so only that exact object is skipped; every
                    // other device's pages are gathered.
                    if (device != firstDevice)
                    {
                        foreach (IPage page in pageCollection)
                        {
                            if (pageSizeType == PageSizeType.A)
                            {
                                foreach (var spot in page.AllGridContents)
                                {
                                    if (spot != null)
                                    {
                                        foreach (var cont in spot.Items)
                                        {
                                            // The Contains check keeps each page only once even
                                            // when several devices or cells share it, and pages
                                            // stay in collection order.
                                            if (device.ID == cont.ID && !interfaceDevicePageNumbers.Contains(page))
                                            {
                                                interfaceDevicePageNumbers.Add(page);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                foreach (var topBottompageSection in page.Sections)
                                {
                                    foreach (var column in topBottompageSection.Value.Columns)
                                    {
                                        for (int rowCount = 0; rowCount < column.RowCount; rowCount++)
                                        {
                                            var cellContents = column.GetColumnContent(rowCount);
                                            if (cellContents != null)
                                            {
                                                foreach (var cellContent in cellContents)
                                                {
                                                    if (device.ID == cellContent.ID && !interfaceDevicePageNumbers.Contains(page))
                                                    {
                                                        interfaceDevicePageNumbers.Add(page);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                StringBuilder pageNumbers = new StringBuilder(string.Empty);
                // Blanks the {#} token in the "to" symbol.
                this.AddTextReplacement("{#}", string.Empty);

                // Joins page numbers with commas and no spaces, so pages 2, 5 and 7 give "2,5,7".
                // The list has no duplicates, so only the last page gets no comma. An empty list
                // gives an empty string.
                interfaceDevicePageNumbers.ForEach(page =>
                {               
                    pageNumbers.Append(page.PageNumber);
                    if (interfaceDevicePageNumbers.Last() != page)
                    {
                        pageNumbers.Append(",");
                    }
                });

                
                string pageNumberString = VisualIdManager.GetManager().GetString((I18NStringKey)PageWithNum, ReportUtilities.ReportCultureInfo, new object[] { pageNumbers.ToString() });

                // Replacement happens in two stages: the template's sample text is first mapped to
                // {X}, {Y} and {Z}, and those tokens then get real values below.
                this.AddTextReplacement(To31other, "{X}");
                this.AddTextReplacement(GRAFIKEyeQS, "{Y}");
                this.AddTextReplacement(OnPage1234, "{Z}");
                AddTextReplacement("{P}", lei.ReferenceNumber.ToString());


                // Count minus one leaves out the skipped device. For example, 32 associations give
                // the To text, 31, then the Others text, separated by spaces.
                var to31Others = String.Format("{0} {1} {2}", VisualIdManager.GetManager().GetString((I18NStringKey)To, ReportUtilities.ReportCultureInfo), lei.AllDeviceAssociations.Count - 1, VisualIdManager.GetManager().GetString((I18NStringKey)Others, ReportUtilities.ReportCultureInfo));
                this.AddTextReplacement("{X}", to31Others);

                string deviceName = string.Empty;
                // Exactly one other device picks the Equipment string; any other count, including
                // zero, picks Shade.
                if ((lei.AllDeviceAssociations.Count - 1) == 1)
                {
                    deviceName = VisualIdManager.GetManager().GetString((I18NStringKey)Equipment, ReportUtilities.ReportCultureInfo);
                }
                else
                {
                    deviceName = VisualIdManager.GetManager().GetString((I18NStringKey)Shade, ReportUtilities.ReportCultureInfo);
                }
                AddTextReplacement("{Y}", deviceName);                
                AddTextReplacement("{Z}", pageNumberString);
                //To 31 other GRAFIK Eye QS on page 1,2,3,4
            }
        }
        #endregion
    }
}
