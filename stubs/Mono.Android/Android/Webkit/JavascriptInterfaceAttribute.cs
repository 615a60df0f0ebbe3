// Stand-in for Android.Webkit.JavascriptInterfaceAttribute (Mono.Android): marks what a page's
// script may call.
using System;

namespace Android.Webkit
{
    /// <summary>
    /// Marks a method that a page's script may call.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }
}
