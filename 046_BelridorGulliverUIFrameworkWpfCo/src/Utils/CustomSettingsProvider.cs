/*
 * Keeps user-scoped application settings in one XML file in the application data folder instead of
 * the default per-version config location. The settings runtime calls GetPropertyValues, which on
 * first use reads the whole file into SettingsDictionary, and SetPropertyValues, which replaces
 * one group's entries in that dictionary and then rewrites the file. Each group is keyed by
 * GetSettingsKey and stored as one child element of the userSettings element, with one setting
 * element per property that carries name and serializeAs attributes and the value as text. The
 * dictionary is the state both paths share, and it is never reloaded from disk after the first
 * read.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    /// <summary>
    /// A custom settings provider that will abandon the ugly default filenames and
    /// use own one. However this class is customized for one specific project since you can
    /// provide all names and paths statically.
    /// </summary>
    [BelridorLogging]
    internal class CustomSettingsProvider : SettingsProvider
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region const

        /// <summary>
        /// Element and attribute names of the XML file: a configuration root, one userSettings
        /// element, and setting elements under each group element.
        /// </summary>
        private const string
            NAME = "Name",
            SerializeAs = "serializeAs",
            Configuration = "configuration",
            UserSetting = "userSettings",
            Setting = "setting";

        private const string UserConfigFileName = "user.config";

        #endregion const

        #region Member Variables

        /// <summary>
        /// Set before the first load, so the file is read at most once for each provider instance.
        /// </summary>
        private bool isLoaded;
        private string userConfigPath;

        #endregion Member Variables
        #region "Properties"

        /// <summary>
        /// Maps the XML-encoded group key to that group's settings in file order;
        /// LoadValuesFromFile fills it and SetPropertyValues replaces one key at a time.
        /// </summary>
        private Dictionary<string, List<SettingStruct>> SettingsDictionary { get; set; }

        #endregion "Properties"

        #region CustomSettingsProvider()

        /// <summary>
        /// Construct new CustomSettingsProvider
        /// </summary>
        public CustomSettingsProvider()
        {
            SettingsDictionary = new Dictionary<string, List<SettingStruct>>();
        }

        #endregion CustomSettingsProvider()

        #region Member Functions

        /// <summary>
        /// Set name to a proper value.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="config"></param>
        public override void Initialize(string name, NameValueCollection config)
        {
            // The name passed in is ignored, and the provider registers under ApplicationName
            // instead.
            base.Initialize(this.ApplicationName, config);
        }

        public override string ApplicationName
        {
            // Resolves to the manifest module name of the assembly that holds this provider, such
            // as a file name ending in .dll; the setter discards any assignment, so the value
            // never changes.
            get { return Assembly.GetExecutingAssembly().ManifestModule.Name; }
            set { }
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            // Loads lazily on the first read; later calls see only what is in memory, including
            // values written by SetPropertyValues.
            if (!this.isLoaded)
            {
                this.isLoaded = true;
                this.LoadValuesFromFile();
            }

            // On a dictionary, FirstOrDefault yields a default KeyValuePair with a null Key when
            // the group is absent, and the check below relies on that.
            var values = SettingsDictionary.FirstOrDefault(setting => setting.Key == GetSettingsKey(context));
            // Itterate through the settings to retrieve
            var settings = new SettingsPropertyValueCollection();
            if(values.Key != null)
            {
                foreach (SettingsProperty setting in collection)
                {
                    var value = new SettingsPropertyValue(setting);
                    value.IsDirty = false;

                    var type = this.GetType(setting.PropertyType.FullName);

                    // When the group exists, each requested property is looked up by name; a
                    // property with no stored entry is still added to the result, but no value is
                    // assigned to it.
                    var settingStruct = values.Value.FirstOrDefault(settingStruct => settingStruct.name == setting.Name);
                    if(settingStruct.name != null)
                    {
                        value.SerializedValue = settingStruct.value;
                        value.PropertyValue = GetObjectFromString(type, setting.SerializeAs, settingStruct.value);
                    }

                    settings.Add(value);
                }
            }
            else
            {
                // With no stored group, every property takes the default value declared on its
                // SettingsProperty.
                foreach (SettingsProperty setting in collection)
                {
                    var value = new SettingsPropertyValue(setting);
                    value.IsDirty = false;

                    value.SerializedValue = setting.DefaultValue;
                    value.PropertyValue = setting.DefaultValue;

                    settings.Add(value);
                }
            }
            return settings;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            if (!string.IsNullOrEmpty(GetSettingsKey(context)))
            {
                // Builds a new list for the group from the values being saved, so the previous
                // list for this key is replaced whole, not merged.
                List<SettingStruct> value = new List<SettingStruct>();

                foreach (SettingsPropertyValue settings in collection)
                {
                    // Each value is stored as its serialized text (its ToString text where that is
                    // not a string), with null stored as an empty string, and GetObjectFromString
                    // turns it back into an object on load.
                    SettingStruct entry = new SettingStruct()
                    {
                        value = settings.PropertyValue is null ? string.Empty : (settings.SerializedValue as string ?? settings.PropertyValue.ToString()),
                        name = settings.Name,
                        serializeAs = settings.Property.SerializeAs.ToString()
                    };

                    value.Add(entry);
                }

                if (!SettingsDictionary.ContainsKey(GetSettingsKey(context)))
                {
                    SettingsDictionary.Add(GetSettingsKey(context), value);
                }
                else
                {
                    SettingsDictionary[GetSettingsKey(context)] = value;
                }

                // Rewrites every group held in memory, not only this one, so the file matches the
                // dictionary for all of its groups.
                SaveValuesToFile();
            }
        }

        #endregion Member Functions

        #region Support Functions

        /// <summary>
        ///   Gets the path to the config file.
        /// </summary>
        /// <value>The path to the config file.</value>
        private string UserConfigPath
        {
            get
            {
                // Computed once and cached: user.config directly inside the AppDataDirectory of
                // GulliverCoreConfiguration.Instance.
                if (string.IsNullOrEmpty(userConfigPath))
                {
                    userConfigPath = Path.Combine(
                        GulliverCoreConfiguration.Instance.AppDataDirectory,
                        UserConfigFileName);
                }
                return userConfigPath;
            }
        }

        #region SerializationHelperFunctions

        /// <summary>
        /// Strings come back unchanged when they are null, empty or stored in String mode. Other
        /// types in String mode with non-empty text go through their TypeConverter with the
        /// invariant culture, so "42" for Int32 yields 42. Non-empty text in Xml mode goes through
        /// XmlSerializer. Any other combination, such as empty text for a non-string type or Binary
        /// mode, yields null.
        /// </summary>
        private object GetObjectFromString(Type type, SettingsSerializeAs serializeAs, string attValue)
        {
            if (type == typeof(String))
            {
                if (attValue == null || attValue.Length < 1 || serializeAs == SettingsSerializeAs.String)
                {
                    return attValue;
                }
            }
            if (attValue != null && attValue.Length >= 1 && serializeAs == SettingsSerializeAs.String)
            {
                var converter = TypeDescriptor.GetConverter(type);

                if (converter == null || !converter.CanConvertTo(typeof(String)) || !converter.CanConvertFrom(typeof(String)))
                {
                    throw new System.ArgumentException("");
                }
                else
                {
                    return converter.ConvertFromInvariantString((string)attValue);
                }
            }
            if (attValue != null && attValue.Length >= 1 && serializeAs == SettingsSerializeAs.Xml)
            {
                return new System.Xml.Serialization.XmlSerializer(type).Deserialize(new StringReader(attValue));
            }

            return null;
        }

        private Type GetType(string typeName)
        {
            // Type.GetType covers the core library and the calling assembly; after that, every
            // assembly loaded in the current domain is searched, and the result is null if none of
            // them defines the name.
            var type = Type.GetType(typeName);

            if (type != null) return type;

            foreach (var assemblyName in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assemblyName.GetType(typeName);
                if (type != null)
                    return type;
            }
            return null;
        }

        #endregion SerializationHelperFunctions

        #region SaveValuesToFile

        /// <summary>
        /// Writes a document that holds only an empty userSettings element under the configuration
        /// root, overwriting any file already at the path.
        /// </summary>
        private void CreateEmptyConfig()
        {
            var doc = new XDocument();
            var declaration = new XDeclaration("1.0", "utf-16", "true");
            var config = new XElement(Configuration);
            var userSettings = new XElement(UserSetting);

            config.Add(userSettings);
            doc.Add(config);
            doc.Declaration = declaration;
            doc.Save(this.UserConfigPath);
        }

        private void SaveValuesToFile()
        {
            if (!File.Exists(this.UserConfigPath))
            {
                this.CreateEmptyConfig();
            }

            // Reloads the file so that elements for groups absent from the dictionary are kept;
            // each group in memory has its old element removed by name and a newly built one
            // appended at the end.
            var doc = XDocument.Load(this.UserConfigPath);

            var userSetting = doc.Element(Configuration).Element(UserSetting);

            foreach (var entry in SettingsDictionary)
            {
                var node = userSetting.Elements().FirstOrDefault(e => e.Name == entry.Key);

                if (node != null)
                {
                    node.Remove();
                }

                var element = new XElement(entry.Key);

                foreach (var settingsPropertyValue in entry.Value)
                {
                    var setting = new XElement(Setting);

                    setting.Add(new XAttribute(NAME, settingsPropertyValue.name));
                    setting.Add(new XAttribute(SerializeAs, settingsPropertyValue.serializeAs));

                    setting.Value = settingsPropertyValue.value ?? string.Empty;

                    element.Add(setting);
                }

                userSetting.Add(element);
            }

            // Save failures are logged and swallowed, so callers of SetPropertyValues never see
            // them, and the values in memory stay as they were set.
            try
            {
                doc.Save(this.UserConfigPath);
            }
            catch (IOException ex) {
                Log.LogError(ex, "Failed to save User Configuration");
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Unknow error occured while saving User Configuration");
            }
        }

        #endregion SaveValuesToFile

        #region LoadValuesFromFile

        private void LoadValuesFromFile()
        {
            if (!File.Exists(this.UserConfigPath))
            {
                this.CreateEmptyConfig();
            }



            XDocument doc;
            try
            {
                doc = XDocument.Load(this.UserConfigPath);
            }
            catch (Exception)
            {
                // If the file is corrupt just delete it and start again with an empty one.
                try
                {
                    File.Delete(this.UserConfigPath);
                    this.CreateEmptyConfig();
                    doc = XDocument.Load(this.UserConfigPath);
                }
                catch(Exception)
                {
                    // If the recreated file cannot be read either, an empty document with no root
                    // is used, so the loop below is skipped and every group falls back to its
                    // defaults.
                    doc = new XDocument();
                }
            }

            if (doc.Root != null)
            {
                // Each child of userSettings becomes one group keyed by its element name; two
                // elements with the same name make Dictionary.Add throw.
                foreach (var element in doc.Element(Configuration).Element(UserSetting).Elements())
                {
                    var proppertyList = new List<SettingStruct>();

                    foreach (var setting in element.Elements(Setting))
                    {
                        // A setting with no name attribute gets an empty name, and one with no
                        // serializeAs attribute is treated as String.
                        var settingsPropertyValue = new SettingStruct()
                        {
                            name = setting.Attribute(NAME) is null ? string.Empty : setting.Attribute(NAME).Value,
                            serializeAs = setting.Attribute(SerializeAs) is null ? SettingsSerializeAs.String.ToString() : 
                                setting.Attribute(SerializeAs).Value,
                            value = setting.Value ?? string.Empty
                        };

                        proppertyList.Add(settingsPropertyValue);
                    }

                    SettingsDictionary.Add(element.Name.ToString(), proppertyList);
                }
            }
        }

        #endregion LoadValuesFromFile
        /// <summary>
        /// Joins the context's GroupName and SettingsKey and encodes the result as a valid XML
        /// name. For example, "My Group" with an empty SettingsKey becomes "My_x0020_Group",
        /// because a space is encoded as _x0020_.
        /// </summary>
        private string GetSettingsKey(SettingsContext context)
        {
            // grab the hash table from context
            return XmlConvert.EncodeName(context["GroupName"].ToString() + context["SettingsKey"].ToString());
        }
        #endregion Support Functions
    }
}
