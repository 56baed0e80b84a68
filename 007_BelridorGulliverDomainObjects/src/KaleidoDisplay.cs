/*
 * Abstract base for displays whose shown name is either an override or a localized string from a
 * name key.
 */
using System;
using System.Data;
using System.Text;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Interfaces;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class KaleidoDisplay : ProjectDomainObjectBase
    {
        protected string _overrideName = "";

        protected KaleidoDisplay(): base()
        {
            ObjectType = ObjectType.KaleidoDisplay;
        }

        #region Properties
        public uint KaleidoDisplayID { get; set; }
        public I18NStringKey NameStringKey { get; set; }
        public new string Name
        {
            get
            {
                // The name is resolved on every read, so changes to NameStringKey or the display
                // language are reflected unless an override is set.
                return CalculateKaleidoDisplayName(_overrideName, NameStringKey);
            }
        }
        #endregion

        #region Constructors
        protected KaleidoDisplay(ObjectType objectType, uint kaleidoDisplayID, string overrideName, I18NStringKey nameStringKey, Project belridorParent)
            : base(objectType, CalculateKaleidoDisplayName(overrideName, nameStringKey), belridorParent)
        {
            KaleidoDisplayID = kaleidoDisplayID;
            _overrideName = overrideName;
            NameStringKey = nameStringKey;
        }

        private static string CalculateKaleidoDisplayName(string overrideName, I18NStringKey nameStringKey)
        {
            String returnValue;
            // A null or empty override selects the localized name.
            if (String.IsNullOrEmpty(overrideName))
            {
                try
                {
                    returnValue = VisualIdManager.GetManager().GetString(nameStringKey);
                }
                catch (InvalidStringKeyException)
                {
                    returnValue = VisualIdManager.GetManager().GetString(I18NStringKey.Parse(IDString.KaleidoDisplay.KaleidoDisplay));
                }
            }
            else
            {
                return overrideName;
            }

            return returnValue;
        }
        #endregion
    }
}
