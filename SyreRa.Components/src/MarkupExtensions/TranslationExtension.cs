using Xamarin.Forms;

namespace SyreRa.Components.MarkupExtensions
{
    /// <summary>
    /// The same lookup as <see cref="TranslateExtension"/>, under the name some pages use:
    /// {markupExtensions:Translation Key}.
    /// </summary>
    [ContentProperty(nameof(Key))]
    public class TranslationExtension : TranslateExtension
    {
    }
}
