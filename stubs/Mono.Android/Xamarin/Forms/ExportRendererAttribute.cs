// Stand-in for Xamarin.Forms.ExportRendererAttribute (Xamarin.Forms.Platform.Android): how an app
// registers its renderers.
using System;

namespace Xamarin.Forms
{
    /// <summary>
    /// Registers, for the assembly, the renderer <paramref name="target"/> for the elements of type
    /// <paramref name="handler"/>; <see cref="Forms.Init"/> reads these attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        /// <summary>
        /// Registers <paramref name="target"/> as the renderer of <paramref name="handler"/>.
        /// </summary>
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
