// Stand-in for Java.Interop.ExportAttribute (Mono.Android.Export): shows a method to Java by name.
using System;

namespace Java.Interop
{
    /// <summary>
    /// Shows the method to the Java side under <paramref name="name"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        /// <summary>
        /// Exports the method as <paramref name="name"/>.
        /// </summary>
        public ExportAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The name Java sees.
        /// </summary>
        public string Name { get; }
    }
}
