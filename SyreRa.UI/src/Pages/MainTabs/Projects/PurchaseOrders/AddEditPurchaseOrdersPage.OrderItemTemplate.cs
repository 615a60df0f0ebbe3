/*
 * Builds the row template for a purchase order's item list: each cell is a one-row display whose
 * text, image, placeholder and automation id are bound to the item, wrapped in a zero-spacing
 * stack inside a ViewCell.
 */
using System.ComponentModel;
using SyreRa.Components.Enums;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.GeneralConversations.Messages;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.Pages.MainTabs;
using SyreRa.UI.Entities.Interfaces.InputParameters.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.Pages.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.ViewModels;
using SyreRa.UI.Extensions;
using SyreRa.UI.Pages.MainTabs.Dashboard;
using SyreRa.UI.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditPurchaseOrdersPage : BaseAppPage<IAddEditPurchaseOrderPageViewModel>
    {
        private static DataTemplate CreateItemTemplate()
        {
            // The factory lambda runs whenever the list needs a new cell, so every row gets its
            // own view instances.
            return new DataTemplate(() =>
            {
                var rowDisplay = new DefaultOneRowDisplay
                {
                    BackgroundColor = (Color)Application.Current.Resources["Color10"]
                };
                // Bindings are string paths resolved against each cell's binding context, the item
                // shown in that row.
                rowDisplay.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, "Description");
                rowDisplay.ShowImageGrid = true;
                rowDisplay.HeightRequest = 68;
                rowDisplay.ShowDecorationText = false;
                // PrimaryFull is set through the bindable property, and the row shows no
                // decoration text.
                rowDisplay.SetValue(DefaultOneRowDisplay.RowBalanceProperty, RowDisplayTextBalance.PrimaryFull);
                rowDisplay.HorizontalOptions = LayoutOptions.FillAndExpand;
                rowDisplay.SetBinding(DefaultOneRowDisplay.MainImageSourceProperty, "ThumbnailUrl");
                // Binding AutomationId to TypeId lets UI tests locate rows by item type.
                rowDisplay.SetBinding(Element.AutomationIdProperty, "TypeId");
                rowDisplay.SetBinding(DefaultOneRowDisplay.PlaceholderTextProperty, "AvatarText");

                var stack = new StackLayout { Spacing = 0 };
                stack.Children.Add(rowDisplay);

                // List templates must yield a Cell, so the stack is wrapped in a ViewCell.
                return new ViewCell { View = stack };
            });
        }
    }
}
