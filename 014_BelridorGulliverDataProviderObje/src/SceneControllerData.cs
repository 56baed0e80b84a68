/*
 * Exposes a scene controller as a name and stored numbers: its component numbers, its
 * communications master's ID, and a scene save option. The name and numbers come from the wrapped
 * controller. The save option does not come from the controller. It is read from the
 * application-wide preference store, so every SceneControllerData returns the same value at a
 * given moment.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the scene controller and contain all the mapped properties 
    /// </summary>
    public class SceneControllerData : DataObjectBase
    {
        #region | Private Members  |

        private SceneController sceneController;

        #endregion | Private Members  |

        /// <summary>
        /// SceneControllerData constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SceneControllerData(IDomainObject domainObject) : base(domainObject)
        {
            // Null for anything that is not a SceneController, which makes every controller-based
            // getter throw.
            this.sceneController = domainObject as SceneController;
        }

        /// <summary>
        /// Name of the scene controller
        /// </summary>
        public override string Name
        {
            get
            {
                // Overrides the base name with the controller's own GetName result, so stored
                // names follow that method rather than whatever the base would return.
                return sceneController.GetName();
            }
        }

        /// <summary>
        /// Device Component Number
        /// </summary>
        public long DeviceComponentNumber
        {
            get
            {
                return sceneController.CalculateComponentNumber();
            }
        }

        /// <summary>
        /// Communications Master Component Number
        /// </summary>
        public long CommunicationMasterComponentNumber
        {
            get
            {
                return sceneController.CalculateComponentNumberInCommunicationsMaster();
            }
        }

        /// <summary>
        /// Communications Master ID
        /// </summary>
        public long? CommunicationMasterDeviceID
        {
            get
            {
                return GetDefaultID(sceneController.CommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// Scene Save Mode
        /// </summary>
        public long? SceneSaveOption
        {
            get
            {
                // Reads the scene-save-mode preference in the General section from the shared
                // PreferenceManager singleton on each access. A preference change is therefore
                // picked up by the next read. Convert.ToUInt32 turns the returned value into an
                // unsigned number; a value it cannot convert makes this getter throw.
                return Convert.ToUInt32(Singleton<PreferenceManager>.Instance.GetPreferenceValue("General",
                    "GrafikEyeSceneSaveModeType"));
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Later calls are ignored once the base marks the object disposed. Only an explicit
            // Dispose clears the controller reference, and the base is disposed once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    sceneController = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions  |
    }
}
