using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Defines the interface for an object that performs a sql conversion execution on a <see cref="IDBConversionInformation"/>.
    /// </summary>
    public interface IConversionScriptProcessor
    {
        /// <summary>
        /// Processes the sql resource script, including a single transaction commit if transactions are enabled.
        /// </summary>
        /// <param name="sqlConversionInformation">The information required to process the conversion.</param>
        /// <param name="resourcePath">The resource path of the sql resource file to execute.</param>
        /// <param name="sqlParameters">Optional parameters that needs to be provided to conversion sql execution</param>
        void ProcessResourceScript(IDBConversionInformation sqlConversionInformation, string resourcePath, params KeyValuePair<string, object>[] sqlParameters);
        /// <summary>
        /// Processes the sql resource script, including a single transaction commit if transactions are enabled.
        /// </summary>
        /// <param name="sqlConversionInformation">The information required to process the conversion.</param>
        /// <param name="resourcePath">The resource path of the sql resource file to execute.</param>
        /// <param name="sqlParameters">Optional parameters that needs to be provided to conversion sql execution</param>
        bool ProcessResourceScriptWithReturn(IDBConversionInformation sqlConversionInformation, string resourcePath, 
                                                params KeyValuePair<string, object>[] sqlParameters);
        
        /// <summary>
        /// Processes the sql resource script with a separate connection with MARS disabled.
        /// </summary>
        void ProcessResourceScriptWithMARSDisabledConnection(IDBConversionInformation sqlConversionInformation, string resourcePath, 
                                                                params KeyValuePair<string, object>[] sqlParameters);
    }
}
