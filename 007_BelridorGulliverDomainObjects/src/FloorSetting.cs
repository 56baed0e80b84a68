/*
 * Holds a floor height that is read from and written to the FloorHeight database column, which
 * stores it as an integer. IntializeFromDatabase and WriteProperties convert in opposite
 * directions with the same argument 3. CreateDefaultFloorSetting supplies 9.0 when there is no
 * stored value.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The <c>FloorSetting</c> class. 
    /// </summary>
    public class FloorSetting
    {
          #region Constants

        private const double DefaultHeight = 9.0;

        #endregion Constants

        /// <summary>
        /// Gets or Sets the <c>Height</c> attribute.
        /// </summary>
        internal double Height
        {
            get;set;
        }

          
          #region Constructor

    	/// <summary>
    	/// Initializes a new instance of the <see cref="FloorSetting"/> class.
    	/// </summary>
    	private FloorSetting()
    	{
    	}

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Function to create floor setting from the reader
        /// </summary>
        /// <param name="reader">data reader</param>
        /// <returns>floor reference</returns>
        internal static FloorSetting IntializeFromDatabase (IBelridorDataReader reader)
        {
        	// Returns null rather than a default when FloorHeight is null, so callers must check
        	// for null and can fall back to CreateDefaultFloorSetting.
        	FloorSetting floorSetting = null;
        	if (!reader.IsNull ("FloorHeight"))
        	{
        		var height = DomainUtilityFunctions.GetDouble (reader.GetInt32("FloorHeight").Value, 3);
                                                        
        		floorSetting = new FloorSetting { Height = height };
        	}
        	return floorSetting;
        }

        internal void WriteProperties (IWriter writer)
        {
             // Keep the 3 in step with IntializeFromDatabase, because that method turns the stored
             // integer back into Height using the same argument.
             writer.Write ("FloorHeight", new int?(DomainUtilityFunctions.GetInteger (Height, 3)));
        }

        internal static FloorSetting CreateDefaultFloorSetting ()
        {
            return new FloorSetting { Height = DefaultHeight };
        }

        #endregion Public methods
    }
}
