/*
 * A page bound to the visibility view model through its generic base, with compiled XAML and two
 * named elements that its constructor fills.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Components.Layouts;
using SyreRa.Core.Entities;

namespace SyreRa.UI.Pages.MainTabs.Communications.Visibility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisibilityPage : BaseAppPage<IVisibilityPageViewModel>
    {
        #region Named elements

        // The elements VisibilityPage.Layout.cs builds in InitializeComponent.
        private VisibilityPage VisibilityContentPage;
        private ItemsStack PartnerItemStack;

        #endregion

        /// <summary>
        /// InitializeComponent runs here so both named fields are assigned before any other code
        /// reads them; until then they hold null.
        /// </summary>
        public VisibilityPage() => InitializeComponent();
    }
}
