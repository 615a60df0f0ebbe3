using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Static;
using SyreRa.UI.Entities.View_Models.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.View_Models.MainTabs.Communications.Visibility.ListItems;
using SyreRa.UI.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Components.Items;
using SyreRa.Components.Layouts;
using SyreRa.Core.Entities;
using SyreRa.UI.Abstracts.Pages;
using SyreRa.UI.Components.Items;
using SyreRa.Core.Entities.Blueprint;
using SyreRa.Core.Entities.Cloud.MessageData.Request;
using SyreRa.UI.Entities.View_Models.MainTabs.Payments.ListItems;

namespace SyreRa.UI.Pages.MainTabs.Communications.Visibility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisibilityPage : BaseAppPage<IVisibilityPageViewModel>
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in the page's XAML, compiled ahead of
        /// time because of XamlCompilation. Without this call the page shows nothing and named
        /// elements stay null.
        /// </summary>
        public VisibilityPage() => InitializeComponent();
    }
}
