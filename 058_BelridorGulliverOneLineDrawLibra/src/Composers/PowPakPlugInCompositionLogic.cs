/*
 * Gives a plug-in pow pak no base symbol name and at most one placed part, a reference text. The
 * text follows the same wireless rule as the standalone pack.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class PowPakPlugInCompositionLogic : DeviceCompositionLogic
    {
        #region Constants
        private const string RefText = "Ref Text";
        #endregion

        #region Constructor

        public PowPakPlugInCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Gets all subcomponents for this component.
        /// </summary>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            IOneLineDevice deviceOneLine = oneLineItem.GetObjectOfType<IOneLineDevice>();
            List<ComponentLocation> list = new List<ComponentLocation>();
            // With a wired link, or with hidden RF sensors while the report check returns false,
            // the returned list is empty.
            if (deviceOneLine.Link.LinkType.IsWirelessLinkConnection())
            {
                if (deviceOneLine.HiddenRFSensorCount == 0 ||
                    OneLineUtils.IsWirelessSensorsVisibleInReport())
                {
                    // The text sits at a fixed offset kept in this class rather than a shared
                    // OneLineDrawingConstants point.
                    ComponentLocation component = AddComponent(model, RefText, new Point(1.215, 0.45));
                    list.Add(component);
                }
            }
            return list.AsReadOnly();
        }

        #endregion

        #region Protected Methods

        protected override string GetBaseComponentName()
        {
            return string.Empty;
        }

        #endregion
    }
}
