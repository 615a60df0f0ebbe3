/*
 * Implements INavigationHelper so view models can run without moving pages. SetMainPage and both
 * SendDataToModel overloads append to public lists that a test reads afterwards, and every
 * navigation, pop and register call returns at once with no effect. The two lists are the only
 * state. They grow in call order, keep duplicates and are never cleared here, so a test that
 * reuses one instance also sees earlier entries. GetModel and SetupModelAndGetView throw
 * NotSupportedException, so code that needs a real view or model from the helper cannot run
 * against this class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmHelpers;
using SyreRa.Core.Entities.Constants;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Navigation;
using Xamarin.Forms;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// Records the root pages set and the data sent between view models; moves no pages.
    /// </summary>
    public class RecordingNavigationHelper : INavigationHelper
    {
        /// <summary>
        /// One entry per SetMainPage call, holding only the view-model type argument; for example
        /// SetMainPage&lt;A&gt; followed by SetMainPage&lt;A&gt; leaves [A, A].
        /// </summary>
        public List<Type> MainPages { get; } = new List<Type>();

        /// <summary>
        /// Each entry pairs the TRecipient type with the object passed; the sender type and any
        /// page key are dropped, so a test cannot tell which overload was called.
        /// </summary>
        public List<(Type Recipient, object Data)> SentData { get; } = new List<(Type, object)>();

        /// <summary>
        /// Plain settable properties that no method here reads or writes, so they hold whatever a
        /// test assigns.
        /// </summary>
        public Page CurrentPage { get; set; }
        public Dictionary<string, object> NotificationPayloadOptions { get; set; }

        /// <summary>
        /// Only typeof(T) is recorded; app, useNavigationPage, loadParameter, preload and
        /// transferData are ignored, so transferData never reaches SentData.
        /// </summary>
        public void SetMainPage<T>(Application app, bool useNavigationPage = true, object loadParameter = null, bool preload = false, object transferData = null) where T : class, INavigatingViewModel
            => MainPages.Add(typeof(T));

        public void SendDataToModel<TSender, TRecipient>(object dataToSend) where TSender : class, INavigatingViewModel where TRecipient : class, INavigatingViewModel
            => SentData.Add((typeof(TRecipient), dataToSend));

        /// <summary>
        /// Records exactly what the overload without a key records; pageKey is discarded.
        /// </summary>
        public void SendDataToModel<TSender, TRecipient>(object dataToSend, ParentPageKey pageKey) where TSender : class, INavigatingViewModel where TRecipient : class, INavigatingViewModel
            => SentData.Add((typeof(TRecipient), dataToSend));

        /// <summary>
        /// This and the Task-returning navigation members below return an already completed task
        /// and change nothing, so awaiting them never waits and the NavigationStack of a passed
        /// INavigation stays as it was.
        /// </summary>
        public Task BroadcastToAllModels(string message) => Task.CompletedTask;
        public Task ClearData() => Task.CompletedTask;
        /// <summary>
        /// Throws on every call instead of building a model.
        /// </summary>
        public T GetModel<T>() where T : class, INavigatingViewModel => throw new NotSupportedException();
        public Task NavigateAndRemovePreviousAsync<T>(INavigation navigation, object commandParameter = null, object loadParameter = null) where T : class, INavigatingViewModel => Task.CompletedTask;
        public Task NavigateAndRemovePreviousAsync<T>(INavigation navigation, ParentPageKey key, object commandParameter, object loadParameter = null) where T : class, INavigatingViewModel => Task.CompletedTask;
        public Task NavigateModalAndRemovePreviousAsync<T>(INavigation navigation, object commandParameter, object loadParameter = null) where T : class, INavigatingViewModel => Task.CompletedTask;
        public Task NavigateModalAndRemovePreviousAsync<T>(INavigation navigation, ParentPageKey key, object commandParameter, object loadParameter = null) where T : class, INavigatingViewModel => Task.CompletedTask;
        public Task NavigateAsync<T>(INavigation navigation, object commandParameter = null, bool isAnalyticsTracked = false, object loadParameter = null) where T : class, INavigatingViewModel => Task.CompletedTask;
        public Task NavigateAsync<T>(INavigation navigation, ParentPageKey key, bool preload = false, object commandParameter = null, bool isAnalyticsTracked = false, object loadParameter = null) where T : class, INavigatingViewModel => Task.CompletedTask;
        public Task NavigateModalAsync<T>(INavigation navigation, object commandParameter = null, bool useActualModal = false, object loadParameter = null) where T : class, INavigatingViewModel => Task.CompletedTask;
        public Task NavigateModalAsync<T>(INavigation navigation, object commandParameter, bool useActualModal, ParentPageKey key, object loadParameter = null) where T : class, INavigatingViewModel => Task.CompletedTask;
        public Task NavigateToReadOnlyPageAsync<T>(INavigation navigation, T observableObject, bool isAnalyticsTracked = false, bool isModal = false) where T : ObservableObject => Task.CompletedTask;
        public Task PopAsync<T>(INavigation navigation) where T : INavigatingViewModel => Task.CompletedTask;
        public Task PopAsync(INavigation navigation, bool isModal = false) => Task.CompletedTask;
        public Task PopModalAsync() => Task.CompletedTask;
        public Task PopToAsync<T>(INavigation navigation, bool isAnimated = true, bool useMainPageNavigation = false) where T : class, INavigatingViewModel => Task.CompletedTask;
        public Task PopToAsync<T>(INavigation navigation, bool isAnimated, ParentPageKey parentPage, bool useMainPageNavigation = false) where T : class, INavigatingViewModel => Task.CompletedTask;
        public Task PopToRootAndNavigateAsync<T>(INavigation navigation, object commandParameter = null, bool isAnalyticsTracked = false, object loadParameter = null) where T : class, INavigatingViewModel => Task.CompletedTask;
        /// <summary>
        /// Registrations are accepted and forgotten, so nothing maps views to models here.
        /// </summary>
        public void Register<T, TView, TModel>() where T : class, INavigatingViewModel where TView : IBaseAppView<T> where TModel : T { }
        public void RegisterReadOnlyPage<T, TPage>() where T : ObservableObject where TPage : Page { }
        public Task RemovePreviousPageAsync(INavigation navigation) => Task.CompletedTask;
        public IBaseAppView<T> SetupModelAndGetView<T>(object commandParameter = null, object loadParameter = null, bool preload = false, ParentPageKey pageKey = default) where T : class, INavigatingViewModel => throw new NotSupportedException();
    }
}
