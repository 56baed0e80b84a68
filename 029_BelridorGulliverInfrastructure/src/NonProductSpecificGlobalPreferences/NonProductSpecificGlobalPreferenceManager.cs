/*
 * Keeps user preferences that are not tied to a product as one indented JSON file per
 * NonProductSpecificGlobalPreferenceType member, named after the member, in a shared
 * application-data folder. Each enum member must carry
 * NonProductSpecificGlobalPreferenceInfoAttribute, which gives both the exact value type used for
 * type checks and deserialization and the default value. Reads and writes are serialized by a
 * named Mutex built from the folder path, so every process using the same folder shares the lock.
 * Reading falls back to the default when the file is missing, unreadable or deserializes to null.
 * A successful write raises PropertyChanged with the member name.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using System.ComponentModel;
using System.IO;
using Newtonsoft.Json;
namespace Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;

/// <summary>
/// Specifies an default value for a non product specific gobal preference types.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal class NonProductSpecificGlobalPreferenceInfoAttribute : Attribute
{
    /// <summary>
    /// Gets the type.
    /// </summary>
    public Type Type { get; }

    /// <summary>
    /// Gets the default value.
    /// </summary>
    public object DefaultValue { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="NonProductSpecificGlobalPreferenceInfoAttribute"/> class.
    /// </summary>
    /// <param name="type">the non product specific global preference type.</param>
    /// <param name="defaultValue">the default value</param>
    public NonProductSpecificGlobalPreferenceInfoAttribute(Type type, object defaultValue)
    {
        // Type must equal the runtime type of every value passed to SetPreferenceValue, and it is
        // also the type the stored JSON is deserialized to.
        this.Type = type;
        // Returned by GetPreferenceValue whenever no stored value can be read.
        this.DefaultValue = defaultValue;
    }
}

/// <summary>
/// Defines the methods to manage non product specific global preferences.
/// </summary>
/// <seealso cref="Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences.INonProductSpecificGlobalPreferenceManager" />
[BelridorLogging]
public class NonProductSpecificGlobalPreferenceManager : INonProductSpecificGlobalPreferenceManager, INotifyPropertyChanged
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    private readonly string nonProductSpecificGlobalPreferencesDirectoryPath;

    private const string nonProductSpecificGlobalPreferencesDirName = "NonProductSpecificGlobalPreferences";

    private readonly Mutex mutex;

    /// <summary>
    /// Occurs when the template's non product specific global preference property changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="NonProductSpecificGlobalPreferenceManager"/> class.
    /// </summary>
    public NonProductSpecificGlobalPreferenceManager()
    {
        this.nonProductSpecificGlobalPreferencesDirectoryPath = Path.Combine(
            GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData,
            nonProductSpecificGlobalPreferencesDirName);

        // Windows reserves the backslash in mutex names for the Global\ and Local\ prefixes, so
        // the backslashes in the path are replaced with forward slashes. Every process using the
        // same folder then opens the same mutex. Elsewhere a path is no valid mutex name, so the
        // mutex is the process's own.
        this.mutex = new (false, OperatingSystem.IsWindows() ? this.nonProductSpecificGlobalPreferencesDirectoryPath.Replace("\\", "/") : null);

        if (!Directory.Exists(this.nonProductSpecificGlobalPreferencesDirectoryPath))
        {
            try
            {
                // A failure is only logged. Later writes to the missing folder will fail and be
                // logged by SetPreferenceValue.
                Directory.CreateDirectory(this.nonProductSpecificGlobalPreferencesDirectoryPath);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error occurred while creating the directory to store non-product-specific global preferences.");
            }
        }
    }

    /// <summary>
    /// Gets the value of specified non product specific preference.
    /// </summary>
    /// <param name="type">The non-product-specific preference type.</param>
    /// <returns>
    /// A <see cref="object"/> that represents the preference value if available, else the default value for the given preference type.
    /// </returns>
    public object GetPreferenceValue(NonProductSpecificGlobalPreferenceType type)
    {
        string filePath = this.GetPreferenceFilePath(type);

        bool isMutexOwned = false;
        if (File.Exists(filePath))
        {
            try
            {
                // Waits with no timeout, so a reader blocks for as long as another process holds
                // the mutex.
                isMutexOwned = this.mutex.WaitOne();

                // A file whose JSON deserializes to null, such as the literal null, also yields
                // the default.
                return this.RetrievePreferenceValueFromFile(filePath, type) ??
                    GetAttribute(type).DefaultValue;
            }
            catch (Exception ex)
            {
                // Read or parse errors are logged, and control falls through to return the default
                // value.
                Log.LogError(ex, "Error occurred while fetching non product specific global preference: {PreferenceType}", type);
            }
            finally
            {
                if (isMutexOwned)
                {
                    this.mutex.ReleaseMutex();
                }
            }
        }

        return GetAttribute(type).DefaultValue;
    }

    /// <summary>
    /// Sets the value of specified non product specific preference.
    /// </summary>
    /// <param name="type">The non-product-specific preference type.</param>
    /// <param name="value">An object that contains the preference value.</param>
    /// <exception cref="InvalidOperationException">Invalid non product specific global preference value type.</exception>
    public void SetPreferenceValue(NonProductSpecificGlobalPreferenceType type, object value)
    {
        Type preferenceValueType = GetAttribute(type).Type;
        // The type match is exact, so a subclass instance, or a long where int is declared, is
        // rejected. A null value throws a NullReferenceException here.
        if (value.GetType() != preferenceValueType)
        {
            throw new InvalidOperationException($"Invalid non product specific global preference value type. Expected {preferenceValueType}.");
        }

        string filePath = this.GetPreferenceFilePath(type);

        bool isMutexOwned = false;
        bool valueChanged = false;

        try
        {
            isMutexOwned = this.mutex.WaitOne();

            string serializedValue = JsonConvert.SerializeObject(value, Formatting.Indented);
            // Overwrites the whole file. A failed write is logged rather than thrown, and then no
            // PropertyChanged is raised.
            File.WriteAllText(filePath, serializedValue);

            valueChanged = true;
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Error occurred while setting non product specific global preference: {PreferenceType}", type);
        }
        finally
        {
            if (isMutexOwned)
            {
                this.mutex.ReleaseMutex();
            }
        }

        if (valueChanged)
        {
            // Raised after the mutex is released, whenever the write succeeded, even if the stored
            // value was the same as before.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(type.ToString()));
        }
    }

    private object RetrievePreferenceValueFromFile(string filePath, NonProductSpecificGlobalPreferenceType type)
    {
        string serializedValue = File.ReadAllText(filePath);
        Type preferenceValueType = GetAttribute(type).Type;

        return JsonConvert.DeserializeObject(serializedValue, preferenceValueType);
    }

    private string GetPreferenceFilePath(NonProductSpecificGlobalPreferenceType type)
    {
        // The file name comes from the enum member name; for example, a member named Theme maps to
        // Theme.json. Renaming a member therefore loses its stored value, and the default is
        // returned.
        return Path.Combine(this.nonProductSpecificGlobalPreferencesDirectoryPath, $"{type}.json");
    }

    private static NonProductSpecificGlobalPreferenceInfoAttribute GetAttribute(
        NonProductSpecificGlobalPreferenceType type)
    {
        // Both [0] indexes require a named enum member with the attribute. An undefined numeric
        // value, whose ToString gives digits, or a member without the attribute throws
        // IndexOutOfRangeException.
        return (NonProductSpecificGlobalPreferenceInfoAttribute)typeof(
            NonProductSpecificGlobalPreferenceType).GetMember(type.ToString())[0]
            .GetCustomAttributes(typeof(NonProductSpecificGlobalPreferenceInfoAttribute), false)[0];
    }
}
