/*
 * Content view that only loads its XAML-defined layout, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DefaultNoSearchResultsStateView : ContentView
	{
		public DefaultNoSearchResultsStateView()
		{
			// Builds the XAML-declared children; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
