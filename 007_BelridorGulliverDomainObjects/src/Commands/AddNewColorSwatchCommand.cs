/*
 * Undoable command that adds a colour swatch template to the project. The swatch is described by a
 * correlated colour temperature, by CIE 1931 x/y chromaticity, or by both, together with a
 * vibrancy and an auto-vibrancy flag. When no name is given, a name is generated at execute time.
 * The created template is kept so that undo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;

class AddNewColorSwatchCommand : CommandBase
{

    #region members

    private string name = string.Empty;
    /// <summary>
    /// Colour values that the chosen constructor does not set stay at int.MinValue and are passed
    /// through unchanged. A CCT-only swatch therefore sends int.MinValue for both chromaticity
    /// coordinates, and an x/y swatch sends it for the CCT.
    /// </summary>
    private double cie1931x = int.MinValue;
    private double cie1931y = int.MinValue;
    private int cctColor = int.MinValue;
    private ColorSwatchTemplate child;
    private int vibrancy;
    private bool isAutoVibrancyOn;

    #endregion

    #region properties

    public int CCTColor
    {
        get
        {
            return this.cctColor;
        }
    }
    public double CIE1931X
    {
        get
        {
            return this.cie1931x;
        }

    }
    public double CIE1931Y
    {
        get
        {
            return this.cie1931y;
        }
    }

    #endregion

    #region constructor

    internal AddNewColorSwatchCommand(ProjectDomainObjectBase parent, string name, int cctColor, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)
        : base(parent)
    {
        this.name = name;
        this.cctColor = cctColor;
        this.cie1931x = cie1931x;
        this.cie1931y = cie1931y;
        this.vibrancy = vibrancy;
        this.isAutoVibrancyOn = isAutoVibrancyOn;
    }
    /// <summary>
    /// This CCT-only constructor leaves name empty, so ExecuteDo generates one.
    /// </summary>
    internal AddNewColorSwatchCommand(ProjectDomainObjectBase parent, int cctColor, int vibrancy, bool isAutoVibrancyOn)
        : base(parent)
    {
        this.cctColor = cctColor;
        this.vibrancy = vibrancy;
        this.isAutoVibrancyOn = isAutoVibrancyOn;
    }
    internal AddNewColorSwatchCommand(ProjectDomainObjectBase parent, string name, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)
        : base(parent)
    {
        this.name = name;
        this.cie1931x = cie1931x;
        this.cie1931y = cie1931y;
        this.vibrancy = vibrancy;
        this.isAutoVibrancyOn = isAutoVibrancyOn;
    }

    #endregion

    #region command framework methods overridden

    protected override void ExecuteDo()
    {
        // The generated name is written back into the field, so any later execution finds it
        // non-empty and reuses it instead of requesting a new name.
        if (string.IsNullOrEmpty(name))
        {
            name = Project.Fetch().GetNextAvailableNameInList(Infrastructure.DomainObjectFramework.ObjectType.ColorSwatchTemplate, 3);
        }
        child = (ColorSwatchTemplate)((Project)Target).AddNewColorSwatchTemplateInternal(name, cctColor, cie1931x, cie1931y, vibrancy, isAutoVibrancyOn);
    }

    protected override void UndoDo()
    {
        child.Delete();
    }

    protected override string GetName()
    {
        return "AddNewColorSwatchCommand";
    }

    public override object[] CommandParameters
    {
        get
        {
            return [Target, cctColor, cie1931x, cie1931y, vibrancy, isAutoVibrancyOn];
        }
    }

    #endregion
}
