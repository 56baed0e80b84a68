/*
 * Flags emitters whose assigned fixture has a wattage of exactly zero and reports them as a
 * post-validation warning. ValidateRule branches on the emitter's parent: under a Load it walks
 * the emitter's fixture assignments, and under a SmartLamp it checks the lamp's own fixture. Each
 * branch builds its message with GetDisplayPath, and the method returns null when the target
 * passes.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

/// <summary>
/// BusinessRule class to check Emitter with wattage of zero
/// </summary>
internal class EmitterWithZeroWattage : PostValidationBusinessRuleBase
{
    /// <summary>
    /// Default constructor
    /// </summary>
    private EmitterWithZeroWattage()
        : base( typeof( Emitter ), true, I18NStringKey.GulliverCommon_CommonErrorMessages_s_HasZeroWattageFixture,
            BusinessRuleSeverity.Warning )
    {
    }

    /// <summary>
    /// Method to create an instance of EmitterWithZeroWattage class.
    /// </summary>
    /// <returns></returns>
    public static EmitterWithZeroWattage Create()
    {
        EmitterWithZeroWattage emitterWithZeroWattageRule = new();

        return emitterWithZeroWattageRule;
    }

    /// <summary>
    /// Overridden method for validation of the business rule
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    protected override ValidationError ValidateRule( IDomainObject target )
    {
        // Stays null, which means the rule passes, when the target is not an Emitter, its parent
        // is neither a Load nor a SmartLamp, or no zero-wattage fixture is found.
        ValidationError validationError = null;
        Emitter emitter = target as Emitter;
        if ( emitter != null )
        {
            ObjectType emitterParentObjectType = emitter.BelridorParent.ObjectType;

            if ( emitterParentObjectType == ObjectType.Load )
            {
                foreach ( FixtureAssignment item in emitter.GetFixtureAssignments() )
                {
                    // The property pattern matches only a non-null AssignedFixture whose
                    // FixtureWattage is 0, so assignments without a fixture are skipped.
                    if ( item.AssignedFixture is { FixtureWattage: 0 } )
                    {
                        validationError = new ValidationError( BelridorI18NReader
                            .GetReader()
                            .GetInstance()
                            .GetExceptionString( I18NStringKey.GulliverCommon_CommonErrorMessages_s_ZoneHasZeroWattageSwitchesAssigned,
                                GetDisplayPath( emitter ) ),
                            errorMessage, severity );
                        // One error per emitter is enough, so the scan stops at the first
                        // zero-wattage fixture.
                        break;
                    }
                }

            }
            else if ( emitterParentObjectType == ObjectType.SmartLamp && emitter.BelridorParent is SmartLamp { AssignedFixture.FixtureWattage: 0 } )
            {
                // Uses a different message key from the Load branch; errorMessage and severity
                // come from the base, where the constructor set the severity to Warning.
                validationError = new ValidationError( BelridorI18NReader
                    .GetReader()
                    .GetInstance()
                    .GetExceptionString( I18NStringKey.GulliverCommon_CommonErrorMessages_s_ZoneHasZeroWattageAssigned,
                        GetDisplayPath( emitter ) ),
                    errorMessage, severity );
            }
        }

        return validationError;
    }

    /// <summary>
    /// Gets the display path of the emitter
    /// </summary>
    /// <param name="emitter"></param>
    /// <returns></returns>
    private string GetDisplayPath( Emitter emitter )
    {
        // For a SmartLamp the lamp's name is shown instead of the emitter's; the zone's full path
        // is followed by that name formatted through Space_Dash_Space_s.
        string name = emitter.BelridorParent.ObjectType == ObjectType.SmartLamp ? emitter.BelridorParent.Name : emitter.Name;
        return emitter.AssociatedZone.Path.FullPath +
               BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.Space_Dash_Space_s, name );
    }
}
