/*
 * Gives the test screen a page type to pair with ITestScreenViewModel; it carries no model, since
 * both Model properties return null, and nothing here invokes its commands.
 */
using System.Windows.Input;
using SyreRa.UI.Entities.Interfaces;
using Xamarin.Forms;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// The page registered for the test screen.
    /// </summary>
    public class TestScreenPage : ContentPage, IBaseAppView<ITestScreenViewModel>
    {
        public ICommand AppearingCommand { get; set; }
        public ICommand DisappearingCommand { get; set; }
        public ITestScreenViewModel Model => null;
        object IBaseAppView.Model => Model;
        public void DisposePage() { }
    }
}
