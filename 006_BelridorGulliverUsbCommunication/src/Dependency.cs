/*
 * Holds one prerequisite as three read-only fields: its name, the kind of check it needs and a
 * message on how to satisfy it. The constructor is internal, so only this library creates
 * instances.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

/// <summary>Common Dependency.</summary>
public class Dependency
{
    #region Fields

    /// <summary>Represent the Dependency type.
    /// </summary>
    public readonly DependencyType DependencyType;

    /// <summary>Represent Dependency Name.</summary>
    public readonly string Name;

    /// <summary>Messange to explain what should be the corrective action for this dependency.</summary>
    public readonly string CorrectiveMessage;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="Dependency"/> class.
    /// Constructor to initialize the class members.
    /// </summary>
    /// <param name="name">Name of the dependency.</param>
    /// <param name="dependencyType">Type of the dependency.</param>
    /// <param name="correctiveMessage">Corrective message to resolve the dependency.</param>
    internal Dependency(string name, DependencyType dependencyType, string correctiveMessage)
    {
        // The name is the key the checker looks up: a package name for an installed-software
        // check, or a process name for a running-process check.
        Name = name;
        DependencyType = dependencyType;
        CorrectiveMessage = correctiveMessage;
    }

    #endregion
}
