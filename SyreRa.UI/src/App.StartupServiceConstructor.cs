/*
 * Starts the app: registers the Syncfusion licence, launches the startup service's Init in the
 * background and takes the start view model's view as the starting page, while the lifecycle hooks
 * do nothing.
 */
using System.Threading.Tasks;
using Autofac;
using SyreRa.Core.Core.Services;
using SyreRa.UI.Entities;
using SyreRa.UI.Entities.Utils;
using SyreRa.UI.Services;
using SyreRa.UI.Services.Utils;
using SyreRa.UI.View;
using SyreRa.UI.ViewModel.Base;
using Syncfusion.Licensing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI
{
    public partial class App : Application
    {
        #region Lifecycle

        public App()
        {
            InitializeComponent();

            SyncFusionLicence.Register(@"YOUR_SYNCFUSION_LICENSE_KEY");
            var startupService = MainContainer.MainCont.Resolve<IStartupService>();

            // Init runs on the thread pool and is not awaited, so the starting page below is
            // resolved while Init may still be running.
            Task.Run(() => startupService.Init());

            StartingPage = MainContainer.MainCont.ResolveOptional<IStartViewModel>().GetView();
        }



        protected override void OnSleep()
        {
            
        }

        protected override void OnResume()
        {
            
        }

        protected override void OnStart()
        {
            
        }

        #endregion
    }
}
