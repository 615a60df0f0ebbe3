// Stand-in for Android.App.ServiceAttribute (Mono.Android): declares a service in the manifest.
using System;

namespace Android.App
{
    /// <summary>
    /// Declares a service.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        /// <summary>The Java name it is declared under.</summary>
        public string Name { get; set; }
    }
}
