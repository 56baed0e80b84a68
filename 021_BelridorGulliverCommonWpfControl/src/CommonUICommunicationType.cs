/*
 * A closed set of UI message types: the private constructor means the static instances declared
 * here, each given an explicit name, are the only ones.
 */
using System.Runtime.CompilerServices;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.CommonWpfControls
{
    public sealed class CommonUICommunicationType : UICommunicationType
    {
        private CommonUICommunicationType([CallerMemberName] string name = null)
            : base(name)
        {
        }

        public static readonly UICommunicationType OpenVerifyTuningSettingDialog = new CommonUICommunicationType("OpenVerifyTuningSettingDialog");
    }
}
