// Stand-in for Java.Lang.ICharSequence (Mono.Android): java.lang.CharSequence.
namespace Java.Lang
{
    /// <summary>
    /// A readable run of characters; its text is what <c>ToString()</c> gives.
    /// </summary>
    public interface ICharSequence
    {
        /// <summary>
        /// The number of characters.
        /// </summary>
        int Length();

        /// <summary>
        /// The character at <paramref name="index"/>.
        /// </summary>
        char CharAt(int index);
    }
}
