using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews.MainTabs.Contacts
{
  /// <summary>
  /// One row of contact information (a phone number or an e-mail address): a header above the
  /// value. Tapping runs TapCommand and a long press runs LongPressCommand, each with its parameter.
  /// </summary>
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ContactInformationRow : Components.MultiGesture.MultiGestureView
  {
    public ContactInformationRow()
    {
      // Creates the named labels, so the automation id setters need this to have run first.
      this.InitializeComponent();
    }

    /// <summary>
    /// The caption of the row, such as the phone type.
    /// </summary>
    public static readonly BindableProperty HeaderTextProperty =
      BindableProperty.Create (
        nameof(HeaderText),
        typeof(string),
        typeof(ContactInformationRow),
        default(string));

    /// <summary>
    /// Gets or sets the caption of the row.
    /// </summary>
    public string HeaderText
    {
      get => (string)GetValue(ContactInformationRow.HeaderTextProperty);
      set => SetValue(ContactInformationRow.HeaderTextProperty, value);
    }

    /// <summary>
    /// The value of the row, such as the phone number.
    /// </summary>
    public static readonly BindableProperty DetailTextProperty =
      BindableProperty.Create (
        nameof(DetailText),
        typeof(string),
        typeof(ContactInformationRow),
        default(string));

    /// <summary>
    /// Gets or sets the value of the row.
    /// </summary>
    public string DetailText
    {
      get => (string)GetValue(ContactInformationRow.DetailTextProperty);
      set => SetValue(ContactInformationRow.DetailTextProperty, value);
    }

    /// <summary>
    /// Sets the automation id of the header label.
    /// </summary>
    public string HeaderTextAutomationId
    {
      set => this.HeaderTextLabel.AutomationId = value;
    }

    /// <summary>
    /// Sets the automation id of the value label.
    /// </summary>
    public string DetailTextAutomationId
    {
      set => this.DetailTextLabel.AutomationId = value;
    }
  }
}
