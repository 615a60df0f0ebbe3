// Stand-in for Xamarin.CommunityToolkit's XAML schema: maps http://xamarin.com/schemas/2020/toolkit
// to the toolkit's views.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]
