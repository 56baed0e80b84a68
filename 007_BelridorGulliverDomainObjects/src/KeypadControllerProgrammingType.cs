using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    #region KeypadControllerProgrammingType Enumeration Definition

    /// <summary>
    /// An enumeration of KeypadControllerProgrammingType types.
    /// </summary>
    public enum KeypadControllerProgrammingType
    {
        /// <summary>
        /// Unknown Programming Type
        /// </summary>
        Unknown = 0x00,
        
        /// <summary>
        /// Button-by-Button Programming.
        /// </summary>
        [I18NInformation(810)]
        ButtonByButton = 0x01,
        
        /// <summary>
        /// Template Programming.
        /// </summary>
        [I18NInformation(811)]
        Template = 0x02
    }

    #endregion
}
