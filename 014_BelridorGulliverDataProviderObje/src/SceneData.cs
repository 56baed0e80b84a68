/*
 * Turns a scene into stored fields. The numbers are its integration ID, preset type, number,
 * attributes and off/daylighting flags; the strings are its icon and Xid. Two byte arrays pack its
 * four override parameter values and its parameter-type layout. A few fields are constants that
 * never read the scene. Byte arrays are built fresh on every read, using BitConverter, so their
 * byte order follows the machine running the code.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the scene and contain all the mapped properties 
    /// </summary>
    public class SceneData : DataObjectBase
    {
        #region | Private Members  |

        private Scene scene;

        #endregion | Private Members  |

        /// <summary>
        /// SceneData constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SceneData(IDomainObject domainObject) : base(domainObject)
        {
            this.scene = domainObject as Scene;
        }

        /// <summary>
        /// IntegrationId
        /// </summary>
        public long? IntegrationId
        {
            get
            {
                // The explicit cast to DomainControlBase throws InvalidCastException if the scene
                // is not one, unlike the as cast used in the constructor.
                return GetDefaultValue(((DomainControlBase)scene).IntegrationId);
            }
        }

        /// <summary>
        /// Boolean to check if the scene is affected by guest presence detection
        /// </summary>
        public long AffectedByGuestPresenceDetection
        {
            get
            {
                // Returns 0 for every scene; the scene is not consulted.
                return 0;
            }
        }

        /// <summary>
        /// Preset type
        /// </summary>
        public long PresetType
        {
            get
            {
                return (int)scene.PresetType;
            }
        }

        /// <summary>
        /// Return scene number
        /// </summary>
        public long SceneNumber
        {
            get
            {
                return scene.Number;
            }
        }

        /// <summary>
        /// OverrideParameterValues
        /// </summary>
        public Byte[] OverrideParameterValues
        {
            get
            {
                // Appends the bytes of override parameter values 0, 1, 2 and 3 in that order. Each
                // value's width comes from the return type of GetAssignmentCommandParamterValue,
                // and the bytes are in the machine's byte order. Readers must split the array back
                // into four equal-width values in the same order.
                List<Byte> bytes = new List<byte>();
                bytes.AddRange(BitConverter.GetBytes(scene.OverrideParameters.GetAssignmentCommandParamterValue(0)));
                bytes.AddRange(BitConverter.GetBytes(scene.OverrideParameters.GetAssignmentCommandParamterValue(1)));
                bytes.AddRange(BitConverter.GetBytes(scene.OverrideParameters.GetAssignmentCommandParamterValue(2)));
                bytes.AddRange(BitConverter.GetBytes(scene.OverrideParameters.GetAssignmentCommandParamterValue(3)));
                return bytes.ToArray();
            }
        }

        /// <summary>
        /// IsOffScene
        /// </summary>
        public long IsOffScene
        {
            get
            {
                // IsOffScene is a method call while IsDaylightingScene below is a property. Both
                // are stored as 1 or 0 through Convert.ToUInt32.
                return Convert.ToUInt32(scene.IsOffScene());
            }
        }

        /// <summary>
        /// Check if IsDaylightingScene
        /// </summary>
        public long IsDaylightingScene
        {
            get
            {
                return Convert.ToUInt32((scene.IsDaylightingScene));
            }
        }

        /// <summary>
        /// Return scene attributes
        /// </summary>
        public long SceneAttributes
        {
            get
            {
                return scene.SceneAttribute;
            }
        }

        /// <summary>
        /// Return Icon
        /// </summary>
        public string Icon
        {
            get
            {
                return GetDefaultValue(scene.Icon);
            }
        }

        /// <summary>
        /// Return UseOverrideFade
        /// </summary>
        public long UseOverrideFade
        {
            get
            {
                // Convert.ToUInt32(false) is 0, so this field and UseOverrideDelay below are 0 for
                // every scene.
                return Convert.ToUInt32(false);
            }
        }

        /// <summary>
        /// Return UseOverrideDelay
        /// </summary>
        public long UseOverrideDelay
        {
            get
            {
                return Convert.ToUInt32(false);
            }
        }

        /// <summary>
        /// GuiDataForExtraction
        /// </summary>
        public Byte[] GuiDataForExtraction
        {
            get
            {
                // Layout: one leading byte from GetAssignmentParameterData, then two bytes per
                // override parameter giving its ParameterType. For example, three parameters give
                // 1 + 3 × 2 = 7 bytes.
                List<byte> bytes = new List<byte>();
                bytes.Add(scene.GetAssignmentParameterData());
                foreach(AssignmentCommandParameter acp in scene.OverrideParameters.GetReadOnlyAssignmentCommandParameters())
                {
                    // Each ParameterType is narrowed to UInt16, so only its low 16 bits survive,
                    // and it is written in the machine's byte order.
                    bytes.AddRange(BitConverter.GetBytes((UInt16)acp.ParameterType));
                }
                return bytes.ToArray();
            }
        }

        /// <summary>
        /// Return Xid
        /// </summary>
        public string Xid
        {
            get
            {
                // Like IntegrationId, this uses an explicit cast, so a scene that is not a
                // ProjectDomainObjectBase throws InvalidCastException here.
                return ((ProjectDomainObjectBase)scene).Xid;
            }
        }

        #region | Override Functions 

        /// <summary>
        /// Dispose the scene data object
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    scene = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }
        #endregion | Override Functions 

    }
}
