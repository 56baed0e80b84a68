/*
 * Represents one wallplate on a control station and writes it as a wallplate element in the
 * export. Create calls the private constructor, which uses Initialize to copy the station's name
 * and store the flags and model number. Initialize then appends the plate to the station's
 * Wallplates list and takes its position there as Id. The first model number assignment also
 * creates the EngravingPositions collection that WriteToExport relies on. When the plate is
 * engravable, its positions are nested under an engraving-details element.
 */
using System;
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{

    /// <summary>
    /// Defines the <see cref="WallplateNode" />
    /// </summary>
    public class WallplateNode : BaseObjectNode
    {
        /// <summary>
        /// Defines the modelNumber
        /// </summary>
        private string modelNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="WallplateNode"/> class.
        /// </summary>
        /// <param name="controlStation">The controlStation<see cref="ControlStationNode"/></param>
        /// <param name="gangNumber">The gangNumber<see cref="string"/></param>
        /// <param name="modelNumber">The modelNumber<see cref="string"/></param>
        /// <param name="creditRedeemed">The creditRedeemed<see cref="bool"/></param>
        /// <param name="isEngravable">The isEngravable<see cref="bool"/></param>
        /// <param name="isOrdered">The isOrdered<see cref="bool"/></param>
        private WallplateNode(ControlStationNode controlStation, string gangNumber, string modelNumber, bool creditRedeemed, bool isEngravable, bool isOrdered)
        {
            // All setup is in Initialize.
            Initialize(controlStation, gangNumber, modelNumber, creditRedeemed, isEngravable, isOrdered);
        }

        /// <summary>
        /// The Create
        /// </summary>
        /// <param name="controlStation">The controlStation<see cref="ControlStationNode"/></param>
        /// <param name="gangNumber">The gangNumber<see cref="string"/></param>
        /// <param name="modelNumber">The modelNumber<see cref="string"/></param>
        /// <param name="creditRedeemed">The creditRedeemed<see cref="bool"/></param>
        /// <param name="isEngravable">The isEngravable<see cref="bool"/></param>
        /// <param name="isOrdered">The isOrdered<see cref="bool"/></param>
        /// <returns>The <see cref="WallplateNode"/></returns>
        public static WallplateNode Create(ControlStationNode controlStation, string gangNumber, string modelNumber, bool creditRedeemed, bool isEngravable, bool isOrdered)
        {
            // The constructor is private, so Create is the only entry point, and each call appends
            // a new plate to the station.
            WallplateNode wallplate = new WallplateNode(controlStation, gangNumber, modelNumber, creditRedeemed, isEngravable, isOrdered);
            return wallplate;
        }

        /// <summary>
        /// The Initialize
        /// </summary>
        /// <param name="controlStation">The controlStation<see cref="ControlStationNode"/></param>
        /// <param name="gangNumber">The gangNumber<see cref="string"/></param>
        /// <param name="modelNumber">The modelNumber<see cref="string"/></param>
        /// <param name="creditRedeemed">The creditRedeemed<see cref="bool"/></param>
        /// <param name="isEngravable">The isEngravable<see cref="bool"/></param>
        /// <param name="isOrdered">The isOrdered<see cref="bool"/></param>
        private void Initialize(ControlStationNode controlStation, string gangNumber, string modelNumber, bool creditRedeemed, bool isEngravable, bool isOrdered)
        {
            // controlStation must not be null, because its ObjectName is read here, before the
            // null check further down.
            ObjectName = controlStation.ObjectName;
            IsOrdered = isOrdered;
            IsEngravable = isEngravable;
            // Assigning goes through the ModelNumber setter, which trims the value and creates
            // EngravingPositions. modelNumber must not be null, because the setter calls Trim on
            // it.
            ModelNumber = modelNumber;
            CreditRedeemed = creditRedeemed;
            ControlStation = controlStation;
            if (ControlStation != null)
            {
                // The id is the count before adding, so ids are zero-based for each station: the
                // first plate gets 0 and the second gets 1. RoomNode, by contrast, starts at 1.
                Id = ControlStation.Wallplates.Count;
                ControlStation.Wallplates.Add(this);
            }
            // Name has a private setter and is set only here, so the exported name element is
            // always empty.
            Name = string.Empty;
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsOrdered
        /// </summary>
        private bool IsOrdered { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsEngravable
        /// </summary>
        private bool IsEngravable { get; set; }

        /// <summary>
        /// Gets or sets the Key
        /// </summary>
        public override string Key
        {
            get
            {
                // Keys are the Id as text, so they are unique only within one control station.
                // Plates on two different stations can both have the key "0".
                return Id.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the DisplayName
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The plate borrows its station's display name, so every plate on one station
                // shows the same name.
                return ControlStation != null ? ControlStation.DisplayName : string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the ModelNumber
        /// </summary>
        private string ModelNumber
        {
            get => modelNumber; set
            {
                // The comparison uses the trimmed value, so setting "AB12 " when "AB12" is stored
                // changes nothing. The backing field starts null, so the first assignment always
                // passes this test.
                if (ModelNumber != value.Trim())
                {
                    modelNumber = value.Trim();
                    // The collection is created once and kept on later model changes, so existing
                    // positions are not cleared when the model number changes.
                    if (null == EngravingPositions)
                    {
                        EngravingPositions = new NodeObjectCollection<EngravingPosingNode>();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether CreditRedeemed
        /// </summary>
        private bool CreditRedeemed { get; set; }

        /// <summary>
        /// Gets or sets the ControlStation
        /// </summary>
        private ControlStationNode ControlStation { get; set; }

        /// <summary>
        /// Gets the EngravingPositions
        /// </summary>
        public NodeObjectCollection<EngravingPosingNode> EngravingPositions { get; private set; }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        private string Name { get; set; }

        /// <summary>
        /// The WriteToExport
        /// </summary>
        /// <param name="parentNode">The parentNode<see cref="XmlNode"/></param>
        public override void WriteToExport(XmlNode parentNode)
        {
            if (null != parentNode)
            {
                XmlDocument xmlDocument = parentNode.OwnerDocument;
                // Start of wallplate element
                XmlNode xmlNode = xmlDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Wallplate));
                parentNode.AppendChild(xmlNode);
                parentNode = xmlNode;
                // Wallplate name element node
                xmlNode = xmlDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Name));
                xmlNode.InnerText = Name;
                parentNode.AppendChild(xmlNode);

                xmlNode = xmlDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Engravable));
                // Boolean ToString writes "True" or "False".
                xmlNode.InnerText = IsEngravable.ToString();
                parentNode.AppendChild(xmlNode);
                //wallplateID
                xmlNode = xmlDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.WallPlateId));
                xmlNode.InnerText = Id.ToString();
                parentNode.AppendChild(xmlNode);

                //model number
                xmlNode = xmlDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ModelNumber));
                xmlNode.InnerText = ModelNumber;
                parentNode.AppendChild(xmlNode);

                xmlNode = xmlDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.CreditRedeemed));
                // CreditRedeemed is written as 1 or 0, unlike Engravable and Order, which are
                // written as "True" or "False".
                xmlNode.InnerText = Convert.ToInt16(CreditRedeemed).ToString();
                parentNode.AppendChild(xmlNode);

                xmlNode = xmlDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Order));
                xmlNode.InnerText = IsOrdered.ToString();
                parentNode.AppendChild(xmlNode);

                // For engravable plates, parentNode moves into the details element, so the
                // positions nest under it. Otherwise they go directly under the wallplate element.
                if (IsEngravable)
                {
                    xmlNode = xmlDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.EngravingDetails));
                    xmlNode.InnerText = string.Empty;
                    parentNode.AppendChild(xmlNode);
                    parentNode = xmlNode;
                }

                // EngravingPositions is never null here, because Initialize's first ModelNumber
                // assignment always creates it.
                EngravingPositions.WriteToExport(parentNode);
                xmlNode = null;
                xmlDocument = null;
                parentNode = null;
            }
        }
    }
}
