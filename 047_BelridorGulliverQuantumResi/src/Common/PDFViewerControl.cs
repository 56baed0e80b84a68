/*
 * Written from its callers (declared nowhere in the first commit): the facade calculation view and the IR remote
 * input-number help name a PDFViewerControl "PdfControl" in their xaml and call OnDispose when they are disposed.
 * It shows the PDF file that FilePath names (their view models give the path) in a WPF WebBrowser, which hands the
 * file to the PDF viewer installed on the machine; OnDispose releases the browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class PDFViewerControl : ContentControl
    {
        public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register(
            nameof(FilePath), typeof(string), typeof(PDFViewerControl),
            new PropertyMetadata(null, (d, e) => ((PDFViewerControl)d).ShowFile((string)e.NewValue)));

        private WebBrowser browser;

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        public void OnDispose()
        {
            browser?.Dispose();
            browser = null;
            Content = null;
        }

        private void ShowFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            if (browser == null)
            {
                browser = new WebBrowser();
                Content = browser;
            }
            browser.Navigate(new Uri(filePath));
        }
    }
}
