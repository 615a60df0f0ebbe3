/*
 * Builds the Xamarin.Forms cell templates for grouped purchase orders: a 40-unit header cell that
 * shows each group's key in upper case, and a 1-unit separator cell, both painted with "Color07".
 * Both templates get their color and converter through LookupStaticResource, which checks page
 * resources before application resources.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders;

public partial class PurchaseOrdersPage : BaseAppPage<IPurchaseOrdersPageViewModel>
{
    private DataTemplate CreateGroupHeaderTemplate()
    {
        // The factory runs once per realized cell, so each header gets its own layout and display.
        return new DataTemplate(() =>
        {
            var layout = new StackLayout
            {
                BackgroundColor = LookupStaticResource<Color>("Color07")
            };

            var headerDisplay = new DefaultOneRowHeaderDisplay();
            // "Key" binds to the group object's key, and the converter upper-cases it for display.
            headerDisplay.SetBinding(
                DefaultOneRowHeaderDisplay.HeaderTextProperty,
                new Binding("Key", converter: LookupStaticResource<IValueConverter>("StringToUpperCaseString")));
            headerDisplay.HeaderTextAutomationId = "purchaseOrdersGroupHeader";
            layout.Children.Add(headerDisplay);

            return new ViewCell
            {
                Height = 40d,
                View = layout
            };
        });
    }

    private DataTemplate CreateSeparatorTemplate()
    {
        return new DataTemplate(() =>
        {
            var separator = new BoxView
            {
                BackgroundColor = LookupStaticResource<Color>("Color07")
            };

            return new ViewCell
            {
                Height = 1d,
                View = separator
            };
        });
    }

    private T LookupStaticResource<T>(string key)
    {
        // Page resources take precedence over application ones; a stored value of another type
        // makes the cast throw.
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return (T)value;

        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            return (T)value;

        // When neither dictionary holds the key, callers get the type's default, so a missing
        // converter is null and the binding shows the key unconverted.
        return default(T);
    }
}
