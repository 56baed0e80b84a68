/*
 * Defines the fixed set of UIContext values used as keys for ContextualValue, each with an
 * optional parent context. Instances come only from the protected constructors, so new contexts
 * can be created only in this class or a subclass.
 */
using System.Windows;
using System.Windows.Automation;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// UIContext is a type safe enum that is defined for the purpose of setting values related to 
    /// different contexts. The most common usage would be to <see cref="ContextualValue{T}"/> class where a 
    /// value can be set or retrieved from a <see cref="ContextualValue{T}"/> with a specific UIContext. Consider juxtaposing 
    /// the usage of the <see cref="AutomationProperties"/> and its type safe enum, <see cref="AutomationControlType"/>.
    /// </summary>
    public class UIContext : TypeSafeEnum
    {
        #region INSTANCE_PROPERTIES
        public UIContext Parent { get; private set; }
        #endregion
        
        #region CONSTRUCTORS
        /// <summary>
        /// Static fields are initialised in declaration order, so Application is still null while
        /// Application itself is being built. Application therefore has no parent, and every later
        /// default-constructed context, from Design to ApplicationNotesView, gets Application as
        /// its parent.
        /// </summary>
        protected UIContext() : this(Application) //This is the default constructor
        {
        }

        /// <summary>
        /// Lets a subclass create a context under any parent, including null for a root.
        /// </summary>
        protected UIContext(UIContext parent)
        {
            Parent = parent;
        }
        #endregion
        #region STATIC_MEMBERS
        /// <summary>
        /// Resolves a name through the base class's generic lookup, typed as UIContext.
        /// </summary>
        public static UIContext FromName(string name)
        {
            return FromName<UIContext>(name);
        }
        public static UIContext Application = new UIContext(); // This value is streched across all Application

        public static UIContext Design = new UIContext();
        public static UIContext Programming = new UIContext(); // This value is applicable to all the products
        public static UIContext ProgrammingHyperionAdvanced = new UIContext();
        public static UIContext ProgrammingHyperionOverride = new UIContext(); // The ProgrammingHyperionLimited UIContext is used when restricting the installation. The same is named as ProgrammingHyperionOverride to support functionality and code changes with minimal impact. 
        public static UIContext Activate = new UIContext();
        public static UIContext Transfer = new UIContext();
        public static UIContext Diagnostics = new UIContext();
        public static UIContext VerifyTuningSettings = new UIContext();
        public static UIContext ApplicationNotesView = new UIContext();
        #endregion
    }
}
