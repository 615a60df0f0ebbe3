// Stand-in for Android.App.Service (Mono.Android): a component that runs without a screen.
namespace Android.App
{
    /// <summary>
    /// A service; the system (here: a run) creates it and calls its entry points.
    /// </summary>
    public abstract class Service : Android.Content.Context
    {
    }
}
