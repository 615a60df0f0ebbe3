/*
 * Builds the row template for a page's media attachment list: each row is a two-line display bound
 * to one item, showing its thumbnail, text, a type overlay and a size in MB. Tapping a row sends
 * that item to a command on the page's own Model. Converters and colours are looked up in page
 * resources first, then in application resources.
 */
using Autofac;
using SyreRa.Components;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.CamClasses;
using SyreRa.Core.Controllers;
using SyreRa.Core.CoreEvents;
using SyreRa.Core.DataModels.PurchaseOrders;
using SyreRa.Core.Entities;
using SyreRa.Core.Entities.Other;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Controllers;
using SyreRa.UI.CoreEvents;
using SyreRa.UI.Entities.Interfaces.MainTabs.Darkroom;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Extensions;
using SyreRa.UI.Pages.BasePages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class PurchaseOrderDetailsPage : BaseAppPage<IPurchaseOrderDetailsPageViewModel>
    {
        /// <summary>
        /// Null means no parent is chosen; when set, it holds an entry id, which may itself be
        /// null, and that entry's type.
        /// </summary>
        public (int? dataEntryID, DataEntryType dataEntryType)? selectedParent { set; get; }

        public PurchaseOrderDetailsPage ()
        {
            // Loads the XAML content and page resources that GetStaticResource searches first.
            InitializeComponent ();
        }

        private DataTemplate CreateMediaAttachmentItemTemplate ()
        {
            // The factory runs for each cell the list creates, so every row gets its own display
            // whose plain bindings resolve against that row's item.
            return new DataTemplate (() =>
            {
                var display = new DefaultTwoRowDisplay ();
                display.SetValue (AutomationIdProperty, "displayMediaItemDisplayAction");
                display.SetValue (DefaultTwoRowDisplay.TextLayoutMarginProperty, new Thickness (0, 10, 10, 10));
                display.SetBinding (DefaultTwoRowDisplay.MainImageSourceProperty, new Binding ("MediaThumbnailSource"));
                display.SetBinding (DefaultTwoRowDisplay.PrimaryTextProperty, new Binding ("PrimaryText"));
                display.SetBinding (DefaultTwoRowDisplay.OverlayImageSourceProperty,
                    new Binding ("SpecialFileType", converter: (IValueConverter) GetStaticResource ("SpecialFileTypeToOverlayImageConverter")));
                display.PrimaryTextAutomationId = "mediaAttachmentNameDisplay";
                display.BackgroundColor = (Color) GetStaticResource ("Color10");
                display.SetBinding (DefaultTwoRowDisplay.SecondaryTextProperty, new Binding ("SecondaryText"));
                display.SecondaryTextAutomationId = "mediaDescriptionDisplay";
                display.DecorationTextAutomationId = "mediaDecorationTextDisplay";
                // A ChevronText of 2.5 is shown as "2.5 MB".
                display.SetBinding (DefaultTwoRowDisplay.DecorationTextProperty, new Binding ("ChevronText", stringFormat: "{0} MB"));
                display.SetValue (DefaultTwoRowDisplay.RightImageSourceProperty, "Chevron.png");
                display.SetValue (DefaultTwoRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
                display.SetValue (DefaultTwoRowDisplay.LabelVerticalOptionsProperty, LayoutOptions.Start);
                display.SetValue (DefaultTwoRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
                display.SetValue (HeightRequestProperty, 65d);
                // Setting the source to the page points this binding at the page's Model, not at
                // the row item.
                display.SetBinding (DefaultTwoRowDisplay.CommandProperty, new Binding ("Model.HandleMediaAttachmentSelected", source: this));
                // The dot binding passes the whole row item as the command parameter.
                display.SetBinding (DefaultTwoRowDisplay.CommandParameterProperty, new Binding ("."));

                return new ViewCell { View = display };
            });
        }

        private object GetStaticResource (string key)
        {
            if (Resources != null && Resources.TryGetValue (key, out var value))
                return value;
            // The ResourceDictionary indexer throws KeyNotFoundException if the key is missing
            // here too.
            return Application.Current.Resources[key];
        }
    }
}
