/*
 * Holds the whole engraving order as process-wide static state and turns it into the XML export.
 * Callers first call Clear, which resets every text field and creates or empties the shared
 * collections that node constructors register themselves into. They then set the project,
 * designer, order and shipping properties and build areas, rooms, stations and devices. Save
 * builds a new XmlDocument whose root holds a general information block, the designer contact
 * block, the order block with an optional shipping address, and an engraving block that Areas
 * fills recursively. Because all state is static, only one project is held at a time.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>Class to store/extract all the information related to every project</summary>
    public static class ProjectNode
    {
        //Members
        private static string location;
        private static string city;
        private static string state;
        private static string zip;

        //Read-Only
        /// <summary>CompanyName Name</summary>
        public static string CompanyName { get; set; }

        /// <summary>CompanyBranch Name</summary>
        public static string CompanyBranch { get; set; }

        /// <summary>System Designer's Name</summary>
        public static string SystemDesignerName { get; set; }

        /// <summary>Email address</summary>
        public static string Email { get; set; }

        /// <summary>Office phone number</summary>
        public static string OfficePhone { get; set; }

        /// <summary>Mobile phone number</summary>
        public static string Cellular { get; set; }

        /// <summary>AccountNumber Number</summary>
        public static string AccountNumber { get; set; }

        /// <summary>Po number</summary>
        public static string PoNumber { get; set; }

        /// <summary>Default ship to</summary>
        public static string DefaultShipTO { get; set; }

        /// <summary>ClientCompanyName Name</summary>
        public static string ClientCompanyName { get; set; }

        /// <summary>ClientAddress1 </summary>
        public static string ClientAddress1 { get; set; }

        /// <summary>ClientAddress2 </summary>
        public static string ClientAddress2 { get; set; }

        /// <summary>ClientCity </summary>
        public static string ClientCity { get; set; }

        /// <summary>ClientState </summary>
        public static string ClientState { get; set; }

        /// <summary>ClientZipCode </summary>
        public static string ClientZipCode { get; set; }

        /// <summary>ClientCountry </summary>
        public static string ClientCountry { get; set; }

        /// <summary>JobLocationCity </summary>
        public static string JobLocationCity { get; set; }

        /// <summary>JobLocationState </summary>
        public static string JobLocationState { get; set; }

        /// <summary>JobLocationZipCode </summary>
        public static string JobLocationZipCode { get; set; }

        /// <summary>JobLocationCountry </summary>
        public static string JobLocationCountry { get; set; }

        /// <summary>ShippingMethod </summary>
        public static string ShippingMethod { get; set; }

        /// <summary>TotalCredits Redeemed</summary>
        public static string TotalCreditsRedeemed { get; set; }

        //Member we need default getter and setter for NodeObjectCollection in setter we should initialize with new whenever oject is null
        /// <summary>Collection of areas</summary>
        public static NodeObjectCollection<AreaNode> Areas { get; private set; }

        /// <summary>Collection of rooms</summary>
        public static NodeObjectCollection<RoomNode> Rooms { get; private set; }

        /// <summary>Collection of control stations</summary>
        public static NodeObjectCollection<ControlStationNode> ControlStations { get; private set; }

        /// <summary>Collection of non control stations</summary>
        public static NodeObjectCollection<NonControlStationNode> NonControlStations { get; private set; }

        /// <summary>Collection of Sensors</summary>
        public static NodeObjectCollection<SensorNode> Sensors { get; private set; }

        /// <summary>Collection of devices</summary>
        public static NodeObjectCollection<DeviceNode> Devices { get; private set; }

        /// <summary>File path</summary>
        public static string FilePath { get; set; }

        /// <summary>Project name</summary>
        public static string Name { get; set; }

        /// <summary>Order no</summary>
        public static string OrderNo { get; set; }

        /// <summary>Application Name</summary>
        public static string ApplicationName { get; set; }

        /// <summary>Application Version</summary>
        public static string ApplicationVersion { get; set; }

        /// <summary>Date Generated</summary>
        public static DateTime DateGenerated { get; private set; }

        /// <summary>Print status label</summary>
        public static bool PrintStatusLabel { get; set; }

        /// <summary>
        /// Written into the general information block as the DatabaseId and SchemaVersion elements,
        /// which Clear resets to empty.
        /// </summary>
        public static string DatabaseId { get; set; }
        public static string SchemaVersion { get; set; }

        /// <summary>Clears data related to project</summary>
        public static void Clear()
        {
            // Text properties are reset to an empty string rather than null, so after a Clear the
            // != string.Empty tests in WriteToExport leave out the optional elements until a value
            // is set.
            ApplicationName = string.Empty;
            ApplicationVersion = string.Empty;
            FilePath = string.Empty;
            Name = string.Empty;
            DatabaseId = string.Empty;
            SchemaVersion = string.Empty;
            city = string.Empty;
            state = string.Empty;
            zip = string.Empty;
            location = string.Empty;
            OrderNo = string.Empty;
            // Set here, but replaced with the current time again on every Save.
            DateGenerated = DateTime.Now;
            PrintStatusLabel = false;

            // For Testing
            city = "Sampletown";
            state = "ST";

            zip = "USA";

            CompanyName = string.Empty;
            CompanyBranch = string.Empty;
            SystemDesignerName = string.Empty;
            Email = string.Empty;
            OfficePhone = string.Empty;
            Cellular = string.Empty;
            AccountNumber = string.Empty;
            PoNumber = string.Empty;
            DefaultShipTO = string.Empty;

            ClientCompanyName = string.Empty;
            ClientAddress1 = string.Empty;
            ClientAddress2 = string.Empty;
            ClientCity = string.Empty;
            ClientState = string.Empty;
            ClientZipCode = string.Empty;
            ClientCountry = string.Empty;

            JobLocationCity = string.Empty;
            JobLocationState = string.Empty;
            JobLocationZipCode = string.Empty;
            JobLocationCountry = string.Empty;
            ShippingMethod = string.Empty;
            TotalCreditsRedeemed = string.Empty;

            // Each collection is created only on the first call; later calls reuse the same
            // instance and just empty it, so references taken earlier from these properties stay
            // valid. Only Clear assigns these properties, so Save and the node constructors that
            // add to them throw a NullReferenceException if Clear has never run.
            if (ReferenceEquals(Areas, null))
            {
                Areas = new NodeObjectCollection<AreaNode>();
            }

            if (ReferenceEquals(Rooms, null))
            {
                Rooms = new NodeObjectCollection<RoomNode>();
            }

            if (ReferenceEquals(ControlStations, null))
            {
                ControlStations = new NodeObjectCollection<ControlStationNode>();
            }

            if (ReferenceEquals(NonControlStations, null))
            {
                NonControlStations = new NodeObjectCollection<NonControlStationNode>();
            }

            if (ReferenceEquals(Devices, null))
            {
                Devices = new NodeObjectCollection<DeviceNode>();
            }

            if (ReferenceEquals(Sensors, null))
            {
                Sensors = new NodeObjectCollection<SensorNode>();
            }


            // Only the project-level collections are emptied here. Lists owned by individual
            // nodes, such as an area's RoomList, are not walked.
            Devices.Clear();
            NonControlStations.Clear();
            ControlStations.Clear();
            Rooms.Clear();
            Areas.Clear();
            Sensors.Clear();
        }

        /// <summary>To write the complete project information to Xml</summary>
        public static XmlDocument Save()
        {
            // A fresh document is built on every call, so two saves give two independent
            // documents. The static properties are only read, apart from DateGenerated.
            XmlDocument exportXmlDoc = new XmlDocument();
            WriteToExport(exportXmlDoc);
            return exportXmlDoc;
        }

        /// <summary>Writes the project information node to export</summary>
        /// <param name="xmlDoc">Xml document reference to be used for writing</param>
        private static void WriteToExport(XmlDocument xmlDoc)
        {
            // With a null document nothing is written and no error is raised.
            if (!ReferenceEquals(objA: xmlDoc, objB: null))
            {
                XmlNode node;
                XmlNode parentNode;
                // The "xml" processing instruction becomes the XML declaration and has to be the
                // first node of the document.
                xmlDoc.AppendChild(xmlDoc.CreateProcessingInstruction("xml", "version=\"1.0\""));
                // DocumentElement is still null at this point, so InsertBefore appends the comment
                // at the end of the document. That puts it right after the declaration and before
                // the root element appended next.
                xmlDoc.InsertBefore(xmlDoc.CreateComment(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Comment)), xmlDoc.DocumentElement);
                // The ExportFile element is the root, and every later section hangs off it.
                parentNode = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ExportFile));
                xmlDoc.AppendChild(parentNode);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.GeneralInformation));
                parentNode.AppendChild(node);
                // parentNode moves down into each new container element and back up through
                // ParentNode when that container is done. The nesting of the output depends on
                // these moves staying in step with the appends.
                parentNode = node;

                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.DatabaseId));
                node.InnerText = DatabaseId;
                parentNode.AppendChild(node);

                //<SchemaVersion>v110_1</SchemaVersion>
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.SchemaVersion));
                node.InnerText = SchemaVersion;
                parentNode.AppendChild(node);

                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ProjectName));
                node.InnerText = Name;
                parentNode.AppendChild(node);
                // The Location block is filled from the JobLocation properties, not from the
                // client address fields.
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Location));
                parentNode.AppendChild(node);
                parentNode = node;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.City));
                node.InnerText = JobLocationCity;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.State));
                node.InnerText = JobLocationState;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Zip));
                node.InnerText = JobLocationZipCode;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Country));
                node.InnerText = JobLocationCountry;
                parentNode.AppendChild(node);
                // Back up to GeneralInformation, so Application, AppVersion and DateGenerated
                // become its children after Location.
                parentNode = parentNode.ParentNode;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Application));
                node.InnerText = ApplicationName;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.AppVersion));
                node.InnerText = ApplicationVersion;
                parentNode.AppendChild(node);
                // The timestamp is refreshed on each save, and the same value stays readable
                // through DateGenerated afterwards.
                DateGenerated = DateTime.Now;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.DateGenerated));
                node.InnerText = EngravingManagerLibraryFunctions.GetDateTimeString(DateGenerated);
                parentNode.AppendChild(node);
                // Back up to the root, where the designer contact block is added as a sibling of
                // GeneralInformation.
                parentNode = parentNode.ParentNode;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.SystemDesignerContactInformation));
                parentNode.AppendChild(node);
                parentNode = node;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.CompanyName));
                node.InnerText = CompanyName;
                parentNode.AppendChild(node);

                // CompanyBranch is optional: an empty string leaves the element out entirely.
                if (CompanyBranch != string.Empty)
                {
                    node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.CompanyBranch));
                    node.InnerText = CompanyBranch;
                    parentNode.AppendChild(node);
                }

                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Name));
                node.InnerText = SystemDesignerName;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Email));
                node.InnerText = Email;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.OfficePhone));
                node.InnerText = OfficePhone;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Cellular));
                node.InnerText = Cellular;
                parentNode.AppendChild(node);
                // Back up to the root, so OrderInformation follows the contact block as its
                // sibling.
                parentNode = parentNode.ParentNode;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.OrderInformation));
                parentNode.AppendChild(node);
                parentNode = node;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.AccountNo));
                node.InnerText = AccountNumber;
                parentNode.AppendChild(node);

                // PoNumber is optional and is left out when empty.
                if (PoNumber != string.Empty)
                {
                    node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.PoNumber));
                    node.InnerText = PoNumber;
                    parentNode.AppendChild(node);
                }

                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.DefaultShipTo));
                node.InnerText = DefaultShipTO;
                parentNode.AppendChild(node);

                // The shipping address block is written only when DefaultShipTO holds exactly
                // "False" (bool.FalseString, compared case-sensitively). "True", an empty string,
                // or "false" in lower case all skip it.
                if (DefaultShipTO == bool.FalseString)
                {
                    node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ShippingInformation));
                    parentNode.AppendChild(node);
                    // ShippingInformation nests inside OrderInformation, not under the root.
                    parentNode = node;
                    node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Company));
                    node.InnerText = ClientCompanyName;
                    parentNode.AppendChild(node);
                    node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Address1));
                    node.InnerText = ClientAddress1;
                    parentNode.AppendChild(node);

                    // Address2 is optional and is left out when empty.
                    if (ClientAddress2 != string.Empty)
                    {
                        node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Address2));
                        node.InnerText = ClientAddress2;
                        parentNode.AppendChild(node);
                    }

                    node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.City));
                    node.InnerText = ClientCity;
                    parentNode.AppendChild(node);
                    node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.State));
                    node.InnerText = ClientState;
                    parentNode.AppendChild(node);
                    node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Zip));
                    node.InnerText = ClientZipCode;
                    parentNode.AppendChild(node);
                    node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Country));
                    node.InnerText = ClientCountry;
                    parentNode.AppendChild(node);
                    // Return to OrderInformation, so ShippingMethod and TotalCreditsRedeemed
                    // follow whether or not the address block was written.
                    parentNode = parentNode.ParentNode;
                }

                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ShippingMethod));
                node.InnerText = ShippingMethod;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.TotalCreditsRedeemed));
                node.InnerText = TotalCreditsRedeemed;
                parentNode.AppendChild(node);
                // Back up to the root for the engraving block.
                parentNode = parentNode.ParentNode;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.EngravingInformation));
                parentNode.AppendChild(node);
                parentNode = node;
                // Each area writes its own Area element under EngravingInformation, followed by
                // its rooms, so the collection produces the whole hierarchy below this point.
                Areas.WriteToExport(parentNode);
                parentNode = parentNode.ParentNode;
            }
        }
    }
}
