/*
 * Builds the schedule-task page's view model and the row template that lists assignees. The
 * constructor resolves the view model from the shared container, loads the XAML, then starts the
 * view model's page-load work. The template makes one fixed-height row per assignee, binding text,
 * images and automation id to the item and sending taps on the right-hand image to a command on
 * the edit content page. Resources are looked up on the page first, then on the application.
 */
using System.Threading.Tasks;
using Autofac;
using SyreRa.Components.Enums;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Entities.TransferObjects.Requests;
using SyreRa.UI.Components;
using SyreRa.UI.ContentViews.Toolbars.Default;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Helpers.ExtensionMethods;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditScheduleTaskPage : BaseAppPage<IAddEditScheduleTaskPageViewModel>
    {
        public AddEditScheduleTaskPage()
        {
            // The binding context is assigned before the XAML loads, so elements created by
            // InitializeComponent inherit it.
            this.BindingContext = App.SharedContainer.Resolve<IAddEditScheduleTaskPageViewModel>();
            this.InitializeComponent();
            // Runs on a thread-pool task that the constructor does not await, so the page can
            // appear before loading finishes.
            Task.Run(async () => await this.ViewModel.PageLoadedAsync());
        }

        private DataTemplate CreateAssigneeItemTemplate()
        {
            // The factory runs for each cell the list creates, so every row gets its own display
            // and bindings.
            return new DataTemplate(() =>
            {
                var assigneeRow = new DefaultOneRowDisplay
                {
                    BackgroundColor = (Color)this.FindStaticResource("Color10"),
                    PrimaryTextStyle = (Style)this.FindStaticResource("DefaultRowTitleStyle"),
                    ShowImageGrid = true,
                    PrimaryTextAutomationId = "assigneeNameDisplay",
                    ShowDecorationText = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    PrimaryTextLabelWidth = 300d,
                    RightImageMargin = new Thickness(10d, 0d, 5d, 0d),
                    RightImageHeight = 22d,
                    RightImageWidth = 22d
                };

                assigneeRow.SetValue(DefaultOneRowDisplay.RowBalanceProperty, RowDisplayTextBalance.PrimaryOnly);
                assigneeRow.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, new Binding("Description"));
                assigneeRow.SetBinding(
                    DefaultOneRowDisplay.RightImageSourceProperty,
                    new Binding("ConfirmationType", converter: (IValueConverter)this.FindStaticResource("BoolToAssigneeConfirmImageSourceConverter")));
                assigneeRow.SetBinding(DefaultOneRowDisplay.MainImageSourceProperty, new Binding("ThumbnailUrl"));
                assigneeRow.SetBinding(Element.AutomationIdProperty, new Binding("TypeId"));
                assigneeRow.SetBinding(DefaultOneRowDisplay.PlaceholderTextProperty, new Binding("AvatarText"));
                // The command belongs to the edit content page's model rather than to the item, so
                // that page is the binding source; the next line passes the whole assignee item as
                // the parameter.
                assigneeRow.SetBinding(
                    DefaultOneRowDisplay.RightImageCommandProperty,
                    new Binding("Model.ToggleAssigneeConfirmation", source: this.EditScheduleTaskContentPage));
                assigneeRow.SetBinding(DefaultOneRowDisplay.RightImageCommandParameterProperty, new Binding("."));

                return new ViewCell
                {
                    Height = 68d,
                    View = assigneeRow
                };
            });
        }

        /// <summary>
        /// Page resources win over application resources with the same key; if neither dictionary
        /// has the key, the application dictionary's indexer throws.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
