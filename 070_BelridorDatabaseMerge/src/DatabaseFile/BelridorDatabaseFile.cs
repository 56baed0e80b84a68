/*
 * Describes a database file by its full path and its bare file name, and lists the supported file
 * extensions alongside it.
 */
using System.IO;

namespace Belridor.DatabaseMerge.DatabaseFile
{
    /// <summary>
    /// Whenever we add files to this enum to support new file formats we need to make sure the
    /// XML read-write migration process does not get messed up.
    /// </summary>
    public enum FileExtension
    {
        TELNERIA,
        LUTX,
        Q
    }

    public class BelridorDatabaseFile
    {
        public string AbsoluteFileName { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Static, so one value is shared by every instance.
        /// </summary>
        public static FileExtension CurrentFileExtension { get; set; }
        
        public BelridorDatabaseFile(string name)
	    {
            AbsoluteFileName = name;
            // Computed once here, for example "a.lutx" from a full path ending in that name;
            // setting AbsoluteFileName later does not update it.
            FileName = Path.GetFileName(AbsoluteFileName);
        }
    }
}
