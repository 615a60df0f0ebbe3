/*
 * Supplies the row template for this page's list: each row is a ViewCell holding one centred label
 * on a coloured background, with the label's text bound to that row's Description. Its styling
 * comes from the application-level resources keyed "Typo08" and "Color10".
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaUploaderPage : BaseAppPage<IMediaUploaderPageViewModel>
    {
        #region methods

        #region private

        /// <summary>
        /// The factory lambda runs each time the list creates a row, so every row gets its own
        /// label and layout, and the resources are looked up then rather than when the template is
        /// built.
        /// </summary>
        DataTemplate LoadDataTemplate()
        {
            // Returns a ViewCell.
            return new DataTemplate(() =>
            {
                // Create the label bound to the description.
                var nameLabel = new Label {
                    Margin           = new Thickness(16, 0, 0, 4),
                    AutomationId     = "noLabelDisplay",
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions  = LayoutOptions.CenterAndExpand,
                    Style            = (Style)Application.Current.Resources["Typo08"],
                    HeightRequest    = 40,
                    VerticalTextAlignment   = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                // The path is resolved against the cell's BindingContext, which the list sets to
                // that row's item.
                nameLabel.SetBinding(Label.TextProperty, new Binding("Description"));

                // Return an assembled ViewCell.
                return new ViewCell
                {
                    View = new StackLayout
                    {
                        BackgroundColor = (Color)Application.Current.Resources["Color10"],
                        VerticalOptions = LayoutOptions.Start,
                        Children =
                        {
                        nameLabel,
                        }
                    }
                };
            });
        }

        #endregion

        #endregion
    }
}
