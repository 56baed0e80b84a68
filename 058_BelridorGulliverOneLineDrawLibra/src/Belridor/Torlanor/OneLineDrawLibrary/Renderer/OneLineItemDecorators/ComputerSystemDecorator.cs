/*
 * Works out where a computer-system item's block sits on a one-line sheet and fills that block's
 * text placeholders with localized, upper-cased labels. FillInsertionPointOfOneLineItem takes a
 * cell's bottom-left corner and the page number, adjusts the corner for page size and item type,
 * and stores the result in the inherited InsertionPoint and PageNumber. FillTextReplacementContext
 * chooses strings by item type and registers each placeholder-to-text pair through
 * AddTextReplacement. Most text comes from VisualIdManager, and MC quantity words come from
 * BelridorI18NReader, always in ReportUtilities.ReportCultureInfo. Item types that no branch
 * handles get no replacements.
 */
using System.Collections.Generic;
using System.Text;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    /// <summary>
    /// Inherits ObjToDecorate, PageSizeType, InsertionPoint, PageNumber and AddTextReplacement from
    /// PhysicalPositionAwareDecorator, and overrides both fill methods.
    /// </summary>
    public class ComputerSystemDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// These brackets wrap the localized quantity word and count in the MC model and by-others
        /// strings, giving a form like "MODEL (QUANTITY 3)".
        /// </summary>
        private const string ClosingBracket = ")";
        private const string OpeningBracket = "(";
        /// <summary>
        /// This literal is a placeholder key. Only the non-Vive ComputerSoftware branch replaces it
        /// with compSys.Quantity.
        /// </summary>
        private const string iPadQuantity = "XX";
        private const string licencesRequired = "Licences Required";
        private const string licenceRequired = "Licence Required";
        private const string dummyString = "w/ ";
        /// <summary>
        /// Both keys are the literal placeholder text in the drawing block. The MC branches replace
        /// them with built strings, or with an empty string when the matching quantity is not
        /// positive.
        /// </summary>
        private const string ModelQuantity = "Model # (Quantity xx)";
        private const string ByOthersQuantity = "By Others (Quantity xx)";
        private const double BacNETManagementNetworkVerticalFactor = 1.0;
        private const double InsertionPointVerticalFactor = 0.3;
        /// <summary>
        /// The IQFC component station and every IqRouter model write their label into this one
        /// placeholder.
        /// </summary>
        private const string BacNET = "{BacNET Text}";
        private const string BACnet = "BACnet";
        private const string wifi = "{Wifi}";
        private const string wifitext = "{Para}";
        private const string text1 = "{Text1}";
        private const string text2 = "{Text2}";
        /// <summary>
        /// Added to Y for ComputerSoftware items on non-D pages.
        /// </summary>
        private const double iPadVerticalFactor = 0.75;
        private const double iPadHorizontalFactor = 1.0;
        private const double IndexOfBackNetInNetwork = 4.5;    
        private const double FirstRowDeviceReferenceFactor = 0.48;
        private const double DeviceReferenceFactor = 0.686919;
        private const double IndexOfMobileControlUserLicense = 4.7;

        public ComputerSystemDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }

        /// <summary>
        /// Example on a non-D page with the corner at (4, 2): a ComputerSoftware item lands at (5,
        /// 2.75), an IQFCComponentStation at (4, 3), and any other type at (4, 1.7). A corner with
        /// X equal to 0 is kept as given on every page size.
        /// </summary>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // The adjustments below change only this working point, and only the finished value is
            // stored.
            Point insertionPoint = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);
            IOneLineComputerSystem oneLineCompSys = ObjToDecorate.GetObjectOfType<IOneLineComputerSystem>();

            // Cells whose corner has X equal to 0 skip every offset below.
            if (bottmLeftCornerOfCell.X != 0)
            {
                // On D-size pages the cell corner is discarded and the point becomes two fixed
                // drawing constants, whatever the item type.
                if (PageSizeType == PageSizeType.D)
                {
                    if (bottmLeftCornerOfCell.X != 0)
                    {
                        insertionPoint.Y = OneLineDrawingConstants.myRoomVerticalFactor;
                        insertionPoint.X = OneLineDrawingConstants.NetworkHorizontalFactor;
                    }
                }
                else if (ObjToDecorate.OneLineItemType == OneLineItemType.IQFCComponentStation)
                {
                    insertionPoint.Y = insertionPoint.Y + 1;
                }
                else if (ObjToDecorate.OneLineItemType == OneLineItemType.ComputerSoftware)
                {
                    insertionPoint.Y = insertionPoint.Y + iPadVerticalFactor;
                    insertionPoint.X = insertionPoint.X + 1;
                }
                else
                {
                    // All remaining item types move down 0.3.
                    insertionPoint.Y = insertionPoint.Y - 0.3;
                }
            }

            // The stored point and page are the only results of this method.
            InsertionPoint = insertionPoint;
            PageNumber = pageNumber;
        }

        /// <summary>
        /// Fills the text replacement context.
        /// </summary>
        public override void FillTextReplacementContext()
        {
            // This test reads the decorated item's type before any computer system is resolved. An
            // IQFC station therefore only gets the cloud label in the BACnet placeholder,
            // upper-cased.
            if (ObjToDecorate.OneLineItemType == OneLineItemType.IQFCComponentStation)
            {
                AddTextReplacement(BacNET, VisualIdManager.GetManager().GetString(I18NStringKey.CloudReport_OneLineComputer, ReportUtilities.ReportCultureInfo).ToUpper());
            }
            else
            {
                // When the item holds no computer system, the null check below leaves the context
                // with no entries.
                IOneLineComputerSystem compSys = ObjToDecorate.GetObjectOfType<IOneLineComputerSystem>();

                if (compSys != null)
                {
                    // The switch uses the computer system's own type. Types not listed add no
                    // replacements.
                    switch (compSys.OneLineItemType)
                    {
                        case OneLineItemType.HC3Computer:
                        case OneLineItemType.HC7Computer:
                            {
                                // The first description part is the model number. The second is
                                // the by-others or standard server subtitle, formatted with
                                // CutSheetInfo as its argument.
                                List<OneLineItemDescriptionParameter> parameters =
                                [
                                    new OneLineItemDescriptionParameter(compSys.ModelNumber.ToUpper()),
                                    new(VisualIdManager.GetManager().GetString(compSys.IsByOthersServerType
                                                                                      ? I18NStringKey.OneLine_ComputerSub03
                                                                                      : I18NStringKey.OneLine_ComputerSub02,
                                                                                  ReportUtilities.ReportCultureInfo,
                                                                                  compSys.CutSheetInfo).ToUpper())
                                ];
                                // "{Text}" gets the combined description. "{Model #}" and
                                // "{Description}" get the raw model number and description, and
                                // only HC3 and HC7 fill these two.
                                AddTextReplacement("{Text}", GenerateOneLineDescription(parameters));

                                AddTextReplacement("{Model #}", compSys.ModelNumber.ToUpper());
                                AddTextReplacement("{Description}", compSys.Description.ToUpper());

                                // text2 shows the by-others label when the server is supplied by
                                // others, and the user-provided label otherwise.
                                if (compSys.IsByOthersServerType)
                                {
                                    AddTextReplacement(text2, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub05, ReportUtilities.ReportCultureInfo).ToUpper()); //"BY OTHERS");
                                }
                                else
                                {
                                    AddTextReplacement(text2, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub06, ReportUtilities.ReportCultureInfo).ToUpper()); //"USER PROVIDED");
                                }

                                // text1 always gets the rack-mount server label for these types.
                                AddTextReplacement(text1, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub04, ReportUtilities.ReportCultureInfo).ToUpper()); //"RACKMOUNT SERVER");
                                break;
                            }

                        // RS1 follows the HC3/HC7 pattern, but uses the rack-mount chassis key for
                        // the subtitle and does not fill "{Model #}" or "{Description}".
                        case OneLineItemType.RS1:
                            {
                                List<OneLineItemDescriptionParameter> parameters =
                                [
                                    new OneLineItemDescriptionParameter(compSys.ModelNumber.ToUpper()),
                                    new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.Common_RackMountChassis,
                                                                                                               ReportUtilities.ReportCultureInfo,
                                                                                                               compSys.CutSheetInfo).ToUpper())
                                ];

                                AddTextReplacement("{Text}", GenerateOneLineDescription(parameters));

                                if (compSys.IsByOthersServerType)
                                {
                                    AddTextReplacement(text2, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub05, ReportUtilities.ReportCultureInfo).ToUpper()); //"BY OTHERS");
                                }
                                else
                                {
                                    AddTextReplacement(text2, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub06, ReportUtilities.ReportCultureInfo).ToUpper()); //"USER PROVIDED");
                                }

                                AddTextReplacement(text1, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub04, ReportUtilities.ReportCultureInfo).ToUpper());
                                break;
                            }

                        // BACnet
                        case OneLineItemType.IqRouter100:
                            // Each router model maps to its own localized network-router key, and
                            // all of them go into the same BACnet placeholder.
                            AddTextReplacement(BacNET, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_NetworkRouter1, ReportUtilities.ReportCultureInfo).ToUpper());
                            break;
                        case OneLineItemType.IqRouter200:
                            AddTextReplacement(BacNET, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_NetworkRouter2, ReportUtilities.ReportCultureInfo).ToUpper());
                            break;
                        case OneLineItemType.IqRouter300:
                            AddTextReplacement(BacNET, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_NetworkRouter3, ReportUtilities.ReportCultureInfo).ToUpper());
                            break;
                        case OneLineItemType.IqRouter500:
                            AddTextReplacement(BacNET, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_NetworkRouter4, ReportUtilities.ReportCultureInfo).ToUpper());
                            break;
                        case OneLineItemType.IqRouterWLE:
                            AddTextReplacement(BacNET, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_NetworkRouter5, ReportUtilities.ReportCultureInfo).ToUpper());
                            break;

                        case OneLineItemType.MC4:
                        case OneLineItemType.MC5:
                        case OneLineItemType.MC5PM:
                            {
                                // The text stays empty when Quantity is zero or negative, so the
                                // placeholder is cleared rather than left showing its literal
                                // text. Example: ModelNumber "abc" with Quantity 3 gives "abc
                                // (<quantity word> 3)", which becomes "ABC (<QUANTITY WORD> 3)"
                                // after ToUpper.
                                string textOfModelQuantity = string.Empty;
                                if (compSys.Quantity > 0)
                                {
                                    textOfModelQuantity = $"{compSys.ModelNumber} {OpeningBracket}{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Description_Contact_Quatity, ReportUtilities.ReportCultureInfo)} {compSys.Quantity}{ClosingBracket}";
                                }

                                AddTextReplacement(ModelQuantity, textOfModelQuantity.ToUpper());

                                string textOfByOther = string.Empty;
                                // The by-others line uses ThirdPartyModelNumber and
                                // ByOtherQuantity, with the same empty result when the count is
                                // not positive.
                                if (compSys.ByOtherQuantity > 0)
                                {
                                    textOfByOther = $"{compSys.ThirdPartyModelNumber} {OpeningBracket}{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Description_Contact_Quatity, ReportUtilities.ReportCultureInfo)} {compSys.ByOtherQuantity}{ClosingBracket}";
                                }

                                AddTextReplacement(ByOthersQuantity, textOfByOther.ToUpper());

                                // License Text
                                I18NStringKey licenseTextKey;
                                // The licence key depends on the decorator's own OneLineItemType,
                                // not on compSys.OneLineItemType. MC5 uses ComputerSub07 and MC4
                                // uses the NVX licence text. Every other value, including MC5PM,
                                // uses the location licence text.
                                if (OneLineItemType == OneLineItemType.MC5)
                                {
                                    licenseTextKey = I18NStringKey.OneLine_ComputerSub07;
                                }
                                else if (OneLineItemType == OneLineItemType.MC4)
                                {
                                    licenseTextKey = I18NStringKey.IqService_NVXLicense_LicenseText;
                                }
                                else
                                {
                                    licenseTextKey = I18NStringKey.IqService_LocationLicense_LicenseText;
                                }
                                // The licence text comes first, then the model and by-others
                                // strings. Either of the last two may be empty when its quantity
                                // is zero.
                                List<OneLineItemDescriptionParameter> parameters =
                                [
                                    new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(licenseTextKey, ReportUtilities.ReportCultureInfo).ToUpper()),
                                    new OneLineItemDescriptionParameter(textOfModelQuantity.ToUpper()),
                                    new OneLineItemDescriptionParameter(textOfByOther.ToUpper())
                                ];
                                AddTextReplacement("{Text}", GenerateOneLineDescription(parameters));

                                // text1 gets the project-software label for all three MC types.
                                AddTextReplacement(text1, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub11, ReportUtilities.ReportCultureInfo).ToUpper()); //"PROJECT SOFTWARE");
                                break;
                            }

                        case OneLineItemType.ComputerSoftware:
                            {
                                // The Wi-Fi requirements heading is set for every project-software
                                // item, whatever the project kind.
                                AddTextReplacement(wifi, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub20, ReportUtilities.ReportCultureInfo).ToUpper()); //"Discover iPad® Wi-Fi Requirements"

                                // Vive projects that are not Enterprise Vue get the dual-band
                                // Wi-Fi text. Their description is made of the VL4 and QSYS
                                // connection labels, and text1 is cleared.
                                if (NetworkInformationProvider.IsViveProject() && !NetworkInformationProvider.IsEnterpriseVueProject())
                                {
                                    AddTextReplacement(wifitext, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub21, ReportUtilities.ReportCultureInfo).ToUpper()); // "Wi-Fi (2.4 or 5 GHz)");
                                    var parametersVive = new List<OneLineItemDescriptionParameter>
                                                    {
                                                        new(VisualIdManager.GetManager().GetString(I18NStringKey.Vive_VL4_Identifier, ReportUtilities.ReportCultureInfo).ToUpper()), // "VL4 CONNECTION")
                                                        new(VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub26, ReportUtilities.ReportCultureInfo).ToUpper()) // "QSYS CONNECTION")
                                                    };
                                    AddTextReplacement("{Text}", GenerateOneLineDescription(parametersVive));
                                    AddTextReplacement(text1, string.Empty);
                                    // This break leaves the switch straight away, so Vive projects
                                    // never reach the "XX" quantity replacement at the end of this
                                    // case.
                                    break;
                                }
                                else
                                {
                                    // Other projects get the 802.11ac Wi-Fi text and a four-part
                                    // description: user interfaces, app software, project software
                                    // and system firmware.
                                    AddTextReplacement(wifitext, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub12, ReportUtilities.ReportCultureInfo).ToUpper()); // "Wi-Fi (802.11ac)");
                                    List<OneLineItemDescriptionParameter> parameters =
                                        [
                                            new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub13, ReportUtilities.ReportCultureInfo).ToUpper()), // + " iPad® USER INTERFACES");
                                            new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub14, ReportUtilities.ReportCultureInfo).ToUpper()), // + " APP SOFTWARE");
                                            new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub16, ReportUtilities.ReportCultureInfo).ToUpper()), // + " PROJECT SOFTWARE");
                                            new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub15, ReportUtilities.ReportCultureInfo).ToUpper()), // + " SYSTEM FIRMWARE");
                                        ];
                                    AddTextReplacement("{Text}", GenerateOneLineDescription(parameters));

                                    // Only when the project is Enterprise Vue and Vue is shown in
                                    // the report does text1 put the licensed-users label before
                                    // the ComputerSub17 text. Otherwise text1 holds the
                                    // ComputerSub17 text alone.
                                    if (NetworkInformationProvider.IsEnterpriseVueProject() && NetworkInformationProvider.IsEnterpriseVueShownInReport())
                                    {
                                        var parametersVueLic = new List<OneLineItemDescriptionParameter>
                                                       {
                                                           new(VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub25, ReportUtilities.ReportCultureInfo).ToUpper()), // "LICENSED USERS")
                                                           new(VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub17, ReportUtilities.ReportCultureInfo).ToUpper())
                                                       };
                                        AddTextReplacement(text1, GenerateOneLineDescription(parametersVueLic));
                                    }
                                    else
                                    {
                                        AddTextReplacement(text1, VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_ComputerSub17, ReportUtilities.ReportCultureInfo).ToUpper());
                                    }
                                }

                                // Fills the "XX" placeholder with the item count. This line is
                                // reached only from the non-Vive path.
                                AddTextReplacement(iPadQuantity, compSys.Quantity.ToString().ToUpper());
                                break;
                            }
                    }
                }
            }
        }
    }
}
