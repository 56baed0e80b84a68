/*
 * Static helpers for database conversions: script resources are handed to the conversion's
 * ScriptProcessor, and conversion steps in separate assemblies are invoked by reflection.
 * ExecuteConversionMethod goes through GetConversionMethod and GetTypeFromAssembly, which finds
 * and loads the assembly. It then calls UpdateProductInfoForConversionAssembly to give that
 * assembly's infrastructure types the host's configuration file, product type, application id and
 * I18N product info. Only after that is the static method invoked. ProjectConversionContext is
 * process-wide static state that only this assembly can set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    [BelridorLogging]
    static class ConversionUtilities
    {
        private static Microsoft.Extensions.Logging.ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Constant

        /// <summary>
        /// Stripped of ".dll" when compared with referenced assembly names, and used whole when
        /// building load paths beside the conversion assembly.
        /// </summary>
        private const String InfrastructureAssemblyName = "Belridor.Gulliver.Infrastructure.dll";

        /// <summary>
        /// These full type names are looked up by reflection in the loaded assemblies; a name that
        /// does not match yields null, and the dependent step is skipped or fails.
        /// </summary>
        private const String I18NManagerClassFullName = "Belridor.Gulliver.Infrastructure.I18N.I18NManager";

        private const String GulliverConfigurationClassFullName = "Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration";

        private const String ConfigurationBaseClassFullName = "Belridor.Gulliver.CoreInfrastructure.Configuration.ConfigurationBase";

        private const String SetProductInfoMethodName = "SetProductInfo";

        private const String SetProductTypeMethodName = "SetProductType";

        private const String CurrentApplicationIdPropertyName = "CurrentApplicationId";

        private const String ConfigAgentClassFullName = "Belridor.Gulliver.CoreInfrastructure.Configuration.ConfigAgent";

        /// <summary>
        /// Private field names written by reflection. If they do not match the fields of the loaded
        /// types, GetField returns null and the following SetValue throws NullReferenceException.
        /// </summary>
        private const String ConfigFilePathFieldName = "configFilePath";

        private const String ConfigurationAgentFieldName = "configurationAgent";

        private const string configurationFileFieldName = "configurationFile";

        private const string InfoObjectsAssemblyName = "Belridor.Gulliver.InfoObjects.dll";

        private const String CoreInfrastructureAssemblyName = "Belridor.Gulliver.CoreInfrastructure.dll";

        #endregion

        #region Properties

        /// <summary>
        /// One value shared by every conversion in the process until it is set again.
        /// </summary>
        private static ProjectConversionContext projectConversionContext;

        public static ProjectConversionContext ProjectConversionContext
        {
            get
            {
                return projectConversionContext;
            }
            internal set
            {
                projectConversionContext = value;
            }
        }

        #endregion

        /// <summary>
        /// Reads in the given conversion script resource and executes it on the DB
        /// </summary>
        /// <param name="dbConversionInformation">conversion information holding the script processor</param>
        /// <param name="resourcePath">path to the script resource</param>
        /// <param name="sqlParameters">sqlParameters to be used in the script. use @PARAMETERTNAME to reference
        /// the param in the script</param>
        internal static void ExecuteResourceAsScript(IDBConversionInformation dbConversionInformation, string resourcePath, params KeyValuePair<string, object>[] sqlParameters)
        {
            // Passes the conversion information itself to its own ScriptProcessor, along with the
            // resource path and named parameters.
            dbConversionInformation.ScriptProcessor.ProcessResourceScript(dbConversionInformation,resourcePath, sqlParameters);
        }

        internal static void ExecuteResourceAsScriptWithMARSDisabledConnection(IDBConversionInformation dbConversionInformation, string resourcePath, params KeyValuePair<string, object>[] sqlParameters)
        {
            // Same as ExecuteResourceAsScript, but asks the processor to use a connection with
            // Multiple Active Result Sets disabled.
            dbConversionInformation.ScriptProcessor.ProcessResourceScriptWithMARSDisabledConnection(dbConversionInformation, resourcePath, sqlParameters);
        }

        internal static bool ExecuteResourceAsScriptWithReturn(IDBConversionInformation dbConversionInformation, string resourcePath, params KeyValuePair<string, object>[] sqlParameters)
        {
            // Returns the processor's boolean result unchanged.
            return dbConversionInformation.ScriptProcessor.ProcessResourceScriptWithReturn(dbConversionInformation, resourcePath, sqlParameters);
        }

        /// <summary>
        /// Gets a method of a given Class in an assembly.
        /// </summary>
        /// <param name="assemblyPath">Path to assembly</param>
        /// <param name="className">Class Name +NameSpace</param>
        /// <param name="functionName">Method Name</param>
        /// <returns>the method info</returns>
        internal static MethodInfo GetConversionMethod(string assemblyPath, string className, string functionName)
        {
            // GetMethod by name finds public methods only and throws AmbiguousMatchException if
            // the name is overloaded.
            return GetTypeFromAssembly(assemblyPath, className).GetMethod(functionName);            
        }

        internal static void ExecuteConversionMethod(string assemblyPath, string className, string functionName, object[] parameters)
        {
            // Every call loads the assembly through GetTypeFromAssembly and configures it again
            // before the method runs.
            MethodInfo methodInfo = GetConversionMethod(assemblyPath, className, functionName);
            string configFilePath = GulliverConfiguration.Instance.ConfigAgent.ConfigFilePath;

            try
            {
                // A null target means the conversion method must be static; parameters must match
                // its signature.
                methodInfo.Invoke(null, parameters);
            }
            catch (TargetInvocationException tiex)
            {
                // Reflection wraps whatever the conversion throws. Both the wrapper and the inner
                // exception are logged, then the inner one is rethrown so callers receive the
                // conversion's own exception type.
                Log.LogError(tiex);
                Log.LogError(tiex.InnerException);
                //Throw the inner exception
                throw (tiex.InnerException);
            }
        }

        private static void UpdateProductInfoForConversionAssembly(Assembly conversionAssembly)
        {
            Assembly conversionInfrastructureAssembly = null;
            Assembly conversionInfoObjectAssembly = null;
            Assembly conversionGulliverCoreInfrastructureAssembly = null;
            // If the conversion assembly is the infrastructure assembly itself, it is used
            // directly, and the core assembly is found among its references further down; names
            // are compared case-insensitively.
            if (conversionAssembly.GetName().Name.Equals(Path.GetFileNameWithoutExtension(InfrastructureAssemblyName), StringComparison.OrdinalIgnoreCase))
            {
                conversionInfrastructureAssembly = conversionAssembly;
            }
            else
            {
                foreach (var reference in conversionAssembly.GetReferencedAssemblies())
                {
                    if (reference.Name.Equals(Path.GetFileNameWithoutExtension(InfrastructureAssemblyName), StringComparison.OrdinalIgnoreCase))
                    {
                        // Dependencies are loaded from the folder of the conversion assembly, not
                        // from the host's folder.
                        conversionInfrastructureAssembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(conversionAssembly.Location), InfrastructureAssemblyName));
                    }
                    else if (reference.Name.Equals(Path.GetFileNameWithoutExtension(InfoObjectsAssemblyName), StringComparison.OrdinalIgnoreCase))
                    {
                        conversionInfoObjectAssembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(conversionAssembly.Location), InfoObjectsAssemblyName));
                    }
                    else if (reference.Name.Equals(Path.GetFileNameWithoutExtension(CoreInfrastructureAssemblyName), StringComparison.OrdinalIgnoreCase))
                    {
                        conversionGulliverCoreInfrastructureAssembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(conversionAssembly.Location), CoreInfrastructureAssemblyName));
                    }

                    // The scan stops as soon as all three assemblies are found.
                    if (conversionInfrastructureAssembly != null && conversionInfoObjectAssembly != null && conversionGulliverCoreInfrastructureAssembly != null)
                    {
                        break;
                    }
                }
            }

            if (conversionInfrastructureAssembly != null && conversionGulliverCoreInfrastructureAssembly == null)
            {
                foreach (var reference in conversionInfrastructureAssembly.GetReferencedAssemblies())
                {
                    if (reference.Name.Equals(Path.GetFileNameWithoutExtension(CoreInfrastructureAssemblyName), StringComparison.OrdinalIgnoreCase))
                    {
                        conversionGulliverCoreInfrastructureAssembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(conversionInfrastructureAssembly.Location), CoreInfrastructureAssemblyName));
                        break;
                    }
                }
            }

            if (conversionInfrastructureAssembly != null)
            {
                var conversionGulliverConfigurationType = conversionInfrastructureAssembly.GetType(GulliverConfigurationClassFullName);
                Type configurationBaseType = conversionGulliverCoreInfrastructureAssembly != null ? conversionGulliverCoreInfrastructureAssembly.GetType(ConfigurationBaseClassFullName) : null;
                // Without the configuration class, the configuration steps are skipped, but I18N
                // product info below is still set.
                if (conversionGulliverConfigurationType != null && conversionGulliverCoreInfrastructureAssembly != null)
                {
                    // Initialize ConfigAgent instance for the conversion assembly
                    var conversionConfigAgent = conversionGulliverCoreInfrastructureAssembly
                        .GetType(ConfigAgentClassFullName).GetConstructor(Type.EmptyTypes)
                        .Invoke(null);
                    // The configuration instance stays null if the type has no public static
                    // Instance property or that property returns null.
                    object conversionConfigurationInstance = null;
                    PropertyInfo instanceProperty = conversionGulliverConfigurationType.GetProperty("Instance",BindingFlags.Public| BindingFlags.Static);
                    if (instanceProperty != null)
                    {
                        conversionConfigurationInstance = instanceProperty.GetValue(null, null);
                    }

                    // The host's configuration file path and configuration file are copied into
                    // the new agent so that the conversion reads the same configuration as the
                    // host.
                    conversionConfigAgent.GetType()
                       .GetField(ConfigFilePathFieldName,BindingFlags.NonPublic| BindingFlags.Instance)
                       .SetValue(conversionConfigAgent, GulliverConfiguration.Instance.ConfigAgent.ConfigFilePath);
                    conversionConfigAgent.GetType()
                        .GetField(configurationFileFieldName, BindingFlags.NonPublic | BindingFlags.Instance)
                        .SetValue(conversionConfigAgent, GulliverConfiguration.Instance.ConfigAgent.ConfigurationFile);
                    // With no instance, the agent goes into the configuration class's private
                    // static field; otherwise it goes into the public instance field declared on
                    // the configuration base type.
                    if (conversionConfigurationInstance == null)
                    {
                        conversionGulliverConfigurationType.GetField(ConfigurationAgentFieldName, BindingFlags.Static| BindingFlags.NonPublic)
                            .SetValue(null, conversionConfigAgent);
                    }
                    else
                    {
                        configurationBaseType.GetField(ConfigurationAgentFieldName)
                            .SetValue(conversionConfigurationInstance, conversionConfigAgent);
                    }

                    // Set Product Type for conversion assembly
                    MethodInfo setProductTypeMethod = conversionGulliverConfigurationType.GetMethod(SetProductTypeMethodName);
                    // Optional step: skipped when the loaded configuration class has no
                    // SetProductType method.
                    if (setProductTypeMethod != null)
                    {
                        setProductTypeMethod.Invoke(conversionConfigurationInstance,new object[] {GulliverConfiguration.Instance.ProductType });
                    }

                    // Set Current Application Id for conversion assembly
                    PropertyInfo currentApplicationIdProperty = conversionGulliverConfigurationType.GetProperty(CurrentApplicationIdPropertyName);
                    if (currentApplicationIdProperty != null)
                    {
                        // The host's current application id is looked up by name in the property's
                        // type. If that type has no member of that name, the id is mapped with
                        // GetBackwardCompatibleGulliverApplicationId; otherwise
                        // GetVersionSpecificApplicationId is used, in both cases keyed by the
                        // infrastructure assembly's version.
                        if (currentApplicationIdProperty.PropertyType.GetMember(GulliverConfiguration.Instance.CurrentApplicationId.ToString()).Count() == 0)
                        {
                            currentApplicationIdProperty.SetValue(conversionConfigurationInstance,
                                GulliverConfiguration.Instance.CurrentApplicationId.GetBackwardCompatibleGulliverApplicationId(conversionInfrastructureAssembly.GetName().Version));
                        }
                        else
                        {
                            currentApplicationIdProperty.SetValue(conversionConfigurationInstance,
                                GulliverConfiguration.Instance.CurrentApplicationId.GetVersionSpecificApplicationId(conversionInfrastructureAssembly.GetName().Version));
                        }
                    }
                }

                // Set Product Info for conversion assembly
                var conversionI18NType = conversionInfrastructureAssembly.GetType(I18NManagerClassFullName);
                if (conversionI18NType != null)
                {
                    MethodInfo setProductInfoMethod = conversionI18NType.GetMethod(SetProductInfoMethodName);
                    if (setProductInfoMethod != null)
                    {
                        setProductInfoMethod.Invoke(null,
                            new object[]
                                {GulliverConfiguration.Instance.ProductType, GulliverConfiguration.Instance.ProductTypeAsString});
                    }
                }
            }
        }

        internal static Type GetTypeFromAssembly(string assemblyPath, string className)
        {
            // The assembly is looked for first beside the executing assembly; if assemblyPath is
            // absolute, Path.Combine returns it unchanged.
            string mutableAssemblyPath = Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName,
                assemblyPath);

            if (!File.Exists(mutableAssemblyPath))
            {
                // Falls back to the application data directory when the file is not beside the
                // executing assembly; a file missing from both places makes LoadFrom throw.
                mutableAssemblyPath = Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, assemblyPath);
            }

            Assembly convertorAssembly = Assembly.LoadFrom(mutableAssemblyPath);

            // Configuration happens before any type is returned, so conversion code never runs
            // with the loaded assembly left unconfigured.
            UpdateProductInfoForConversionAssembly(convertorAssembly);

            // This GetType overload returns null when className is not found, and
            // GetConversionMethod then has no type to search.
            return convertorAssembly.GetType(className);
        }

    }
}
