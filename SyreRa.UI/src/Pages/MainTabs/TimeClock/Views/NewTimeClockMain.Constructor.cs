/*
 * Constructor half of a partial Xamarin.Forms templated content view for the time clock tab, bound
 * to a view model by the interface it implements.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.UI.BaseViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using TimeClockContracts = SyreRa.UI.Entities.Model.Contracts.MainTabs.TimeClock;
using System.Runtime.CompilerServices;
using MvvmHelpers;
using SyreRa.Components.Pins;
using SyreRa.Components.Maps;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.Components.Grids;
using SyreRa.UI.Pages.MainTabs.Reports.Views;
using SyreRa.Components.Components;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities;
using SyreRa.UI.Utilities;
using Autofac;

namespace SyreRa.UI.Pages.MainTabs.TimeClock.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewTimeClockMain : TemplatedContentView, IBaseAppView<INewTimeClockViewModel>
	{
		/// <summary>
		/// It takes no arguments and does nothing beyond loading markup.
		/// </summary>
		public NewTimeClockMain ()
		{
			// Builds the elements declared in the XAML; named elements are only usable after this
			// call.
			InitializeComponent ();
		}
	}
}
