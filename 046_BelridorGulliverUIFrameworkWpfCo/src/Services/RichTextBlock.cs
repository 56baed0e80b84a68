/*
 * Written for the build (the first commit names it and lacks it): the message text of
 * MessageDialogBox. SetRichText shows a message in which each segment written between "$#" and "#$"
 * is a hyperlink (as the callers compose it, "...$#Click here to copy instance name to clipboard#$");
 * the rest is plain text. Every hyperlink runs the command set with SetHyperlinkClickCommand,
 * whether it is set before or after the text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public class RichTextBlock : TextBlock
    {
        private const string LinkStart = "$#";
        private const string LinkEnd = "#$";

        public static readonly DependencyProperty RichTextProperty = DependencyProperty.RegisterAttached(
            "RichText", typeof(string), typeof(RichTextBlock), new PropertyMetadata(null, OnRichTextChanged));

        public static readonly DependencyProperty HyperlinkClickCommandProperty = DependencyProperty.RegisterAttached(
            "HyperlinkClickCommand", typeof(ICommand), typeof(RichTextBlock), new PropertyMetadata(null, OnHyperlinkClickCommandChanged));

        public RichTextBlock()
        {
            TextWrapping = TextWrapping.Wrap;
        }

        public static void SetRichText(TextBlock textBlock, string value) => textBlock.SetValue(RichTextProperty, value);

        public static void SetHyperlinkClickCommand(TextBlock textBlock, ICommand value) => textBlock.SetValue(HyperlinkClickCommandProperty, value);

        private static void OnRichTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBlock textBlock = (TextBlock)d;
            ICommand command = (ICommand)textBlock.GetValue(HyperlinkClickCommandProperty);
            textBlock.Inlines.Clear();
            string text = (string)e.NewValue ?? string.Empty;
            int position = 0;
            while (position < text.Length)
            {
                int start = text.IndexOf(LinkStart, position, StringComparison.Ordinal);
                int end = start < 0 ? -1 : text.IndexOf(LinkEnd, start + LinkStart.Length, StringComparison.Ordinal);
                if (end < 0)
                {
                    textBlock.Inlines.Add(new Run(text.Substring(position)));
                    break;
                }
                if (start > position)
                {
                    textBlock.Inlines.Add(new Run(text.Substring(position, start - position)));
                }
                textBlock.Inlines.Add(new Hyperlink(new Run(text.Substring(start + LinkStart.Length, end - start - LinkStart.Length))) { Command = command });
                position = end + LinkEnd.Length;
            }
        }

        private static void OnHyperlinkClickCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            foreach (Hyperlink link in ((TextBlock)d).Inlines.OfType<Hyperlink>())
            {
                link.Command = (ICommand)e.NewValue;
            }
        }
    }
}
