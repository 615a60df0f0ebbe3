/*
 * Builds the per-item row template for a list on the compose-message page and handles a row's load
 * event. The template's row takes its text, image, placeholder and automation id from each item,
 * while its command comes from the page's view model. Colours are looked up in the page's
 * resources first and then in the application's.
 */
using System;
using SyreRa.Components.Enums;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Communications.NewMessage
{
    public partial class ComposeNewMessagePage : ScrollableListContentPage<IComposeNewMessagePageViewModel>
    {
        /// <summary>
        /// Sets the row's height to 60 again, queued on the main thread with
        /// BeginInvokeOnMainThread so it runs after this handler returns.
        /// </summary>
        public void RowDisplay_Loaded(object sender, EventArgs e)
        {
            Dispatcher.BeginInvokeOnMainThread(()=>
            {
                (sender as DefaultOneRowDisplay).HeightRequest = 60;
            });
        }

        private DataTemplate CreateMentionUserItemTemplate()
        {
            // The factory runs once for each cell the list creates, so each item gets its own row
            // and cell.
            return new DataTemplate(() =>
            {
                var rowDisplay = new DefaultOneRowDisplay
                {
                    BackgroundColor = (Color)GetResource("PrimaryWhite"),
                    ShowImageGrid = true,
                    HeightRequest = 60,
                    ShowDecorationText = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                rowDisplay.SetValue(DefaultOneRowDisplay.RowBalanceProperty, RowDisplayTextBalance.PrimaryOnly);
                rowDisplay.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, "Description");
                // Setting source to the page makes this binding read the page's Model instead of
                // the row's item context. Binding the parameter to "." passes the item itself to
                // the command.
                rowDisplay.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("Model.MentionUserSelected", source: this));
                rowDisplay.SetBinding(DefaultOneRowDisplay.CommandParameterProperty, ".");
                rowDisplay.SetBinding(DefaultOneRowDisplay.MainImageSourceProperty, "ThumbnailUrl");
                rowDisplay.SetBinding(AutomationIdProperty, "TypeId");
                rowDisplay.SetBinding(DefaultOneRowDisplay.PlaceholderTextProperty, "AvatarText");

                // The cell height of 60 matches the row's HeightRequest.
                return new ViewCell
                {
                    Height = 60,
                    View = rowDisplay
                };
            });
        }

        private object GetResource(string key)
        {
            // A key found in the page's own resources takes precedence over the application-wide
            // entry.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
