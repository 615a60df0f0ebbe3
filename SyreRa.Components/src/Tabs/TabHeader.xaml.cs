/*
 * Implements a tab header whose label and underline show whether the tab is selected. Each public
 * styling property stores its value in a field and raises a property-change notification. Only a
 * change to IsCurrent recolors the label and shows or hides the underline, so changes to colors
 * alone take effect at the next IsCurrent assignment.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SyreRa.Components.Tabs;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TabHeader : StackLayout
{
    string _headerText;
    Color _headerTextColor;
    FontAttributes _headerTextFontAttributes;
    double _headerTextFontSize;
    Color _headerUnderlineColor;
    double _headerUnderlineThickness;
    double _headerUnderlineWidth;
    bool _isCurrent;


    public event EventHandler HeaderTapped;

    public TabHeader()
    {
        InitializeComponent();
        // Must run after InitializeComponent, which creates HeaderLabel and UnderlineBoxView. Here
        // IsCurrent is false, so the underline starts hidden.
        UpdateCurrent();
    }

    public string HeaderText
    {
        get => _headerText;
        set
        {
            _headerText = value;
            OnPropertyChanged();
        }
    }
    public Color HeaderTextColor
    {
        get => _headerTextColor;
        set
        {
            _headerTextColor = value;
            OnPropertyChanged();
        }
    }
    public FontAttributes HeaderTextFontAttributes
    {
        get => _headerTextFontAttributes;
        set
        {
            _headerTextFontAttributes = value;
            OnPropertyChanged();
        }
    }
    public double HeaderTextFontSize
    {
        get => _headerTextFontSize;
        set
        {
            _headerTextFontSize = value;
            OnPropertyChanged();
        }
    }
    public Color HeaderUnderlineColor
    {
        get => _headerUnderlineColor;
        set
        {
            _headerUnderlineColor = value;
            OnPropertyChanged();
        }
    }
    public double HeaderUnderlineThickness
    {
        get => _headerUnderlineThickness;
        set
        {
            _headerUnderlineThickness = value;
            OnPropertyChanged();
        }
    }
    public double HeaderUnderlineWidth
    {
        get => _headerUnderlineWidth;
        set
        {
            _headerUnderlineWidth = value;
            OnPropertyChanged();
        }
    }
    public bool IsCurrent
    {
        get => _isCurrent;
        set
        {
            _isCurrent = value;
            OnPropertyChanged();
        }
    }
    /// <summary>
    /// An auto-property that, unlike the others, raises no change notification.
    /// </summary>
    public int TabPosition { get; set; }


    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // Base-class properties also arrive here, so the switch only acts on IsCurrent.
        switch (propertyName)
        {
            case nameof(TabHeader.IsCurrent):
                UpdateCurrent();
                break;
        }
    }

    void UpdateCurrent()
    {
        // A selected tab uses the underline color for its text, for example.
        HeaderLabel.TextColor = IsCurrent ? HeaderUnderlineColor : HeaderTextColor;
        UnderlineBoxView.IsVisible = IsCurrent;
    }

    void OnHeaderTapped(object sender, EventArgs e)
    {
        // Passes on the incoming sender and arguments unchanged, not this header instance.
        HeaderTapped?.Invoke(sender, e);
    }
}
