// Stand-in for Android.Runtime.GeneratedEnumAttribute (Mono.Android): marks a bound enum parameter.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Marks a parameter or return value whose enum type was generated from Java constants.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
