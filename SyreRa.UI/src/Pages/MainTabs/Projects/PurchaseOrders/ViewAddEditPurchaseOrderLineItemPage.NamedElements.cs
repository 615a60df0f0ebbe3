/*
 * Loads this page's XAML markup at runtime, then binds three named elements from it to private
 * fields so the page's code can reach them. Warning 1591, missing XML documentation on public
 * members, is silenced for the declarations below.
 */
#pragma warning disable 1591

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Pages\\MainTabs\\Projects\\PurchaseOrders\\ViewAddEditPurchaseOrderLineItemPage.xaml" +
        "")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ViewAddEditPurchaseOrderLineItemPage : SyreRa.UI.Pages.BaseAppPage<SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders.IViewAddEditPurchaseOrderLineItemPageViewModel> {
        
        /// <summary>
        /// Typed as the page's own base class; holds the element named
        /// ViewAddEditPurchaseOrderLineItemContentPage once the markup is loaded.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private SyreRa.UI.Pages.BaseAppPage<SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders.IViewAddEditPurchaseOrderLineItemPageViewModel> ViewAddEditPurchaseOrderLineItemContentPage;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label CurrencyLabel;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private SyreRa.Components.DataEntry.PickerFieldCell unitPicker;
        
        private void __InitComponentRuntime() {
            // Must run before the lookups below, since FindByName only finds names that were
            // registered when the markup built the element tree.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ViewAddEditPurchaseOrderLineItemPage));
            // Each lookup uses the exact x:Name string, so renaming an element in the markup
            // without matching it here leaves its field unbound.
            this.ViewAddEditPurchaseOrderLineItemContentPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<SyreRa.UI.Pages.BaseAppPage<SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders.IViewAddEditPurchaseOrderLineItemPageViewModel>>(this, "ViewAddEditPurchaseOrderLineItemContentPage");
            this.CurrencyLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "CurrencyLabel");
            this.unitPicker = global::Xamarin.Forms.NameScopeExtensions.FindByName<SyreRa.Components.DataEntry.PickerFieldCell>(this, "unitPicker");
        }
    }
}
