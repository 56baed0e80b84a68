/*
 * Holds one icon's id, path and display string key, fixed at construction, plus a default flag
 * that stays false until a caller sets it.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.Icons
{
    /// <summary>
    /// This Class is to save the information for icon
    /// It contains icon Id, icon path and display name key.
    /// All the IconInfo objects are managed by IconManager object.
    /// </summary>
    public class IconInfo
    {
        /// <summary>
        /// The empty-string defaults are always replaced by the constructor arguments, so a null
        /// argument leaves Id or Path null.
        /// </summary>
        private string id = string.Empty;
        private string path = string.Empty;
        private I18NStringKey displayStringKey;
        private bool isDefaultIcon;

        public IconInfo(string iconId, string iconPath, I18NStringKey iconDisplayKey)
        {
            id = iconId;
            path = iconPath;
            displayStringKey = iconDisplayKey;
        }

        public string Id
        {
            get { return id; }
        }

        public string Path
        {
            get { return path; }
        }

        public I18NStringKey DisplayStringKey
        {
            get { return displayStringKey; }
        }

        /// <summary>
        /// The only mutable member; nothing in this class sets it.
        /// </summary>
        public bool IsDefaultIcon
        {
            get { return isDefaultIcon; }
            set { isDefaultIcon = value; }
        }
    }
}
