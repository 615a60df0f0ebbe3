// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity (Xamarin.Forms.Platform.Android):
// the activity that hosts a Xamarin.Forms application.
using System;
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Hosts a Xamarin.Forms application and ties it to the activity's lifecycle, as the platform
    /// does: the first start sends the app's OnStart, a later start OnResume, a stop OnSleep; while
    /// resumed the activity shows the app's pages (Appearing/Disappearing follow navigation, and
    /// the pages on screen disappear when it stops, after the app's OnSleep).
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        private Application _application;
        private PagePresenter _presenter;
        private bool _started;

        /// <summary>
        /// Makes <paramref name="application"/> the current application and shows its pages in this
        /// activity. Call after <see cref="Forms.Init"/>, from OnCreate.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized)
            {
                throw new InvalidOperationException("Call Forms.Init (activity, bundle) before LoadApplication.");
            }

            Application.SetCurrentApplication(application);
            _presenter?.Detach();
            _application = application;
            _presenter = new PagePresenter(application);
        }

        /// <inheritdoc/>
        public override void OnBackPressed()
        {
            if (_presenter != null && _presenter.SendBackButtonPressed())
            {
                return;
            }

            base.OnBackPressed();
        }

        /// <inheritdoc/>
        protected override void OnStart()
        {
            base.OnStart();
            if (_application == null)
            {
                return;
            }

            if (_started)
            {
                _application.SendResume();
            }
            else
            {
                _started = true;
                _application.SendStart();
            }
        }

        /// <inheritdoc/>
        protected override void OnResume()
        {
            base.OnResume();
            _presenter?.Attach();
        }

        /// <inheritdoc/>
        protected override void OnStop()
        {
            base.OnStop();
            _application?.SendSleep();
            _presenter?.Hide();
        }

        /// <inheritdoc/>
        protected override void OnDestroy()
        {
            _presenter?.Detach();
            _presenter = null;
            base.OnDestroy();
        }
    }
}
