/*
 * Exposes street and city/state/postal code text as bindable string properties on a gesture-aware
 * view, and adds write-only setters that pass automation IDs straight to the named labels.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews.MainTabs.Contacts
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AddressDisplay : Components.MultiGesture.MultiGestureView
  {
    public AddressDisplay()
    {
      // Must run before the automation ID setters are used, since they dereference labels created
      // by the XAML.
      this.InitializeComponent();
    }

    /// <summary>
    /// Defaults to null and has no change callback.
    /// </summary>
    public static readonly BindableProperty CityStateAndPostalCodeProperty =
      BindableProperty.Create (
        nameof(CityStateAndPostalCode), 
        typeof(string), 
        typeof(AddressDisplay), 
        default(string));

    public string CityStateAndPostalCode
    {
      get => (string)GetValue( AddressDisplay.CityStateAndPostalCodeProperty);
      set => SetValue(AddressDisplay.CityStateAndPostalCodeProperty, value);
    }

    public static readonly BindableProperty StreetAddressProperty =
      BindableProperty.Create (
        nameof(StreetAddress), 
        typeof(string), 
        typeof(AddressDisplay), 
        default(string));

    public string StreetAddress
    {
      get => (string)GetValue(AddressDisplay.StreetAddressProperty);
      set => SetValue(AddressDisplay.StreetAddressProperty, value);
    }

    /// <summary>
    /// Write-only and not a bindable property: the value is stored only on the label, so it cannot
    /// be read back here.
    /// </summary>
    public string CityStateAndPostalCodeAutomationId
    {
      set => this.CityStateAndPostalCodeLabel.AutomationId = value;
    }

    public string StreetAddressAutomationId
    {
      set => this.StreetAddressLabel.AutomationId = value;
    }

  }
}
