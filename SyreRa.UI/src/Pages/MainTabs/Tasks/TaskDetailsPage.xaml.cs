/*
 * Decides what the hardware back button does on a task details page that hosts a hybrid web view:
 * on certain URL fragments the page itself handles back, otherwise the web view tries its own
 * history first. A second constructor takes a parent page key, which is set before the XAML is
 * loaded.
 */
using SyreRa.UI.Entities.Constants;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Core.Entities.Constants;
namespace SyreRa.UI.Pages.MainTabs.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskDetailsPage
    {
        public TaskDetailsPage()
        {
            InitializeComponent();
        }

        public TaskDetailsPage(ParentPageKey key)
        {
            SetPageKey(key);
            InitializeComponent();
        }
        private async void NavigateBack(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // Both URLs are lowercased so the fragment checks below ignore case, and the
            // null-conditionals yield null if the view or model is missing.
            string currentUrlLower = hybridActivityWebView?.CurrentUrl?.ToLowerInvariant();
            string weburlLower = Model?.TaskDetailsPageUrl?.ToLowerInvariant();

            string backPopupUrl = $"{weburlLower}#addtodo";
            string backSubSchedulerUrl = $"{weburlLower}#schdetail";
            string backWarrantySchedulerUrl = $"{weburlLower}#addwarranty";
            string backWarrantyContactUrl = $"{weburlLower}#contactactivity";
            string backPartnerSchedulerUrl = $"{weburlLower}#partnerschdetail";

            // If the web view is on one of these fragments of the details URL, such as
            // "…#addtodo", back leaves the page through default handling.
            if (currentUrlLower == backPopupUrl
                || currentUrlLower == backWarrantySchedulerUrl
                || currentUrlLower == backWarrantyContactUrl
                || currentUrlLower == backSubSchedulerUrl || currentUrlLower == backPartnerSchedulerUrl)
            {
                return base.OnBackButtonPressed();
            }
            else
            {
                hybridActivityWebView?.TryGoBack();
                // When the web view reports that it completed an internal back step, returning
                // true consumes the press so the page stays open.
                if (hybridActivityWebView != null && hybridActivityWebView.CompletedInternalBack == true)
                {
                    return true;
                }
                else
                {
                    return base.OnBackButtonPressed();
                }
            }
        }
    }
}
