/*
 * Builds the drawing blocks of the power-over-ethernet connection report from the block catalog
 * named by PoECatelogName, then either turns them into WPF canvases or inserts them into an
 * existing page. Each block is looked up by name, and its placeholder text is swapped for device
 * names, parent paths and reserved-port captions. CreatePageComponent then rebuilds the block in a
 * fresh page model, shifted so its contents start at the origin. The canvas methods render that
 * model using bounds from GetPageModelBounds. GetRelativePoint and GetRelativePoints map
 * block-space connection points by the same 96 factor that the canvases are rendered with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;

using Infrastructure=Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    /// <summary>
    /// Used as one shared instance through the Singleton base, and keeps no per-call state, so
    /// every method depends only on its arguments, project settings and the DxfDrawFactory
    /// instance.
    /// </summary>
    public class PoEDXFHelper : Singleton<PoEDXFHelper>
    {
        /// <summary>
        /// Block names looked up in the PoECatelogName catalog; GetBlockName and GetPanelPageModel
        /// choose among them, and the keypad methods use a model number as a block name in the same
        /// way.
        /// </summary>
        private const string Panel_Block_Name = "Panel";
        private const string Emergency_Panel_Block_Name = "panel_emport";
        private const string POE_Emergency_Panel_Block_Name = "poe_em_panel";
        private const string CCXProc_Block_Name = "Proc";
        private const string JanusProcessorWithPowerOverEthernet = "ARF2_POEI";
        private const string QP6_Block_Name = "QP-6";
        private const string QP1L_Block_Name = "QP-1L";
        private const string QP2L_Block_Name = "QP-2L";
        private const string Default_ScarletMacawKeypad_Block_Name = "Q-TOUCH5-WH";
        private const string LTE_Modem_Block_Name = "TELNERIA-LTE-1";
        private const string Reference_Block_Name = "ref_text";

        /// <summary>
        /// Texts searched for inside the ref_text block; LoadReferencePageModel gives the number
        /// replacement index 0 and the caption index 1.
        /// </summary>
        private const string ReferenceNumber_PlaceHolder = "{R}";
        private const string ReferenceText_PlaceHolder = "name";

        /// <summary>
        /// Joined with a port number, so port 4 becomes the placeholder reserve4, which the block
        /// replaces with the Reserve caption.
        /// </summary>
        private const string PortReserve_Text_PlaceHolder_Prefix = "reserve";

        /// <summary>
        /// Read once when the type is first used, so a language change after that does not reach
        /// reserve labels built later.
        /// </summary>
        private static string Reserve = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.uiNetworkPower_ReservText_I18NTextBlock);

        /// <summary>
        /// Every device block carries its name and parent path under this one key, as two lines of
        /// text.
        /// </summary>
        private const string PoEPanel_Name_PlaceHolder = "name";
        private const string PowerDrawingProc_Name_PlaceHolder = "name";
        
        /// <summary>
        /// Passed with every block name to ReportBlockInfo, so all blocks here come from the same
        /// catalog.
        /// </summary>
        private const string PoECatelogName = "PoEReport";

        /// <summary>
        /// Cloud blocks chosen in LoadCloudDxf when the dashboard service is selected; the
        /// server-mode one is used when the dealer team deployment preference is Server.
        /// </summary>
        private const string PoEBuildingNetworkWithAthenaDashboard = "Designer_Building_Network";
        private const string PoEBuildingNetworkWithServer = "Designer_Building_Network_ServerMode";

        private const string EmergencyPorts_PlaceHolder = "eport";

        /// <summary>
        /// Drawn when no dashboard service is selected; it gets no text replacements.
        /// </summary>
        private const string PoECloudName_WithOutAthenaDashboard = "Design_Building_Network_Without_Dashboard";

        /// <summary>
        /// Replaced in the cloud block by the dashboard model number and the deployment help text,
        /// at indexes 0 and 1.
        /// </summary>
        private const string AthenaDashboard_Placeholder = "{DASHBOARD}";
        private const string AthenaDashboard_HelpText_Placeholder = "{CLIENT_TEXT}";
        /// <summary>
        /// Private, so the class cannot be created elsewhere with new; GetRelativePoints reaches it
        /// through Singleton&lt;PoEDXFHelper&gt;.Instance.
        /// </summary>
        private PoEDXFHelper()
        {
        }

        /// <summary>
        /// Measures what the page model holds; each canvas method passes these bounds with the
        /// model to GetCanvasFromDxfModel, so the canvas is sized to the drawn block.
        /// </summary>
        public Bounds GetPageModelBounds(IDxfPageModel pageModel)
        {
            return DxfDrawFactory.GetInstance().GetBoundsOfContentsOfPage(pageModel);
        }
        /// <summary>
        /// The block is picked from the device type and ports in GetPanelPageModel; the model
        /// returned there is already shifted to the origin.
        /// </summary>
        public Canvas GetPanelModelCanvas(IPoEDeviceData deviceData)
        {
            IDxfPageModel pageModel = GetPanelPageModel(deviceData);
            Canvas canvas = DxfDrawFactory.GetInstance().GetCanvasFromDxfModel(pageModel, 96,GetPageModelBounds(pageModel));
            return canvas;
        }

        /// <summary>
        /// Plain panel block with no text replacements and the default block configuration; the
        /// caller's page model variable is replaced by the new shifted model.
        /// </summary>
        public IDxfPageComponent LoadPanelPageModel(ref IDxfPageModel emptyDxfPageModel)
        {
            return LoadEnclosureModel(Panel_Block_Name, ref emptyDxfPageModel);
        }

        /// <summary>
        /// Shared by the panel and emergency panel loaders; the empty list means the block keeps
        /// its catalog text.
        /// </summary>
        private IDxfPageComponent LoadEnclosureModel(string blockName, ref IDxfPageModel emptyDxfPageModel)
        {
            List<OneLineTextReplacementPlaceHolder> placeHolders = new List<OneLineTextReplacementPlaceHolder>();

            return CreatePageComponent(blockName, ref emptyDxfPageModel, new PoEReportDxfBlockConfiguration(), placeHolders);
        }

        /// <summary>
        /// Same as LoadPanelPageModel but with the panel_emport block, and without the eport
        /// caption that GetPanelPageModel adds.
        /// </summary>
        public IDxfPageComponent LoadEmergencyPanelPageModel(ref IDxfPageModel emptyDxfPageModel)
        {
            return LoadEnclosureModel(Emergency_Panel_Block_Name, ref emptyDxfPageModel);
        }        

        /// <summary>
        /// A throwaway page model is created only so LoadCloudDxf can replace it through ref with
        /// the shifted one that is rendered.
        /// </summary>
        public Canvas GetCloudDxf()
        {
            var dxfPageModel = DxfDrawFactory.GetInstance().CreatePageModel();   
            LoadCloudDxf(ref dxfPageModel);
            
            Canvas canvas = DxfDrawFactory.GetInstance().GetCanvasFromDxfModel(dxfPageModel, 96, GetPageModelBounds(dxfPageModel));
            return canvas;
        }

        /// <summary>
        /// Chooses one of three cloud blocks from the license and deployment preference, then
        /// builds it with CreatePageComponent, which writes the new model back to the caller.
        /// </summary>
        public IDxfPageComponent LoadCloudDxf(ref IDxfPageModel dxfPageModel)
        {
            List<OneLineTextReplacementPlaceHolder> placeHolders = new List<OneLineTextReplacementPlaceHolder>();
            
            string panelBlockName = PoECloudName_WithOutAthenaDashboard;
            // Without the dashboard service the list stays empty and the block without a dashboard
            // is drawn.
            if (QuantumLicenseManager.Instance.IsAthenaDashboardServiceSelected)
            {
                var subscriptionPeriod = QuantumLicenseManager.Instance.SelectedAthenaDashBoardServicePeriod;
                var athenaDashboardModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoController.GetController().
                                    GetModelInfo(5204u);
                // Each $ in the model number base is replaced by the subscription period, so a
                // base of ABC-$ with a period of 12 gives ABC-12.
                placeHolders.Add(new OneLineTextReplacementPlaceHolder(0, AthenaDashboard_Placeholder, athenaDashboardModelInfo.BelridorModelNumberBase.Replace("$", subscriptionPeriod.ToString())));
                string helpText = string.Empty;
                // The stored preference value is cast to NetworkDeploymentType; every value other
                // than Server selects the dashboard block and its help text.
                if((NetworkDeploymentType)(Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.dealer_team_deployment, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.DomainPreferences)) 
                    == NetworkDeploymentType.Server)
                {
                    helpText = Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Infrastructure.I18N.I18NStringKey.uiNetworkPower_ServerMode_Text_ClientText);
                    panelBlockName = PoEBuildingNetworkWithServer;
                }
                else
                {
                    helpText = Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Infrastructure.I18N.I18NStringKey.uiNetworkPower_Dashboard_Text_ClientText);
                    panelBlockName = PoEBuildingNetworkWithAthenaDashboard;
                }
                
                placeHolders.Add(new OneLineTextReplacementPlaceHolder(1, AthenaDashboard_HelpText_Placeholder, helpText));

            }           
            
            // Cloud blocks get a null configuration, while panel blocks pass a
            // PoEReportDxfBlockConfiguration.
            return CreatePageComponent(panelBlockName,ref dxfPageModel, null, placeHolders);
        }

        /// <summary>
        /// Moves a block-space point so the bounds' lower-left corner becomes the origin, adding
        /// Height to Y, then scales both axes by 96. For a point (2,1) with MinX 1, MinY 0 and
        /// Height 3, x is 1 and y is 4, giving (96,384).
        /// </summary>
        public Point GetRelativePoint(Point connectionPoint, Bounds bounds)
        {
            double x = connectionPoint.X - bounds.MinX;
            double y = connectionPoint.Y - bounds.MinY + bounds.Height;

            return new Point(x * 96, y * 96);
        }

        /// <summary>
        /// Convenience overload that leaves the name and parent path empty.
        /// </summary>
        public IDxfPageComponent LoadPageModel(PoEDeviceType device, ref IDxfPageModel emptyDxfPageModel)
        {
            return LoadPageModel(device, ref emptyDxfPageModel, string.Empty, string.Empty);
        }

        /// <summary>
        /// The block name comes from GetBlockName, so only CCX, InputPOESwitch and the three QP
        /// types map to a named block.
        /// </summary>
        public IDxfPageComponent LoadPageModel(PoEDeviceType device, ref IDxfPageModel emptyDxfPageModel,string name, string parentFullPath)
        {
            return CreatePageComponent(device, ref emptyDxfPageModel, new PoEReportDxfBlockConfiguration(), GetTextReplacementPlaceHolder(name, parentFullPath));
        }

        /// <summary>
        /// Uses the default keypad block with an empty name and path.
        /// </summary>
        public IDxfPageComponent LoadScarletMacawKeypadPageModel(ref IDxfPageModel emptyDxfPageModel)
        {
            return LoadScarletMacawKeypadPageModel(ref emptyDxfPageModel, Default_ScarletMacawKeypad_Block_Name, string.Empty, string.Empty);
        }

        /// <summary>
        /// The model number is used directly as the catalog block name, so each keypad model needs
        /// a block of that name.
        /// </summary>
        private IDxfPageComponent LoadScarletMacawKeypadPageModel(ref IDxfPageModel emptyDxfPageModel, string modelNumber, string name, string parentFullPath)
        {
            return CreatePageComponent(modelNumber, ref emptyDxfPageModel, null, GetTextReplacementPlaceHolder(name, parentFullPath));
        }

        public IDxfPageComponent LoadLTEModemPageModel(ref IDxfPageModel emptyDxfPageModel)
        {
            return LoadLTEModemPageModel(ref emptyDxfPageModel, string.Empty, string.Empty);
        }

        /// <summary>
        /// Unlike GetPanelPageModel, this path adds no reserve labels or warning line, only the
        /// name and parent path.
        /// </summary>
        public IDxfPageComponent LoadLTEModemPageModel(ref IDxfPageModel emptyDxfPageModel, string name, string parentFullPath)
        {
            return CreatePageComponent(LTE_Modem_Block_Name, ref emptyDxfPageModel, null, GetTextReplacementPlaceHolder(name, parentFullPath));
        }

        /// <summary>
        /// Unlike the device blocks, the reference block is filled with a number and a caption
        /// rather than a name and path.
        /// </summary>
        public IDxfPageComponent LoadReferencePageModel(ref IDxfPageModel emptyDxfPageModel, string referenceNumber, string referenceText)
        {
            List<OneLineTextReplacementPlaceHolder> placeHolders = new List<OneLineTextReplacementPlaceHolder>();
            placeHolders.Add(new OneLineTextReplacementPlaceHolder(0, ReferenceNumber_PlaceHolder, referenceNumber));
            placeHolders.Add(new OneLineTextReplacementPlaceHolder(1, ReferenceText_PlaceHolder, referenceText));

            return CreatePageComponent(Reference_Block_Name, ref emptyDxfPageModel, null, placeHolders);
        }

        /// <summary>
        /// Builds the device block in a fresh page model through LoadPageModel, then renders it at
        /// 96 with its own bounds.
        /// </summary>
        public Canvas GetCanvas(PoEDeviceType device, string name, string parentFullPath)
        {
            IDxfPageModel pageModel = GetPageModel(device, name, parentFullPath); 
            Canvas canvas = DxfDrawFactory.GetInstance().GetCanvasFromDxfModel(pageModel, 96, GetPageModelBounds(pageModel));
            return canvas;
        }

        /// <summary>
        /// returns the Scarelet Macaw Keypad DXF in Canvas
        /// </summary>
        /// <param name="modelNumber"></param>
        /// <param name="name"></param>
        /// <param name="parentFullPath"></param>
        /// <returns></returns>
        public Canvas GetScarletMacawKeypadCanvas(string modelNumber, string name, string parentFullPath)
        {
            IDxfPageModel pageModel = GetScarletMacawKeypadPageModel(modelNumber, name, parentFullPath);
            Canvas canvas = DxfDrawFactory.GetInstance().GetCanvasFromDxfModel(pageModel, 96, GetPageModelBounds(pageModel));
            return canvas;
        }

        /// <summary>
        /// returns the reference DXF in Canvas
        /// </summary>
        /// <param name="referenceNumber"></param>
        /// <param name="referenceText"></param>
        /// <returns></returns>
        public Canvas GetReferenceCanvas(string referenceNumber, string referenceText)
        {
            IDxfPageModel pageModel = GetReferencePageModel(referenceNumber, referenceText);
            Canvas canvas = DxfDrawFactory.GetInstance().GetCanvasFromDxfModel(pageModel, 96, GetPageModelBounds(pageModel));
            return canvas;
        }

        /// <summary>
        /// Unlike the Load methods, this inserts into an existing page at insertionPoint, scaled by
        /// the renderer's page-content scale factor, with no origin shift and no block
        /// configuration.
        /// </summary>
        public void AddToDxF(PoEDeviceType device, IDxfPageModel dxfPageModel, Point insertionPoint, string name, string parentFullPath)
        {
            IDxfDraw draw = DxfDrawFactory.GetInstance();
            ReportBlockInfo reportBlockInfo = new ReportBlockInfo(GetBlockName(device), PoECatelogName);
            IDxfPageComponent dxfBlock = draw.GetDxfBlock(reportBlockInfo, dxfPageModel, GetTextReplacementPlaceHolder(name, parentFullPath));
            draw.InsertComponentInPageModel(dxfBlock, dxfPageModel, insertionPoint,null, null, PoEReportRenderer.Instance.PoEPageContentScaleFactor);
        }

        /// <summary>
        /// Same as AddToDxF except that the model number is used as the block name.
        /// </summary>
        public void AddScarletMacawTouchScreenKeypadToDxf(IDxfPageModel dxfPageModel, Point insertionPoint, string modelNumber, string name, string parentFullPath)
        {
            IDxfDraw draw = DxfDrawFactory.GetInstance();
            ReportBlockInfo reportBlockInfo = new ReportBlockInfo(modelNumber, PoECatelogName);
            IDxfPageComponent dxfBlock = draw.GetDxfBlock(reportBlockInfo, dxfPageModel, GetTextReplacementPlaceHolder(name, parentFullPath));
            draw.InsertComponentInPageModel(dxfBlock, dxfPageModel, insertionPoint, null,null, PoEReportRenderer.Instance.PoEPageContentScaleFactor);
        }

        /// <summary>
        /// Always draws the plain panel block whatever the device type is, filled with that
        /// device's reserve labels and two-line name.
        /// </summary>
        public void AddDeviceToDxf(IDxfPageModel dxfPageModel, IPoEDeviceData deviceData, Point insertionPoint)
        {
            IDxfDraw draw = DxfDrawFactory.GetInstance();
            ReportBlockInfo reportBlockInfo = new ReportBlockInfo(Panel_Block_Name, PoECatelogName);
            IDxfPageComponent dxfBlock = draw.GetDxfBlock(reportBlockInfo, dxfPageModel, GetTextReplacementPlaceHolder(deviceData));
            draw.InsertComponentInPageModel(dxfBlock, dxfPageModel, insertionPoint, null,null, PoEReportRenderer.Instance.PoEPageContentScaleFactor);
        }

        /// <summary>
        /// Compares the outer size, margins included, of the nearest Viewbox ancestor with the
        /// element's outer size on each axis, and keeps a ratio only if the Viewbox shrinks the
        /// element.
        /// </summary>
        public static ScaleFactor GetScaleFactor(FrameworkElement element)
        {
            ScaleFactor scaleFactor = new ScaleFactor();//default
            Viewbox viewBox = UtilityFunctions.FindParent<Viewbox>(element);
            if (viewBox != null)
            {
                // Example: a Viewbox 400 wide around an element 800 wide, with no margins, gives x
                // = 0.5.
                double x = (viewBox.ActualWidth + viewBox.Margin.Left + viewBox.Margin.Right) / (element.ActualWidth + element.Margin.Left + element.Margin.Right);
                double y = (viewBox.ActualHeight + viewBox.Margin.Top + viewBox.Margin.Bottom) / (element.ActualHeight + element.Margin.Top + element.Margin.Bottom);
                // Ratios of 1 or more, a zero element size (infinity) or 0/0 (NaN) all fail this
                // test, so that axis keeps the default ScaleFactor value.
                if (x > 0 && x < 1)
                {
                    scaleFactor.X = x;
                }
                if (y > 0 && y < 1)
                {
                    scaleFactor.Y = y;
                }
            }
            return scaleFactor;
        }

        /// <summary>
        /// Maps each tagged connection point through GetRelativePoint with the same bounds; an
        /// empty input gives an empty dictionary.
        /// </summary>
        public static IDictionary<string, Point> GetRelativePoints(IDictionary<string, Point> modelPoints, Bounds bounds,double verticalOffset = 0)
        {
            Dictionary<string, Point> relativePoints = new Dictionary<string, Point>();
            foreach (string tag in modelPoints.Keys)
            {
                Point modelPoint = Singleton<PoEDXFHelper>.Instance.GetRelativePoint(modelPoints[tag], bounds);
                // The offset is added after the 96 scaling, so it is in output units, not block
                // units.
                relativePoints[tag] = new Point(modelPoint.X , modelPoint.Y + verticalOffset);
            }
            return relativePoints;
        }

        #region private methods

        /// <summary>
        /// Picks the block from the device type, with text built from the device's ports and names,
        /// and passes a configuration built from the same device data.
        /// </summary>
        private IDxfPageModel GetPanelPageModel(IPoEDeviceData viewData)
        {
            IDxfPageModel dxfPageModel = DxfDrawFactory.GetInstance().CreatePageModel();           
            if (viewData.DeviceType == PoEDeviceType.LTEModem)
            {
                CreatePageComponent(LTE_Modem_Block_Name, ref dxfPageModel, new PoEReportDxfBlockConfiguration(viewData), GetTextReplacementPlaceHolderForLTEModem(viewData));
            }
            else if (viewData.DeviceType == PoEDeviceType.InputPOESwitch)
            {
                // Only the first port decides the block for a switch; when there are no ports, or
                // the first is not a PoEPortData, the ARF2_POEI block is drawn.
                PoEPortData portData = (viewData.Ports.FirstOrDefault() as PoEPortData);
                if (portData != null)
                {                  
                    PoEPortData dotNetPortData = (PoEPortData)portData;
                    IPoEConnectedItem connectedItem = dotNetPortData.ConnectedTo;
                    // The Proc block is drawn only when the first port is connected to something
                    // that is neither a building-network connection nor an LTE modem; an
                    // unconnected port, a building-network link or a modem link leads to
                    // ARF2_POEI.
                    if (connectedItem != null && ((connectedItem.ConnectionType != PoEReportConnectionType.BuildingNetwork && connectedItem.DeviceType != PoEDeviceType.LTEModem) || dotNetPortData.ConnectedTo == null))
                    {
                        CreatePageComponent(CCXProc_Block_Name, ref dxfPageModel, new PoEReportDxfBlockConfiguration(viewData), GetTextReplacementPlaceHolder(viewData));
                    }
                    else
                    {
                        CreatePageComponent(JanusProcessorWithPowerOverEthernet, ref dxfPageModel, new PoEReportDxfBlockConfiguration(viewData), GetTextReplacementPlaceHolder(viewData));
                    }
                }
                else
                {
                    CreatePageComponent(JanusProcessorWithPowerOverEthernet, ref dxfPageModel, new PoEReportDxfBlockConfiguration(viewData), GetTextReplacementPlaceHolder(viewData));
                }
                
            }                        
            else if (viewData.DeviceType == PoEDeviceType.EmergencyPortsSwitch)
            {
                // Emergency switches add the translated eport caption on top of the usual reserve
                // labels and name.
                CreatePageComponent(Emergency_Panel_Block_Name, ref dxfPageModel, new PoEReportDxfBlockConfiguration(viewData), GetTextReplacementPlaceHolderForEmergencyPanal(viewData));
            }
            else if (viewData.DeviceType == PoEDeviceType.Q_POE_EmergencySwitch)
            {
                CreatePageComponent(POE_Emergency_Panel_Block_Name, ref dxfPageModel, new PoEReportDxfBlockConfiguration(viewData), GetTextReplacementPlaceHolderForEmergencyPanal(viewData));
            }
            else
            {
                CreatePageComponent(Panel_Block_Name, ref dxfPageModel, new PoEReportDxfBlockConfiguration(viewData), GetTextReplacementPlaceHolder(viewData));
            }
            // This is the shifted model that CreatePageComponent wrote back through ref, not the
            // one created at the start of this method.
            return dxfPageModel;
        }

        private IDxfPageModel GetPageModel(PoEDeviceType device, string name, string parentFullPath)
        {
            IDxfPageModel dxfPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
            LoadPageModel(device, ref dxfPageModel, name, parentFullPath);
            return dxfPageModel;
        }

        private IDxfPageModel GetScarletMacawKeypadPageModel(string modelNumber, string name, string parentFullPath)
        {
            IDxfPageModel dxfPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
            LoadScarletMacawKeypadPageModel(ref dxfPageModel, modelNumber, name, parentFullPath);
            return dxfPageModel;
        }

        private IDxfPageModel GetReferencePageModel(string referenceNumber, string referenceText)
        {
            IDxfPageModel dxfPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
            LoadReferencePageModel(ref dxfPageModel, referenceNumber, referenceText );
            return dxfPageModel;
        }

        /// <summary>
        /// Builds the block twice: once in the given model to measure its bounds, then again in a
        /// new model, inserted at the negated minimum corner. With MinX -2 and MinY 5 the shift is
        /// (2,-5). The new model replaces the caller's through ref, and the second block is
        /// returned.
        /// </summary>
        private IDxfPageComponent CreatePageComponent(string blockName, ref IDxfPageModel dxfPageModel, IDxfConfigurationProvider dxfConfiguration, IList<OneLineTextReplacementPlaceHolder> textReplacement)
        {
            ReportBlockInfo reportBlockInfo = new ReportBlockInfo(blockName, PoECatelogName);               

            // This first copy is used only to measure the bounds below.
            IDxfPageComponent dxfBlock = DxfDrawFactory.GetInstance().GetDxfBlock(reportBlockInfo, dxfPageModel, textReplacement,null, dxfConfiguration);

            DxfDrawFactory.GetInstance().AddPageComponentToPage(dxfPageModel, dxfBlock, null);

            //Calculate shifts for origin -- Move dxf to x >=0 and y >=0
            Bounds bounds = DxfDrawFactory.GetInstance().GetBoundsOfContentsOfPage(dxfPageModel);
            Point shifts = new Point(-bounds.MinX, -bounds.MinY);

            // A new model is started so the measuring copy is not drawn a second time.
            dxfPageModel = DxfDrawFactory.GetInstance().CreatePageModel();

            // The same placeholder list and configuration are used for both builds, so the second
            // copy gets the same text as the one that was measured.
            dxfBlock = DxfDrawFactory.GetInstance().GetDxfBlock(reportBlockInfo, dxfPageModel, textReplacement, null,dxfConfiguration);

            DxfDrawFactory.GetInstance().InsertComponentInPageModel(dxfBlock, dxfPageModel, shifts);

            return dxfBlock;
       }

        private IDxfPageComponent CreatePageComponent(PoEDeviceType device, ref IDxfPageModel dxfPageModel, IDxfConfigurationProvider dxfConfiguration,IList<OneLineTextReplacementPlaceHolder> textReplacement)
        {
            string blockName = GetBlockName(device);

            return CreatePageComponent(blockName, ref dxfPageModel, dxfConfiguration, textReplacement);
            
        }

        /// <summary>
        /// Maps a device type to a catalog block name; CCX and InputPOESwitch share the Proc block,
        /// and every other type not listed returns an empty name.
        /// </summary>
        private string GetBlockName(PoEDeviceType device)
        {
            string blockName = string.Empty;
            switch (device)
            {
                case PoEDeviceType.CCX:
                case PoEDeviceType.InputPOESwitch:
                    blockName = CCXProc_Block_Name;                   
                    break;
                case PoEDeviceType.QP6:
                    blockName = QP6_Block_Name;
                    break;
                case PoEDeviceType.QP_1L:
                    blockName = QP1L_Block_Name;
                    break;
                case PoEDeviceType.QP_2L:
                    blockName = QP2L_Block_Name;
                    break;
                default:
                    // No Action
                    break;
            }

            return blockName;
        }

        /// <summary>
        /// Starts from the usual reserve labels and name, then adds the eport caption at index 0.
        /// </summary>
        private List<OneLineTextReplacementPlaceHolder> GetTextReplacementPlaceHolderForEmergencyPanal(IPoEDeviceData viewData)
        {
            List<OneLineTextReplacementPlaceHolder> placeHolders = GetTextReplacementPlaceHolder(viewData);           
            string eportText = VisualIdManager.GetManager().GetString(I18NStringKey.uiNetworkPower_FirstFloorEmergency_Title_Expanded);
            placeHolders.Add(new OneLineTextReplacementPlaceHolder(0, EmergencyPorts_PlaceHolder,  eportText));
            return placeHolders;
        }

        /// <summary>
        /// One reserve label per port that is connected to the internal processor or is an
        /// emergency port, indexed in order. Ports 3 and 7 give reserve3 at index 0 and reserve7 at
        /// index 1. The name entry is added after them at index 0.
        /// </summary>
        private List<OneLineTextReplacementPlaceHolder> GetTextReplacementPlaceHolder(IPoEDeviceData viewData)
        {
            List<OneLineTextReplacementPlaceHolder> placeHolders = new List<OneLineTextReplacementPlaceHolder>();

            int index = 0;
            foreach (var port in viewData.Ports.Where(p => p.IsConnectedToInternalProcessor() || p.IsEmergencyPort))
            {
                placeHolders.Add(new OneLineTextReplacementPlaceHolder(index++, PortReserve_Text_PlaceHolder_Prefix + port.PortNumber.ToString(), Reserve));
            }

            // The name and full path go on two lines of the same text.
            string panelNameWithFullPath = string.Format("{0}{1}{2}",
               viewData.PanelName, Environment.NewLine, viewData.PanelFullPath);

            placeHolders.Add(new OneLineTextReplacementPlaceHolder(0, PoEPanel_Name_PlaceHolder, panelNameWithFullPath));

            return placeHolders;
        }

        /// <summary>
        /// Same as the device version but counts only internal-processor ports, so emergency ports
        /// get no reserve label on the modem block.
        /// </summary>
        private List<OneLineTextReplacementPlaceHolder> GetTextReplacementPlaceHolderForLTEModem(IPoEDeviceData viewData)
        {
            List<OneLineTextReplacementPlaceHolder> placeHolders = new List<OneLineTextReplacementPlaceHolder>();

            int index = 0;
            foreach (var port in viewData.Ports.Where(p => p.IsConnectedToInternalProcessor()))
            {
                placeHolders.Add(new OneLineTextReplacementPlaceHolder(index++, PortReserve_Text_PlaceHolder_Prefix + port.PortNumber.ToString(), Reserve));
            }

            StringBuilder ltePanelName = new StringBuilder();
            ltePanelName.Append(viewData.PanelName);
            ltePanelName.Append(Environment.NewLine);
            ltePanelName.Append(viewData.PanelFullPath);
            // When the project's LTE modem warning is on, the tooltip text is added in parentheses
            // as a third line under the name and path.
            if(Project.Fetch().EnableWarningForLTEModem)
            {
                ltePanelName.Append(Environment.NewLine);
                ltePanelName.Append(string.Format("({0})",VisualIdManager.GetManager().GetString(I18NStringKey.uiQuantumRestiPanelView_LTEModemToolTip)));
            } 
            
            placeHolders.Add(new OneLineTextReplacementPlaceHolder(0, PoEPanel_Name_PlaceHolder, ltePanelName.ToString()));

            return placeHolders;
        }

        /// <summary>
        /// Builds only the two-line name entry, with no reserve labels; it is used where just a
        /// name and parent path are known.
        /// </summary>
        private List<OneLineTextReplacementPlaceHolder> GetTextReplacementPlaceHolder(string name, string parentFullPath)
        {
            List<OneLineTextReplacementPlaceHolder> placeHolders = new List<OneLineTextReplacementPlaceHolder>();

            string panelNameWithFullPath = string.Format("{0}{1}{2}",
               name, Environment.NewLine, parentFullPath);

            placeHolders.Add(new OneLineTextReplacementPlaceHolder(0, PoEPanel_Name_PlaceHolder, panelNameWithFullPath));

            return placeHolders;
        }       

       

        #endregion
    }
}
