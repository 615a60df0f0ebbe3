// Part of the Xamarin.Forms.Platform.Android stand-in: shows the app's pages as the Android renderers
// would, sending Appearing and Disappearing as pages come on and go off screen.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Tracks the page on screen: the top modal page, else the main page, and down from it the
    /// current page of each navigation or tabbed page. When that chain changes, the first page that
    /// left it gets Disappearing and the first page that joined it gets Appearing (Xamarin.Forms
    /// passes both on to the current pages below). As the renderers do, every element of the app
    /// is marked as having its native view (so it is measured through the platform services), gets
    /// the renderer registered for it (<see cref="Platform"/>), and the page on screen is laid out
    /// at the screen's size.
    /// </summary>
    internal sealed class PagePresenter
    {
        private readonly Application _application;
        private readonly ConditionalWeakTable<Page, object> _hooked = new ConditionalWeakTable<Page, object>();
        private List<Page> _shown = new List<Page>();
        private bool _attached;

        public PagePresenter(Application application)
        {
            _application = application;
            _application.PropertyChanged += OnApplicationPropertyChanged;
            _application.ModalPushed += OnModalPushed;
            _application.ModalPopped += OnModalPopped;
            _application.DescendantAdded += OnDescendantAdded;
            Hook(application.MainPage);
        }

        /// <summary>
        /// The activity's window shows the pages from now on.
        /// </summary>
        public void Attach()
        {
            _attached = true;
            Refresh();
        }

        /// <summary>
        /// The activity left the front: the pages disappear until it is attached again.
        /// </summary>
        public void Hide()
        {
            _attached = false;
            Refresh();
        }

        /// <summary>
        /// The window is gone: the pages disappear and later changes are ignored.
        /// </summary>
        public void Detach()
        {
            Hide();
            _application.PropertyChanged -= OnApplicationPropertyChanged;
            _application.ModalPushed -= OnModalPushed;
            _application.ModalPopped -= OnModalPopped;
            _application.DescendantAdded -= OnDescendantAdded;
        }

        /// <summary>
        /// Hands Back to the top page; a modal page that doesn't handle it is popped. Returns whether
        /// the app handled it.
        /// </summary>
        public bool SendBackButtonPressed()
        {
            IReadOnlyList<Page> modals = _application.NavigationProxy.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                {
                    _application.NavigationProxy.PopModalAsync();
                }

                return true;
            }

            return _application.MainPage?.SendBackButtonPressed() ?? false;
        }

        private void Refresh()
        {
            var chain = new List<Page>();
            Page page = _attached ? _application.NavigationProxy.ModalStack.LastOrDefault() ?? _application.MainPage : null;
            while (page != null)
            {
                chain.Add(page);
                page = (page as IPageContainer<Page>)?.CurrentPage;
            }

            int common = 0;
            while (common < _shown.Count && common < chain.Count && _shown[common] == chain[common])
            {
                common++;
            }

            List<Page> previous = _shown;
            _shown = chain;
            if (common < previous.Count)
            {
                ((IPageController)previous[common]).SendDisappearing();
            }

            if (common < chain.Count)
            {
                ((IPageController)chain[common]).SendAppearing();
            }

            if (chain.Count > 0)
            {
                Size screen = Device.Info.ScaledScreenSize;
                chain[0].Layout(new Rectangle(0, 0, screen.Width, screen.Height));
            }
        }

        private static void EnablePlatform(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
                Platform.CreateRenderer(visual, Forms.Context);
            }

            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                EnablePlatform(child);
            }
        }

        private void Hook(Element element)
        {
            if (!(element is Page page) || _hooked.TryGetValue(page, out _))
            {
                return;
            }

            EnablePlatform(page);
            _hooked.Add(page, null);
            if (page is IPageContainer<Page>)
            {
                page.PropertyChanged += OnContainerPropertyChanged;
                foreach (Element child in ((IElementController)page).LogicalChildren)
                {
                    Hook(child);
                }
            }
        }

        private void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                Hook(_application.MainPage);
                Refresh();
            }
        }

        private void OnModalPushed(object sender, ModalPushedEventArgs e)
        {
            Hook(e.Modal);
            Refresh();
        }

        private void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            Refresh();
        }

        private void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            EnablePlatform(e.Element);
            Hook(e.Element);
        }

        private void OnContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage")
            {
                Refresh();
            }
        }
    }
}
