/*
 * Wraps each ZoneLayerType value with its display name and description so the zone layers can be
 * listed. The static ZoneLayerList builds one wrapper per enum value on first read and caches it
 * for the life of the process, so every caller shares the same list instance. Name and Description
 * are computed from Type on every read, so changing Type changes both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Simple class to store the zone layer name and description for display within the sensor continuous groups in the details view.
    /// </summary>
    public class ZoneLayerInfo
    {
        /// <summary>
        /// The list of the zone layers.
        /// </summary>
        private static List<ZoneLayerInfo> _zoneLayers;

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public ZoneLayerType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                // The display name comes from BelridorEnum for the current Type.
                return BelridorEnum.GetValueString(Type);
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get
            {              
                // The description comes from the GetZoneLayerDescription extension on the current
                // Type.
                return Type.GetZoneLayerDescription();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneLayerInfo"/> class.
        /// </summary>
        /// <param name="type">The zone layer type.</param>
        public ZoneLayerInfo(ZoneLayerType type)
        {
            Type = type;
        }

        /// <summary>
        /// Gets the zone layer list.
        /// </summary>
        public static List<ZoneLayerInfo> ZoneLayerList
        {
            get
            {
                // Built only once. The same instance is returned every time, so changes one caller
                // makes to the list are seen by all callers.
                if (_zoneLayers == null)
                {
                    // Order follows Enum.GetValues, which sorts by the underlying values of
                    // ZoneLayerType.
                    List<ZoneLayerType> zoneLayerList = Enum.GetValues(typeof(ZoneLayerType)).Cast<ZoneLayerType>().ToList();

                    _zoneLayers = new List<ZoneLayerInfo>();
                    zoneLayerList.ForEach((layer) => _zoneLayers.Add(new ZoneLayerInfo(layer)));
                }

                return _zoneLayers;
            }
        }
    }
}
