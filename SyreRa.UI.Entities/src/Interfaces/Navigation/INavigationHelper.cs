/*
 * Declares the navigation service that ties view model contracts to views and moves between pages
 * on a Xamarin.Forms INavigation stack. Generic targets are reference types that implement
 * INavigatingViewModel, while read-only pages use any ObservableObject with a Page type. Overloads
 * that take a ParentPageKey carry a key through the same push, pop, send and setup operations. The
 * helper also keeps the current page, a string-keyed notification payload and a broadcast to
 * models.
 */
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.Interfaces.Navigation
{
    public interface INavigationHelper
    {
        Page CurrentPage { get; set; }
        System.Collections.Generic.Dictionary<string, object> NotificationPayloadOptions { get; set; }
        Task BroadcastToAllModels(string message);
        Task ClearData();
        /// <summary>
        /// T must be a reference type that implements INavigatingViewModel; a type that only
        /// derives from ObservableObject does not meet this constraint.
        /// </summary>
        T GetModel<T>() where T : class, INavigatingViewModel;
        /// <summary>
        /// Here commandParameter and loadParameter both default to null, while the ParentPageKey
        /// overload below requires commandParameter.
        /// </summary>
        Task NavigateAndRemovePreviousAsync<T>(Xamarin.Forms.INavigation navigation, object commandParameter = null, object loadParameter = null) where T : class, INavigatingViewModel;
        Task NavigateAndRemovePreviousAsync<T>(Xamarin.Forms.INavigation navigation, ParentPageKey key, object commandParameter, object loadParameter = null) where T : class, INavigatingViewModel;
        Task NavigateModalAndRemovePreviousAsync<T>(Xamarin.Forms.INavigation navigation, object commandParameter, object loadParameter = null) where T : class, INavigatingViewModel;
        Task NavigateModalAndRemovePreviousAsync<T>(Xamarin.Forms.INavigation navigation, ParentPageKey key, object commandParameter, object loadParameter = null) where T : class, INavigatingViewModel;
        /// <summary>
        /// isAnalyticsTracked defaults to false both here and in the ParentPageKey overload.
        /// </summary>
        Task NavigateAsync<T>(Xamarin.Forms.INavigation navigation, object commandParameter = null, bool isAnalyticsTracked = false, object loadParameter = null) where T : class, INavigatingViewModel;
        Task NavigateAsync<T>(Xamarin.Forms.INavigation navigation, ParentPageKey key, bool preload = false, object commandParameter = null, bool isAnalyticsTracked = false, object loadParameter = null) where T : class, INavigatingViewModel;
        Task NavigateModalAsync<T>(Xamarin.Forms.INavigation navigation, object commandParameter = null, bool useActualModal = false, object loadParameter = null) where T : class, INavigatingViewModel;
        Task NavigateModalAsync<T>(Xamarin.Forms.INavigation navigation, object commandParameter, bool useActualModal, ParentPageKey key, object loadParameter = null) where T : class, INavigatingViewModel;
        /// <summary>
        /// T is the type of the observableObject instance passed in, and its ObservableObject
        /// constraint matches RegisterReadOnlyPage rather than Register.
        /// </summary>
        Task NavigateToReadOnlyPageAsync<T>(Xamarin.Forms.INavigation navigation, T observableObject, bool isAnalyticsTracked = false, bool isModal = false) where T : ObservableObject;
        /// <summary>
        /// Unlike the other generic members, T is constrained only to INavigatingViewModel, with no
        /// class constraint.
        /// </summary>
        Task PopAsync<T>(Xamarin.Forms.INavigation navigation) where T : INavigatingViewModel;
        Task PopAsync(Xamarin.Forms.INavigation navigation, bool isModal = false);
        Task PopModalAsync();
        Task PopToAsync<T>(Xamarin.Forms.INavigation navigation, bool isAnimated = true, bool useMainPageNavigation = false) where T : class, INavigatingViewModel;
        Task PopToAsync<T>(Xamarin.Forms.INavigation navigation, bool isAnimated, ParentPageKey parentPage, bool useMainPageNavigation = false) where T : class, INavigatingViewModel;
        Task PopToRootAndNavigateAsync<T>(Xamarin.Forms.INavigation navigation, object commandParameter = null, bool isAnalyticsTracked = false, object loadParameter = null) where T : class, INavigatingViewModel;
        /// <summary>
        /// Registration ties a view model contract T to its view TView and its concrete class TModel,
        /// which must implement T; navigation to T needs this registration.
        /// </summary>
        void Register<T, TView, TModel>() where T : class, INavigatingViewModel where TView : IBaseAppView<T> where TModel : T;
        void RegisterReadOnlyPage<T, TPage>() where T : ObservableObject where TPage : Page;
        Task RemovePreviousPageAsync(INavigation navigation);
        /// <summary>
        /// Sender and recipient are named as contract types, not instances; the next overload adds
        /// a ParentPageKey.
        /// </summary>
        void SendDataToModel<TSender, TRecipient>(object dataToSend) where TSender : class, INavigatingViewModel where TRecipient : class, INavigatingViewModel;
        void SendDataToModel<TSender, TRecipient>(object dataToSend, ParentPageKey pageKey) where TSender : class, INavigatingViewModel where TRecipient : class, INavigatingViewModel;
        /// <summary>
        /// useNavigationPage defaults to true, and transferData is a separate optional object
        /// beside loadParameter.
        /// </summary>
        void SetMainPage<T>(Xamarin.Forms.Application app, bool useNavigationPage = true, object loadParameter = null, bool preload = false, object transferData = null) where T : class, INavigatingViewModel;
        /// <summary>
        /// pageKey falls back to default(ParentPageKey) when it is omitted.
        /// </summary>
        IBaseAppView<T> SetupModelAndGetView<T>(object commandParameter = null, object loadParameter = null, bool preload = false, ParentPageKey pageKey = default(ParentPageKey)) where T : class, INavigatingViewModel;
    }
}
