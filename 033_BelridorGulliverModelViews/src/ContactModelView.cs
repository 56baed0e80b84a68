/*
 * Edits one contact record (client, installer or engraving) for a project, keeping each field in a
 * private string that a property setter checks before storing and announcing it through
 * OnPropertyChanged. The constructor picks a preference group from the contact type and either
 * loads the fields from that group's project preferences or resets them to defaults. Save writes
 * them back to the same group, writing only values that differ from what is stored, and copies the
 * project name onto the open project. Preference reads and writes are skipped whenever
 * ProjectModelView reports no open project.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Text.RegularExpressions;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Validation is strict mainly for installers: most length and format checks in the setters run
/// only when IsInstaller is true, while ProjectName is always checked.
/// </summary>
public class ContactModelView : ModelViewBase
{
    #region Fields
    /// <summary>
    /// Fixed by the constructor; IsInstaller and IsClient read it to decide which fields are
    /// validated, loaded and saved.
    /// </summary>
    private ContactInformationType contactType;
    /// <summary>
    /// Preference group passed to every read and write, so all keys of one contact type live under
    /// one group.
    /// </summary>
    private string groupName = null;
    private string description = string.Empty;
    private string companyName = string.Empty;
    private string companyContactName = string.Empty;
    private string companyContactJobTitle = string.Empty;
    private string name = string.Empty;
    private string telephoneNumber = string.Empty;
    private string emergencyTelephoneNumber = string.Empty;
    private string cellphoneNumber = string.Empty;
    private string postalAddress = string.Empty;
    private string emailAddress = string.Empty;
    private string emergencyEmailAddress = string.Empty;
    private string url = string.Empty;
    private string projectName = string.Empty;
    private string notes = string.Empty;
    /// <summary>
    /// Description, notes and installer postal address are cut to these lengths in their setters
    /// before the exception is thrown.
    /// </summary>
    private const int maxDescriptionLength = 450;
    private const int maxNotesLength = 1000;
    private const int maxAddressLength = 255;
    /// <summary>
    /// Accepts 3 to 256 characters of any kind except line breaks, since '.' does not match a
    /// newline.
    /// </summary>
    private const string MaxLengthLimitForEmailAddress = "^.{3,256}$";
    #endregion



    /// <summary>
    /// Validation in the setters is not applied to loaded or reset values, because the constructor
    /// assigns the fields directly; only Name may go through its setter here.
    /// </summary>
    public ContactModelView(ContactInformationType contactType, bool load)
    {
        InitializeMyself();
        this.contactType = contactType;

        // Any type other than Client or Engraving, including Installer, falls to the default
        // installer group.
        switch (contactType)
        {
            case ContactInformationType.Client:
                groupName = "ClientInformation";
                break;

            case ContactInformationType.Engraving:
                groupName = "EngravingInformation";
                break;

            default:
                groupName = "InstallerInformation";
                break;
        }

        // With no open project every read returns null, so loaded fields hold null rather than an
        // empty string.
        if (load)
        {
            name = (string)ReadPreferenceValue("Name");
            postalAddress = (string)ReadPreferenceValue("PostalAddress");
            telephoneNumber = (string)ReadPreferenceValue("TelephoneNumber");
            cellphoneNumber = (string)ReadPreferenceValue("CellphoneNumber");
            emailAddress = (string)ReadPreferenceValue("EmailAddress");
            url = (string)ReadPreferenceValue("URL");
            if (IsClient || IsInstaller)
            {
                projectName = (string)ReadPreferenceValue("ProjectName");
            }

            if (IsInstaller)
            {
                notes = (string)ReadPreferenceValue("Notes");
                // This assignment uses the Name setter, so the installer rules run and a
                // PropertyChanged event is raised during construction.
                if (string.IsNullOrEmpty(Name))
                {
                    // Set Name field value to host logged in user name
                    Name = Environment.UserName;
                }
            }

            // Clients return here, so company fields keep their empty initial value and are never
            // loaded for them.
            if (IsClient)
            {
                description = (string)ReadPreferenceValue("Description");
                return;
            }

            // Reached by installers and engraving contacts; only installers go on to read the
            // contact person and emergency details.
            companyName = (string)ReadPreferenceValue("CompanyName");
            if (IsInstaller)
            {
                companyContactName = (string)ReadPreferenceValue("CompanyContactName");
                companyContactJobTitle = (string)ReadPreferenceValue("CompanyContactJobTitle");
                emergencyTelephoneNumber = (string)ReadPreferenceValue("EmergencyPhoneNumber");
                emergencyEmailAddress = (string)ReadPreferenceValue("EmergencyEmailDetails");
            }
            
        }
        else
        {
            description = string.Empty;
            companyName = string.Empty;
            companyContactName = string.Empty;
            companyContactJobTitle = string.Empty;
            name = string.Empty;
            notes = string.Empty;
            telephoneNumber = string.Empty;
            emergencyTelephoneNumber = string.Empty;
            cellphoneNumber = string.Empty;
            postalAddress = string.Empty;
            emailAddress = string.Empty;
            emergencyEmailAddress = string.Empty;
            url = string.Empty;
            // A fresh contact takes the localized text for a new project in the current culture as
            // its project name.
            projectName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NewProject, I18NManager.CurrentCulture);
        }
    }

    public ContactModelView(ContactInformationType contactType)
        : this(contactType, false)
    {
    }

    #region Properties

    public bool IsInstaller
    {
        get
        {
            return contactType == ContactInformationType.Installer;
        }
    }

    public bool IsClient
    {
        get
        {
            return contactType == ContactInformationType.Client;
        }
    }

    public string Name
    {
        set
        {
            // Assigning the current value does nothing: no validation, no event.
            if (name != value)
            {
                if (IsInstaller)
                {
                    // For installers the name must be 1 to 50 characters; an empty name fails the
                    // first pattern and raises DLCM0065.
                    ValidateStringWithRegex(value, I18NStringKey.DLCM0065, "^.+$");
                    ValidateStringWithRegex(value, I18NStringKey.DLCM0029, "^.{0,50}$");
                }

                name = value;
                OnPropertyChanged("Name");
            }
        }

        get
        {
            return name;
        }
    }

    /// <summary>
    /// Throws when the value has any character from Path.GetInvalidFileNameChars; a null value
    /// throws NullReferenceException from IndexOfAny.
    /// </summary>
    private static void ValidateStringForFileName(string propertyValue, I18NStringKey errorMessageStringKey)
    {
        string text = propertyValue;
        if (text.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
        {
            throw new PreValidationException(errorMessageStringKey);
        }
    }

    /// <summary>
    /// A null value throws NullReferenceException from ToString before any match is tried.
    /// </summary>
    private static void ValidateStringWithRegex(string propertyValue, I18NStringKey errorMessageStringKey, string regexPattern)
    {
        if (!Regex.IsMatch(propertyValue.ToString(), regexPattern))
        {
            throw new PreValidationException(errorMessageStringKey);
        }
    }

    public string ProjectName
    {
        set
        {
            // The checks run in order and the first failure throws, leaving the stored name
            // unchanged.
            if (projectName != value)
            {
                // Example: "My Project" passes all six; " Plan" fails the third rule because it
                // starts with whitespace; "v1.2" fails the fourth because dots and backslashes are
                // refused.
                ValidateStringWithRegex(value, I18NStringKey.DLCM0065, "^.+$");
                ValidateStringWithRegex(value, I18NStringKey.DLCM0066, "^[\\w\\p{P}\\s\\p{S}]*$");
                // Either at least two characters with non-whitespace at both ends, or a single
                // non-whitespace character.
                ValidateStringWithRegex(value, I18NStringKey.DLCM0067, "^\\S.*\\S$|^\\S$");
                ValidateStringWithRegex(value, I18NStringKey.DLCM0068, "^[^\\\\\\.]*$");
                ValidateStringWithRegex(value, I18NStringKey.DLCM0069, "^.{0,50}$");
                ValidateStringForFileName(value, I18NStringKey.CROS0018);
                projectName = value;
                OnPropertyChanged("ProjectName");
            }
        }

        get
        {
            return projectName;
        }
    }

    public string Description
    {
        set
        {
            if (description != value)
            {
                // Example: a 500-character value stores its first 450 characters and then throws
                // PFBP0004, so no PropertyChanged event is raised for the cut text.
                if (value.Length > maxDescriptionLength)
                {
                    description = value.Substring(0, maxDescriptionLength);
                    throw new PreValidationException(I18NStringKey.PFBP0004);
                }

                description = value;
                OnPropertyChanged("Description");
            }
        }

        get
        {
            return description;
        }
    }

    public string Notes
    {
        set
        {
            if (notes != value)
            {
                // Same cut-then-throw rule as Description, with a 1000-character limit and no
                // dependence on the contact type.
                if (value.Length > maxNotesLength)
                {
                    notes = value.Substring(0, maxNotesLength);
                    throw new PreValidationException(I18NStringKey.PFBP00014);
                }

                notes = value;
                OnPropertyChanged("Notes");
            }
        }

        get
        {
            return notes;
        }
    }

    public string CompanyName
    {
        set
        {
            if (companyName != value)
            {
                // Company name, contact name and job title are limited to 50 characters only for
                // installers; other types accept any length.
                if (IsInstaller)
                {
                    ValidateStringWithRegex(value, I18NStringKey.DLSE0073, "^.{0,50}$");
                }

                companyName = value;
                OnPropertyChanged("CompanyName");
            }
        }

        get
        {
            return companyName;
        }
    }

    public string CompanyContactName
    {
        set
        {
            if (companyContactName != value)
            {
                if (IsInstaller)
                {
                    ValidateStringWithRegex(value, I18NStringKey.KLOI0005, "^.{0,50}$");
                }

                companyContactName = value;
                OnPropertyChanged("CompanyContactName");
            }
        }

        get
        {
            return companyContactName;
        }
    }

    public string CompanyContactJobTitle
    {
        set
        {
            if (companyContactJobTitle != value)
            {
                if (IsInstaller)
                {
                    ValidateStringWithRegex(value, I18NStringKey.KLOI0005, "^.{0,50}$");
                }

                companyContactJobTitle = value;
                OnPropertyChanged("CompanyContactJobTitle");
            }
        }

        get
        {
            return companyContactJobTitle;
        }
    }

    public string PostalAddress
    {
        set
        {
            if (postalAddress != value)
            {
                // Only installer addresses are capped at 255 characters; the cut value is stored
                // without a PropertyChanged event before the exception.
                if (IsInstaller && value.Length > maxAddressLength)
                {
					postalAddress = value.Substring(0, maxAddressLength);
					throw new PreValidationException(I18NStringKey.PFBP00013);
                }

                postalAddress = value;
                OnPropertyChanged("PostalAddress");
            }
        }

        get
        {
            return postalAddress;
        }
    }

    public string TelephoneNumber
    {
        set
        {
            // Phone numbers get only a 50-character limit for installers; their content is not
            // checked.
            if (telephoneNumber != value)
            {
                if (IsInstaller)
                {
                    ValidateStringWithRegex(value, I18NStringKey.CHBT0734, "^.{0,50}$");
                }

                telephoneNumber = value;
                OnPropertyChanged("TelephoneNumber");
            }
        }

        get
        {
            return telephoneNumber;
        }
    }

    public string EmergencyTelephoneNumber
    {
        set
        {
            if (emergencyTelephoneNumber != value)
            {
                if (IsInstaller)
                {
                    ValidateStringWithRegex(value, I18NStringKey.CHBT0734, "^.{0,50}$");
                }

                emergencyTelephoneNumber = value;
                OnPropertyChanged("EmergencyTelephoneNumber");
            }
        }

        get
        {
            return emergencyTelephoneNumber;
        }
    }

    public string CellphoneNumber
    {
        set
        {
            if (cellphoneNumber != value)
            {
                if (IsInstaller)
                {
                    ValidateStringWithRegex(value, I18NStringKey.CHBT0735, "^.{0,50}$");
                }

                cellphoneNumber = value;
                OnPropertyChanged("CellphoneNumber");
            }
        }

        get
        {
            return cellphoneNumber;
        }
    }

    public string EmailAddress
    {
        set
        {
            if (emailAddress != value)
            {
                // An empty or null address skips all checks, so an installer may leave the e-mail
                // blank.
                if (IsInstaller && !string.IsNullOrEmpty(value))
                {
                    ValidateStringWithRegex(value, I18NStringKey.CHBT0739, "^.{0,255}$");
                    // After the 255-character check passes, this rejects values shorter than 3
                    // characters, for example "ab".
                    if (!Regex.IsMatch(value, MaxLengthLimitForEmailAddress))
                    {
                        throw new PreValidationException(I18NStringKey.PCCE1008);
                    }
                    try
                    {
                        // The MailAddress constructor is used only as a format check; a
                        // FormatException is turned into PCCE1008 and the instance is discarded.
                        MailAddress mailAddress = new(value);
                    }
                    catch (FormatException)
                    {
                        throw new PreValidationException(I18NStringKey.PCCE1008);
                    }
                }

                emailAddress = value;
                OnPropertyChanged("EmailAddress");
            }
        }

        get
		{
            return emailAddress;
        }
    }

    public string EmergencyEmailAddress
    {
        set
        {
            if (emergencyEmailAddress != value)
            {
                // Same rules as EmailAddress: blank is allowed, otherwise 3 to 255 characters that
                // MailAddress can parse.
                if (IsInstaller && !string.IsNullOrEmpty(value))
                {
                    ValidateStringWithRegex(value, I18NStringKey.CHBT0739, "^.{0,255}$");
                    if (!Regex.IsMatch(value, MaxLengthLimitForEmailAddress))
                    {
                        throw new PreValidationException(I18NStringKey.PCCE1008);
                    }
                    try
                    {
                        MailAddress mailAddress = new(value);
                    }
                    catch (FormatException)
                    {
                        throw new PreValidationException(I18NStringKey.PCCE1008);
                    }
                }

                emergencyEmailAddress = value;
                OnPropertyChanged("EmergencyEmailAddress");
            }
        }

        get
        {
            return emergencyEmailAddress;
        }
    }

    public string URL
    {
        set
        {
            if (url != value)
            {
                // Installer URLs must be at most 255 characters and well formed as either a
                // relative or an absolute URI, so a bare host name without a scheme can pass.
                if (IsInstaller)
                {
                    ValidateStringWithRegex(value, I18NStringKey.CHBT0740, "^.{0,255}$");
                    if (!Uri.IsWellFormedUriString(value, UriKind.RelativeOrAbsolute))
                    {
                        throw new PreValidationException(I18NStringKey.PCCE0056);
                    }
                }

                url = value;
                OnPropertyChanged("URL");
            }
        }

        get
        {
            return url;
        }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Public saving always targets project preferences.
    /// </summary>
    public void Save()
    {
        Save(PreferenceTypes.Project);
    }

    private void Save(PreferenceTypes preferenceType)
    {
        WritePreferenceValue("Name", Name, preferenceType);
        WritePreferenceValue("PostalAddress", PostalAddress, preferenceType);
        WritePreferenceValue("TelephoneNumber", TelephoneNumber, preferenceType);
        WritePreferenceValue("CellphoneNumber", CellphoneNumber, preferenceType);
        WritePreferenceValue("EmailAddress", EmailAddress, preferenceType);
        WritePreferenceValue("URL", URL, preferenceType);
        if (IsClient || IsInstaller)
        {
            // The project name is trimmed before it is stored, for client and installer contacts
            // only.
            WritePreferenceValue("ProjectName", ProjectName?.Trim(), preferenceType);
            if (preferenceType == PreferenceTypes.Project)
            {
                // Runs only when a project is open; the open project's name is compared with the
                // untrimmed value and then set to the trimmed one.
                if (!ProjectModelView.IsProjectNull && ProjectName != null && ProjectModelView.GetInstance.Name != ProjectName)
                {
                    ProjectModelView.GetInstance.Name = ProjectName.Trim();
                }
            }
        }

        if (IsInstaller)
        {
            WritePreferenceValue("Notes", Notes, preferenceType);
        }

        // Clients write Description and never the company fields; installers and engraving
        // contacts write CompanyName, and installers also write the contact person and emergency
        // details.
        if (IsClient)
        {
            WritePreferenceValue("Description", Description, preferenceType);
        }
        else
        {
            WritePreferenceValue("CompanyName", CompanyName, preferenceType);
            if (IsInstaller)
            {
                WritePreferenceValue("CompanyContactName", CompanyContactName, preferenceType);
                WritePreferenceValue("CompanyContactJobTitle", CompanyContactJobTitle, preferenceType);
                WritePreferenceValue("EmergencyPhoneNumber", EmergencyTelephoneNumber, preferenceType);
                WritePreferenceValue("EmergencyEmailDetails", EmergencyEmailAddress, preferenceType);
            }
        }
    }

    /// <summary>
    /// Always reads the project preference level, whatever level Save uses, and returns null when
    /// no project is open.
    /// </summary>
    private object ReadPreferenceValue(string preferenceName)
    {
        object result = null;
        bool switchValue = true;
        if (ProjectModelView.IsProjectNull)
        {
            switchValue = false;
        }

        if (switchValue)
        {
            result = Singleton<PreferenceManager>.Instance.GetPreferenceValue(groupName, preferenceName, PreferenceTypes.Project);
        }

        return result;
    }

    /// <summary>
    /// Writes only when a project is open and the stored value differs, so saving an unchanged
    /// contact makes no SetPreferenceValue calls.
    /// </summary>
    private void WritePreferenceValue(string preferenceName, object value, PreferenceTypes preferenceType)
    {
        bool switchValue = true;
        if (ProjectModelView.IsProjectNull)
        {
            switchValue = false;
        }

        if (switchValue && DoesPreferenceDiffer(Singleton<PreferenceManager>.Instance.GetPreferenceValue(groupName, preferenceName, preferenceType), value))
        {
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(groupName, preferenceName, value, preferenceType);
        }
    }

    /// <summary>
    /// Returns true when exactly one side is null, false when both are null, and otherwise compares
    /// with Equals; for example "Acme" against "Acme" gives false.
    /// </summary>
    private static bool DoesPreferenceDiffer(object oldValue, object newValue)
    {
        bool hasChanged = false;
        if ((oldValue == null && newValue != null) || (oldValue != null && newValue == null))
        {
            hasChanged = true;
        }
        else if (oldValue != null || newValue != null)
        {
            // Both values are known to be non-null here, because the first branch handles the
            // one-null case and the else-if excludes both-null.
            if (!oldValue.Equals(newValue))
            {
                hasChanged = true;
            }
        }

        return hasChanged;
    }
    #endregion Methods
}
