/*
 * A base for validation rules that, when constructed, resolve their localized error text and
 * register themselves with the singleton BusinessRuleManager, so creating an instance is what
 * makes a rule known to the manager. The constructors differ in what the rule attaches to: a
 * domain type and property, a command type and domain type, or a domain type alone. They also
 * differ in whether message tokens are filled in. Subclasses implement the three Validate forms.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
internal abstract class BusinessRuleBase : IBusinessRule
{
	// protected internal: rules of the domain-object assembly set it through a BusinessRuleBase
	// qualifier ((BusinessRuleBase)this).businessRulesErrorCodeEnum.
	protected internal BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum;

	/// <summary>
	/// The error code under the name that rules set it by; it is the businessRulesErrorCodeEnum
	/// that PreValidationException is built with.
	/// </summary>
	protected BusinessRulesErrorCodeEnum BusinessRuleErrorCode
	{
		get => businessRulesErrorCodeEnum;
		set => businessRulesErrorCodeEnum = value;
	}

	protected string errorMessage;

	protected I18NStringKey errorMessageStringKey;

	protected BusinessRuleBase(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
	{
		// The message text is resolved once, here. The key is kept alongside it in
		// errorMessageStringKey.
		errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(errorMessageStringKey);
		this.errorMessageStringKey = errorMessageStringKey;
		// Registration runs in the base constructor, before any derived constructor body, so the
		// manager holds the instance before subclass fields are set.
		Singleton<BusinessRuleManager>.Instance.Register(domainObjectType, propertyName, this);
	}

	protected BusinessRuleBase(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, params object[] tokenReplacementValues)
	{
		// This overload resolves its tokenized text through GetExceptionString, while the
		// command-type overload with tokens uses GetString.
		errorMessage = BelridorI18NReader.GetReader().GetInstance().GetExceptionString(errorMessageStringKey, tokenReplacementValues);
		this.errorMessageStringKey = errorMessageStringKey;
		Singleton<BusinessRuleManager>.Instance.Register(domainObjectType, propertyName, this);
	}

	protected BusinessRuleBase(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
	{
		errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(errorMessageStringKey);
		this.errorMessageStringKey = errorMessageStringKey;
		Singleton<BusinessRuleManager>.Instance.Register(commandType, domainObjectType, this);
	}

	protected BusinessRuleBase(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey, params object[] tokenReplacementValues)
	{
		errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(errorMessageStringKey, tokenReplacementValues);
		this.errorMessageStringKey = errorMessageStringKey;
		Singleton<BusinessRuleManager>.Instance.Register(commandType, domainObjectType, this);
	}

	protected BusinessRuleBase(Type domainObjectType, I18NStringKey errorMessageStringKey)
	{
		errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(errorMessageStringKey);
		this.errorMessageStringKey = errorMessageStringKey;
		Singleton<BusinessRuleManager>.Instance.Register(domainObjectType, this);
	}

	/// <summary>
	/// Validates one property value against the target object.
	/// </summary>
	public abstract bool Validate(IDomainObject target, object propertyValue);

	/// <summary>
	/// Validates the target in the context of the given command.
	/// </summary>
	public abstract bool Validate(ICommand command, IDomainObject target);

	/// <summary>
	/// Validates the whole object and returns a ValidationError instead of a flag.
	/// </summary>
	public abstract ValidationError Validate(IDomainObject target);

	/// <summary>
	/// Read from GulliverConfiguration on every access rather than stored per rule.
	/// </summary>
	protected static bool IsBlackboxLoggingEnabled => GulliverConfiguration.Instance.IsBlackboxLoggingEnabled;
}
