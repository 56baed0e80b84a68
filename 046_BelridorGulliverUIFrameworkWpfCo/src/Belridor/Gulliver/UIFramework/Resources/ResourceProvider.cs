/*
 * Chooses between two themed style resource dictionaries, a flat one and a gradient one, according
 * to how the dialog-stylable service registered for a type is configured. Each dictionary is
 * loaded from a pack-relative URI in the executing assembly on first use. It is then cached in a
 * static field for the life of the process.
 */
using System;
using System.Reflection;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.Resources
{
    public class ResourceProvider
    {
        private const string flatStyleResourceDictionaryName = "Resources/CanvasControlResources.xaml";
        private static ResourceDictionary? flatStyleResourceDictionary;

        private const string gradientStyleResourceDictionaryName = "Resources/ClassicControlResources.xaml";
        private static ResourceDictionary? gradientStyleResourceDictionary;

        /// <summary>
        /// The URI has the form assembly name followed by ";component/Resources/...", so the XAML
        /// must be compiled into this same assembly.
        /// </summary>
        private static ResourceDictionary FlatStyleResource
        {
            get
            {
                if (flatStyleResourceDictionary == null)
                {
                    flatStyleResourceDictionary = new ResourceDictionary
                    {
                        Source = new Uri($"{Assembly.GetExecutingAssembly().GetName().Name};component/{flatStyleResourceDictionaryName}", UriKind.Relative)
                    };
                }

                return flatStyleResourceDictionary;
            }
        }

        private static ResourceDictionary GradientStyleResource
        {
            get
            {
                if (gradientStyleResourceDictionary == null)
                {
                    gradientStyleResourceDictionary = new ResourceDictionary
                    {
                        Source = new Uri($"{Assembly.GetExecutingAssembly().GetName().Name};component/{gradientStyleResourceDictionaryName}", UriKind.Relative)
                    };
                }
                return gradientStyleResourceDictionary;
            }
        }

        /// <summary>
        /// The flat dictionary is returned only when the located service implements
        /// IDialogBoxStylable and reports FlatStyle. Any other service, a null result, or an
        /// exception from the lookup falls back to the gradient dictionary, so in practice the
        /// result is never null.
        /// </summary>
        public static ResourceDictionary? GetResource<T>()
        {
            ResourceDictionary? resourceDictionary = null;
            try
            {
                if (Singleton<ServiceLocator>.Instance.Get<T>() is IDialogBoxStylable dialogBoxStylable && dialogBoxStylable.DialogBoxStyle == DialogBoxStyle.FlatStyle)
                {
                    resourceDictionary = FlatStyleResource;
                }
                else
                {
                    resourceDictionary = GradientStyleResource;
                }
            }
            catch
            {
                resourceDictionary = GradientStyleResource;
            }

            return resourceDictionary;
        }
    }
}
