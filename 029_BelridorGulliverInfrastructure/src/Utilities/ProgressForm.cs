/*
 * Shows a progress dialog whose caption and label text come from localized string keys, with a bar
 * fixed to the range 0 to 100 in steps of 1. Callers drive it by setting, incrementing, completing
 * or resetting the value and by swapping the label text. Most of these call Refresh, so the change
 * is painted at once even while the caller keeps the UI thread busy.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows.Forms;

namespace Belridor.Gulliver.Infrastructure.Utilities;

/// <summary>
/// ProgressForm Class
/// </summary>
public partial class ProgressForm : Form
{
    /// <summary>
    /// Form Constructor
    /// </summary>
    /// <param name="captionStringKey">The caption string key</param>
    /// <param name="labelStringKey">The label string key</param>
    public ProgressForm(I18NStringKey captionStringKey, I18NStringKey labelStringKey)
    {
        InitializeComponent();
        // The key-based UpdateLabelText overloads read this reader, so it must be set before any
        // of them is called.
        stringManager = BelridorI18NReader.GetReader().GetInstance();
        Text = stringManager.GetString(captionStringKey);
        this.labelText.Text = stringManager.GetString(labelStringKey);

        this.progressBar.Minimum = 0;
        this.progressBar.Maximum = 100;
        this.progressBar.Step = 1;
 
    }

    /// <summary>
    /// Increments the progress bar by 1 percent
    /// </summary>
    public void IncrementProgressBar()
    {
        // Once the bar reaches 100, the next call sets it back to 30 instead of stopping, so
        // repeated calls keep it moving.
        if (this.progressBar.Value < 100)
        {
            this.progressBar.Increment(1);
        }
        else
        {
            this.progressBar.Value = 30;
        }
        Refresh();
    }

    /// <summary>
    /// Updates the progress bar to the specified value
    /// </summary>
    /// <param name="newValue">The new value.</param>
    public void SetProgressBar(int newValue)
    {
        // Values above 100 are clamped to 100. Values below 0 are not clamped, and the ProgressBar
        // rejects them with an exception.
        if (newValue <= 100)
            this.progressBar.Value = newValue;
        else
            this.progressBar.Value = 100;

        Refresh();
    }

    /// <summary>
    /// Resets the progress bar
    /// </summary>
    public void ResetProgressBar()
    {
        // Unlike the other setters, this does not call Refresh, so the change appears at the next
        // normal repaint.
        this.progressBar.Value = 0;
    }

    /// <summary>
    /// Completes the progress bar by iterating the progress bar at 1 percent increments
    /// </summary>
    public void CompleteProgressBar()
    {
        // Advances one step at a time with a 2 ms pause on the calling thread, so filling from 0
        // blocks for at least about 200 ms.
        while (this.progressBar.Value < 100)
        {
            this.progressBar.Increment(1);
            System.Threading.Thread.Sleep(2);
        }

        Refresh();
    }

    /// <summary>
    /// Quickly Completes the progress bar to 100%
    /// </summary>
    public void QuicklyCompleteProgressBar()
    {
        this.progressBar.Value = 100;
        Refresh();
    }

    /// <summary>
    /// Updates the text on the progress bar with the first string key pased in of string data
    /// </summary>
    /// <param name="newTextStringKey">The new text string key.</param>
    public void UpdateLabelText(I18NStringKey newTextStringKey)
    {
        this.labelText.Text = stringManager.GetString(newTextStringKey);
        Refresh();
    }
        
    /// <summary>
    /// Updates the text on the progress bar with passed in string data
    /// </summary>
    /// <param name="newString">The new string.</param>
    public void UpdateLabelText(string newString)
    {
        this.labelText.Text = newString;
        Refresh();
    }

    /// <summary>
    /// Updates the text on the progress bar with passed in string data
    /// </summary>
    /// <param name="newTextStringKey">The new text string key.</param>
    /// <param name="replace">The value of the placeholder to  replace</param>
    public void UpdateLabelText(I18NStringKey newTextStringKey, string replace)
    {
        this.labelText.Text = stringManager.GetString(newTextStringKey,replace);
        Refresh();
    }
}
