/*
 * A generic page base that, on Android only, sets the app-wide soft keyboard mode to Resize while
 * the page is shown and to Pan once it leaves.
 */
using SyreRa.UI.Entities.Interfaces;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
namespace SyreRa.UI.Pages
{
    public class ScrollableListContentPage<T> : BaseAppPage<T> where T : class, INavigatingViewModel
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The mode is set on Application.Current, not on the page, so it holds for every page
            // until OnDisappearing changes it.
            if (Device.RuntimePlatform == Device.Android)
                Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Sets Pan regardless of the mode in force before OnAppearing.
            if (Device.RuntimePlatform == Device.Android)
                Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
        }
    }
}
