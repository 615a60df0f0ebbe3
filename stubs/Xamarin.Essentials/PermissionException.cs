// Stand-in for Xamarin.Essentials.PermissionException (thrown when the app lacks a permission the call needs).
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Thrown when the app lacks a permission the call needs.
    /// </summary>
    public class PermissionException : UnauthorizedAccessException
    {
    }
}
