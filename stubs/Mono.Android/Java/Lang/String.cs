// Stand-in for Java.Lang.String (Mono.Android): a Java string, used where an ICharSequence is asked.
namespace Java.Lang
{
    /// <summary>
    /// Wraps a .NET string as an <see cref="ICharSequence"/>.
    /// </summary>
    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        /// <summary>
        /// A Java string holding <paramref name="value"/>.
        /// </summary>
        public String(string value)
        {
            _value = value ?? string.Empty;
        }

        /// <inheritdoc/>
        public int Length() => _value.Length;

        /// <inheritdoc/>
        public char CharAt(int index) => _value[index];

        /// <summary>
        /// The text.
        /// </summary>
        public override string ToString() => _value;
    }
}
