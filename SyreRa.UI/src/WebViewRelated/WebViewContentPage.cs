/*
 * Content page hosting a HybridWebView, whose back button first tries to go back inside the web
 * view before falling back to normal page handling.
 */
using Autofac;
using SyreRa.Components.Web;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Initializers;
using Xamarin.Forms;

namespace SyreRa.UI.WebViewRelated
{
    public class WebViewContentPage : ContentPage
    {
        public HybridWebView HybridWebView { get; set; }

        /// <summary>
        /// Resolved from the container on each read.
        /// </summary>
        public UserData UserData => CoreInitializer.Container.Resolve<IUserDataHelper>().GetUserData();

        protected override bool OnBackButtonPressed()
        {
            HybridWebView.TryGoBack();

            // Returning true consumes the press when the web view went back internally; otherwise
            // the base page handles it.
            if (HybridWebView.CompletedInternalBack)
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
