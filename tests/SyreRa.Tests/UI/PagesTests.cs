using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Autofac;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Shared;
using SyreRa.Core.Initializers;
using SyreRa.UI;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Initializers;
using SyreRa.UI.Pages;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.UI
{
    /// <summary>
    /// Every screen UIInitializer maps opens: its page is built from its XAML with its view model,
    /// under the Android stand-in's Xamarin.Forms platform, and appears.
    /// </summary>
    [Collection("UIEntities")]
    public class PagesTests : IDisposable
    {
        public void Dispose()
        {
            CoreInitializer.Container = null;
            Application.Current = null;
        }

        [Fact]
        public void EveryMappedPageOpensWithItsViewModel()
        {
            var mappings = RecordMappings();
            Assert.NotEmpty(mappings);

            CoreInitializer.Init(new TestPlatformInitializer(), new UIInitializer(),
                new MSBuildConfiguration { Configuration = BuildConfigurations.Debug, Platform = BuildPlatforms.Android });
            Forms.Init(new Activity(), null);
            var app = new App();
            Application.Current = app;
            var navigationHelper = CoreInitializer.Container.Resolve<INavigationHelper>();

            var failures = new List<string>();
            foreach (var (key, pageType, viewModelType) in mappings)
            {
                try
                {
                    if (viewModelType == null)
                        OpenReadOnlyPage(pageType, key);
                    else
                        OpenPage(navigationHelper, key, pageType, viewModelType);
                }
                catch (Exception exception)
                {
                    var inner = exception is TargetInvocationException { InnerException: { } e } ? e : exception;
                    failures.Add($"{pageType.Name}: {inner.GetType().Name}: {inner.Message}");
                }
            }

            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }

        /// <summary>
        /// Runs UIInitializer's mapping against a recorder, as the app runs it against the
        /// navigation helper.
        /// </summary>
        private static List<(Type Key, Type Page, Type ViewModel)> RecordMappings()
        {
            var recorder = DispatchProxy.Create<INavigationHelper, MappingRecorder>();
            var builder = new ContainerBuilder();
            builder.RegisterInstance(recorder).As<INavigationHelper>();
            new UIInitializer().RegisterElements(builder.Build());
            return ((MappingRecorder)(object)recorder).Mappings;
        }

        /// <summary>
        /// Builds the page as navigation does (its view model from the container), checks that it
        /// shows that view model, then makes it appear without running the view model's load.
        /// </summary>
        private static void OpenPage(INavigationHelper navigationHelper, Type viewModelInterface, Type pageType, Type viewModelType)
        {
            var view = (IBaseAppView)typeof(INavigationHelper).GetMethod(nameof(INavigationHelper.SetupModelAndGetView))
                .MakeGenericMethod(viewModelInterface)
                .Invoke(navigationHelper, new object[] { null, null, false, default(SyreRa.Core.Entities.Constants.ParentPageKey) });

            Assert.IsType(pageType, view);
            Assert.IsAssignableFrom(viewModelType, view.Model);

            view.AppearingCommand = null;

            if (view is Page page)
            {
                Application.Current.MainPage = new NavigationPage(page);
                ((IPageController)page).SendAppearing();
                ((IPageController)page).SendDisappearing();
            }
            else
            {
                Assert.IsAssignableFrom<TemplatedContentView>(view);
            }
        }

        /// <summary>
        /// Builds a read-only page and binds it to a new model, as NavigateToReadOnlyPageAsync
        /// does.
        /// </summary>
        private static void OpenReadOnlyPage(Type pageType, Type modelType)
        {
            var page = (Page)Activator.CreateInstance(pageType);
            var constructor = modelType.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
            page.BindingContext = constructor.Invoke(constructor.GetParameters().Select(p => (object)null).ToArray());

            Application.Current.MainPage = new NavigationPage(page);
            ((IPageController)page).SendAppearing();
            ((IPageController)page).SendDisappearing();
        }
    }
}
