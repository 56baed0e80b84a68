/*
 * Programmable dynamic keypad picture built on RealisticProgrammableDevice, sharing the
 * non-programmable keypad's resource dictionary. It exposes ItemsSource and SelectedItem
 * dependency properties, and the grid selection handler copies the first newly selected item into
 * SelectedItem. Button clicks publish the Tag of the clicked element as a component address
 * through PublishButtonClickEvent. After the base class updates engravings, a keypad with three or
 * fewer engravings gets its On radio button as the selected component.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.RealisticControls;

/// <summary>
/// Realistic Dynamic Keypad Programmable
/// </summary>
public partial class RealisticDynamicKeypadProgrammableDevice : RealisticProgrammableDevice
{
    private const string ResourceDictionaryName = "DynamicKeypad/DynamicKeypadResources.xaml";
    /// <summary>
    /// Upper limit on engraving entries for which UpdateEngravings selects DKPOnButton; the XAML
    /// holds three radio buttons: On, Fav and Off.
    /// </summary>
    private const int HardButtonEngravingCount = 3;

    /// <summary>
    /// Initializes a new instance of the <see cref="RealisticDynamicKeypadProgrammableDevice"/> class.
    /// </summary>
    public RealisticDynamicKeypadProgrammableDevice() : base(ResourceDictionaryName)
    {
        // Creates the named XAML elements, including DKPOnButton, which UpdateEngravings assigns
        // to SelectedComponent.
        InitializeComponent();
    }

    /// <summary>
    /// Field to track the ItemsSource property
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable),
            typeof(RealisticDynamicKeypadProgrammableDevice),
            new PropertyMetadata(OnItemsSourceChanged));

    /// <summary>
    /// Field to track the Selected item property
    /// </summary>
    public static readonly DependencyProperty SelectedItemProperty =
        DependencyProperty.Register("SelectedItem",
            typeof(object),
            typeof(RealisticDynamicKeypadProgrammableDevice),
            new PropertyMetadata(OnSelectedItemChanged));

    /// <summary>
    /// Gets or sets the ItemsSource.
    /// </summary>
    /// <value>
    /// The items source.
    /// </value>
    public IEnumerable? ItemsSource
    {
        // The property is registered as IEnumerable, so the as cast yields either the stored
        // sequence or null.
        get { return GetValue(ItemsSourceProperty) as IEnumerable; }
        set { SetValue(ItemsSourceProperty, value); }
    }

    /// <summary>
    /// Gets or sets the Selected item.
    /// </summary>
    /// <value>
    /// The selected item.
    /// </value>
    public object? SelectedItem
    {
        get { return GetValue(SelectedItemProperty); }
        // The != compares object references, so the same instance is not written again but an
        // equal, distinct object is; bindings that set the property directly do not pass through
        // this check.
        set { if (SelectedItem != value) SetValue(SelectedItemProperty, value); }
    }

    /// <summary>
    /// Called when ItemsSource is changed.
    /// </summary>
    /// <param name="obj">The object.</param>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    private static void OnItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        (obj as RealisticDynamicKeypadProgrammableDevice)?.OnItemsSourceChanged(e);
    }

    /// <summary>
    /// Called when SelectedItem is changed.
    /// </summary>
    /// <param name="obj">The object.</param>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    private static void OnSelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        (obj as RealisticDynamicKeypadProgrammableDevice)?.OnSelectedItemChanged(e);
    }


    /// <summary>
    /// Called when [ItemsSource is changed].
    /// </summary>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    [SuppressMessage("csharpsquid", "S1144", Justification = "Previously implemented code")]
    private void OnItemsSourceChanged(DependencyPropertyChangedEventArgs e)
    {

    }

    /// <summary>
    /// Called when [SelectedItem is changed].
    /// </summary>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    [SuppressMessage("csharpsquid", "S1144", Justification = "Previously implemented code")]
    private void OnSelectedItemChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Event handler for SelectionChanged of ButtonInfoGrid object.
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The event args</param>
    private void ButtonInfoGrid_SelectionChanged(object sender, SelectionChangedEventArgs? e)
    {
        // Only additions matter: a change that only removes items, or null args, leaves
        // SelectedItem as it was.
        if (e != null && e.AddedItems.Count > 0)
        {
            // With several added items only the first is kept; going through the CLR setter
            // applies its reference check.
            SelectedItem = e.AddedItems[0];
        }
    }

    /// <summary>
    /// Event handler for radio button
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The Event args</param>
    [SuppressMessage("csharpsquid", "S1172", Justification = "Previously implemented code")]
    private void button_Click(object sender, RoutedEventArgs e)
    {
        // Only ButtonBase senders, such as the radio buttons, publish a click; anything else is
        // ignored.
        if (sender is ButtonBase)
        {
            // The address comes from the Tag of the element that raised the event, which may sit
            // inside the button; a non-string Tag gives null, and the hard cast throws if that
            // element is not a FrameworkElement.
            string? componentAddress = ((FrameworkElement)e.OriginalSource).Tag as string;
            PublishButtonClickEvent(componentAddress);
        }
    }

    /// <summary>
    /// Updates any necessary visuals because the Keypad Button Engravings (and hard buttons) have changed.
    /// </summary>
    protected override void UpdateEngravings()
    {
        // Base handling runs first, so the assignment below has the last word on SelectedComponent
        // for this update.
        base.UpdateEngravings();

        // This keypad has up to 3 hard buttons.
        if (KeypadButtonEngravings != null && KeypadButtonEngravings.Count <= HardButtonEngravingCount)
        {
            // Example: with 3 engravings, 3 <= 3 holds and the On button is selected; with 4
            // engravings, or none set at all, the selection is left alone.
            SelectedComponent = DKPOnButton;
        }
    }
}
