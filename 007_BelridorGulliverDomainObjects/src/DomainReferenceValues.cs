/*
 * Keeps one fixed count of default daylighting set points and a single shared instance of the
 * class. CreateDefaultSetPoints asks the given domain to add that many set point definitions.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class will give the reference values for all the integer constant value used in C# code base
    /// </summary>
    /// <remarks>
    /// This class is singleton because if more instance are allowed then the reference values will change at run time.
    /// </remarks>
    internal class DomainReferenceValues
    {
         #region Private Fields

        
        /// <summary>
        /// The field is static and nothing assigns to it after startup, so the count stays 1 for
        /// every instance and caller.
        /// </summary>
        static int numberOfDefaultDayLightingSetPoints = 1;
        #endregion

        #region Public Properties
         ///<summary>
        ///  Number of Default DayLight SetPoints
       ///</summary>
     static public int NumberOfDefaultDayLightingSetPoints
     {
       get { return numberOfDefaultDayLightingSetPoints; } 
      }

        #endregion



        #region Private Methods


         private DomainReferenceValues()
        {
           
        }
        #endregion



        #region Public Methods
        static DomainReferenceValues instance;
        ///<summary>
        /// Get the instance of the Singleton object.
        ///</summary>
        ///<returns>DomainReferenceValues</returns>
        public static DomainReferenceValues GetInstance()
        {
            // The instance is created on the first call and returned on later calls. The
            // constructor is private, so this is the only way to get an instance.
            if (instance == null)
                instance = new DomainReferenceValues();
            return instance;
        }

        /// <summary>
        /// Create default setpoints for the domain
        /// </summary>
        /// <param name="domain">Domain</param>
        public void CreateDefaultSetPoints(Domain domain)
        {
            // The loop calls AddNewDaylightingSetPointDefinition once for each default, which is
            // once with the current count of 1.
            for (int i = 0; i < numberOfDefaultDayLightingSetPoints; i++)
            {
                // Creating Default Daylighting SetPoints
                domain.AddNewDaylightingSetPointDefinition();

            }
        }

       

        #endregion


    }
}
