/*
 * Holds command name strings as compile-time constants, so code that checks which command it is
 * handling can compare against one shared value instead of repeating the literal.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// Has no instance members; only its constants are used.
	/// </summary>
	internal class CommandNameConstants
	{

		/// <summary>
		/// Being a const, this value is fixed at compile time, and any comparison with it is an
		/// exact, case-sensitive string match.
		/// </summary>
		public const string MoveChildCommandName = "MoveChildCommand";
		public const string AddNewPresetCommandName = "AddNewPresetCommand";
        /// <summary>
        /// Editing one of these strings changes every comparison that uses the constant, so it must
        /// be kept equal to the name the matching command reports.
        /// </summary>
        public const string MakeSharedPresetCommandName = "MakeSharedPresetCommand";
	}

	
}
