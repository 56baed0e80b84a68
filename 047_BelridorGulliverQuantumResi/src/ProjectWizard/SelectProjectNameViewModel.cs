/*
 * View model for the project-name page; it adds nothing to its base class.
 */
using Belridor.Gulliver.QuantumResi.Main;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

public class SelectProjectNameViewModel : PrivacyNoticeAwareViewModelBase
{
}
