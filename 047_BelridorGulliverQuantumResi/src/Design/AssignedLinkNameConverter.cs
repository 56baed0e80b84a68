/*
 * Builds the name shown for a link, a link node or a processor's Ethernet port in the
 * assigned-link column. Convert picks a helper by the runtime type of the bound value. It passes
 * the converter parameter along as the full-path switch. Each helper writes the processor part
 * into preFix and the link part into postFix, and Convert returns the two joined. Both fields are
 * instance state shared by the helpers and Convert. Conversion back to the source is never done.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Windows.Data;
    using System.Globalization;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.DomainObjects;
    using System.Linq;

    internal class AssignedLinkNameConverter : IValueConverter
    {
        /// <summary>
        /// Link part of the name, written by the helper Convert chose; it usually starts with
        /// PathProvider.Separator.
        /// </summary>
        private string postFix = string.Empty;
        /// <summary>
        /// Processor part of the name: a full path or a short processor name, written by every
        /// helper.
        /// </summary>
        private string preFix = string.Empty;
        /// <summary>
        /// Reader for localized strings. It supplies the link-node label and the formatted
        /// ballast-number text.
        /// </summary>
        private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a boxed bool; a null or non-bool parameter makes this unboxing
            // throw.
            bool showFullPath = (bool)parameter;
            this.preFix = string.Empty;
            this.postFix = string.Empty;
            LinkModelView linkModelView = value as LinkModelView;
            LinkNodeModelView linkNodeModelView = value as LinkNodeModelView;
            // Checked in order: a link first, then a link node whose device class is not a QSM
            // class, then a processor. Link nodes on QSM device classes skip the link-node helper.
            if (linkModelView != null)
            {
                this.GetAssignedLinkName(linkModelView, showFullPath);
            }
            else if (linkNodeModelView != null && !linkNodeModelView.DeviceModelView.DeviceClassType.IsDeviceClassForQSM())
            {
                this.GetAssignedLinkName(linkNodeModelView, showFullPath);
            }
            else if (value is ProcessorModelView)
            {
                this.GetEthernetName((ProcessorModelView)value, showFullPath);
            }

            // Nothing is put between the parts here. Most postFix forms begin with the separator,
            // but the all-links form begins with the processor system name.
            return this.preFix + this.postFix;
        }

        /// <summary>
        /// Binding.DoNothing makes WPF leave the source as it is, so the shown name is read-only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }

        /// <summary>
        /// Gets the assigned link name to display in the Links Node.
        /// </summary>
        /// <param name="linkModelView">Model View Link.</param>
        private void GetAssignedLinkName(LinkModelView linkModelView, bool showFullPath)
        {
            // The full form is the processor's path without the root area; the short form is just
            // the processor name.
            if (showFullPath)
            {
                this.preFix = linkModelView.ProcessorModelView.FullPathWithoutRootArea;
            }
            else
            {
                this.preFix = linkModelView.ProcessorModelView.ProcessorName;
            }

            // The all-links entry needs a ProcessorSystemModelView parent. Its suffix is the
            // system name, separator, a space and then the link name.
            if (linkModelView.LinkInfo.LinkType == LinkType.AllLinks)
            {
                ProcessorSystemModelView processorSystemModelView = linkModelView.ParentModelView as ProcessorSystemModelView;
                this.postFix = processorSystemModelView.Name + PathProvider.Separator + " " + linkModelView.Name;
            }
            else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                // In these products only CCO and power-panel links get a suffix from this branch;
                // other link types get none assigned here.
                if (linkModelView.LinkInfo.LinkType == LinkType.CCO || linkModelView.LinkInfo.LinkType.IsPowerPanelLink())
                {
                    this.postFix = PathProvider.Separator + linkModelView.Name;
                }
            }
        }

        /// <summary>
        /// Names a processor's Ethernet entry. The processor part is built as for links, and the
        /// suffix comes from the first EthernetModelView among the processor's Ethernet and link
        /// nodes.
        /// </summary>
        private void GetEthernetName(ProcessorModelView processor, bool showFullPath)
        {
            if (showFullPath)
            {
                this.preFix = processor.FullPathWithoutRootArea;
            }
            else
            {
                this.preFix = processor.ProcessorName;
            }

            // FirstOrDefault gives null when the processor has no Ethernet entry, and then no
            // suffix is assigned.
            DomainObjectModelViewBase ethernet = processor.EthernetAndLinkNodeModelViewCollection
                .FirstOrDefault(link => link is EthernetModelView);
            if (ethernet != null)
            {
                this.postFix = PathProvider.Separator + ethernet.Name;
            }
        }

        /// <summary>
        /// Gets the assigned link name to display in the Links Node.
        /// </summary>
        /// <param name="linkNodeModelView">Model View Link.</param>
        private void GetAssignedLinkName(LinkNodeModelView linkNodeModelView, bool showFullPath)
        {
            // Localized link-node label, placed before the link number in the suffix.
            var linkNodeText = this.stringManager.GetString(I18NStringKey.Link_LinkNode_160, (CultureInfo)null);
            LinkNodeModelView lnMv;

            ProcessorModelView processorMv = linkNodeModelView.ParentModelView as ProcessorModelView;
            // True only when the node sits directly under a processor. It keeps the outdoor-smart
            // device suffix below from being added.
            bool userLoggedInIsItselfLinkResponsible = false;
            EnclosureModelView encMv;

            // A node whose parent is a processor belongs to that processor. Otherwise the device's
            // link node on its controlling processor is used, and that node's device gives the
            // processor.
            if (processorMv != null)
            {
                lnMv = linkNodeModelView;
                userLoggedInIsItselfLinkResponsible = true;
            }
            else
            {
                // Null when the device has no link node on a controlling processor; then nothing
                // is assigned at all.
                lnMv = linkNodeModelView.DeviceModelView.LinkNodeOnControllingProcessor;
                if (lnMv != null)
                {
                    processorMv = lnMv.DeviceModelView as ProcessorModelView;
                }
            }

            if (lnMv != null)
            {
                // In these products both branches build parent name, separator, processor name, so
                // showFullPath only changes the result in other products.
                if (showFullPath)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                    {
                        this.preFix = processorMv.ParentModelView.Name + PathProvider.Separator + processorMv.Name;
                    }
                    else
                    {
                        this.preFix = processorMv.FullPathWithoutRootArea;
                    }
                }
                else
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                    {
                        this.preFix = processorMv.ParentModelView.Name + PathProvider.Separator + processorMv.Name;
                    }
                    else
                    {
                        this.preFix = processorMv.ProcessorName;
                    }
                }

                // By default the link number is the text after the label; for Q3 panels the node
                // description replaces it.
                string o = lnMv.LinkNumber.ToString();

                // encMv is null when the processor's parent is not an enclosure, and then the
                // generic form with the link type in brackets is used.
                encMv = processorMv.ParentModelView as EnclosureModelView;

                // Q3-panel form: separator, label, a space and the node description. The enclosure
                // types listed next drop the bracketed link type. For link number 2 in the generic
                // form, the suffix is separator + label + " 2 (" + type text + ")".
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && encMv != null &&
                    encMv.EnclosureType == EnclosureType.Q3Panel)
                {
                    o = linkNodeModelView.LinkNodeInfo.Description;
                    string panelCCO = VisualIdManager.GetManager().GetString(I18NStringKey.Link_LinkNode_160);
                    this.postFix = PathProvider.Separator + panelCCO + " " + o;
                }
                else
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && encMv != null &&
                        (encMv.EnclosureType == EnclosureType.FiveChannel ||
                         encMv.EnclosureType == EnclosureType.CentralDimmingCabinet ||
                         encMv.EnclosureType.IsMyRoomProcessor()))
                    {
                        this.postFix = PathProvider.Separator + linkNodeText + " " + o;
                    }
                    else
                    {
                        // The link type's display text comes from its I18NInformationAttribute.
                        string type = BelridorEnum.GetValueString(lnMv.LinkType, typeof(I18NInformationAttribute));
                        this.postFix = PathProvider.Separator + linkNodeText + " " + o + " (" + type + ")";
                    }
                }

                // An outdoor-smart node reached through a controlling processor gets the part of
                // its device name after the first separator, trimmed, and the method stops. A
                // device name with no separator adds an empty part after the separator.
                if (userLoggedInIsItselfLinkResponsible == false && lnMv.LinkType == LinkType.OutdoorSmart)
                {
                    string fullDeviceName = string.Empty;
                    var deviceName = linkNodeModelView.DeviceModelView.DeviceName;
                    var indexSlash = deviceName.IndexOf(PathProvider.Separator);
                    if (indexSlash > -1)
                    {
                        fullDeviceName = deviceName.Substring(indexSlash + 1).Trim();
                    }

                    this.postFix = this.postFix + PathProvider.Separator + fullDeviceName;
                    return;
                }

                // Ballast nodes add the grandparent's name and a ballast number, and the method
                // stops.
                if (linkNodeModelView.LinkType.IsLinkTypeBallast())
                {
                    this.postFix = this.postFix + PathProvider.Separator + linkNodeModelView.ParentModelView.ParentModelView.Name;

                    // The ballast number is the node's zero-based position in its device's
                    // link-node list, so the third node gives 2; IndexOf gives -1 if the node is
                    // absent.
                    int ballastNumber = linkNodeModelView.DeviceModelView.LinkNodeModelViewCollection.IndexOf(linkNodeModelView);

                    this.postFix = this.postFix + PathProvider.Separator + this.stringManager.GetString(I18NStringKey.BallastNumber_7125, ballastNumber);
                    return;
                }

                // Power-cell nodes show only the processor part.
                if (linkNodeModelView.LinkType == LinkType.PowerCell)
                {
                    this.postFix = string.Empty;
                    return;
                }

                // On enclosure devices, ballast and DALI classes (including IECDaliLogic and
                // HomeWorks DALI classes) add the grandparent's name. Other classes keep the
                // suffix built above.
                if (linkNodeModelView.DeviceModelView is EnclosureDeviceModelView)
                {
                    var deviceClass = linkNodeModelView.DeviceModelView.DeviceClassType;

                    switch (deviceClass)
                    {
                        case DeviceClass.HomeWorksQSBallast:
                        case DeviceClass.General2WDali:
                        case DeviceClass.DaliDimmingModule:
                        case DeviceClass.WarmDimSpecificLogic:
                            this.postFix = this.postFix + PathProvider.Separator + linkNodeModelView.ParentModelView.ParentModelView.Name;
                            break;
                        default:
                            if (deviceClass == DeviceClass.IECDaliLogic || deviceClass.IsHomeWorksDali())
                            {
                                this.postFix = this.postFix + PathProvider.Separator + linkNodeModelView.ParentModelView.ParentModelView.Name;
                            }

                            break;
                    }
                }
            }
        }
    }
}
