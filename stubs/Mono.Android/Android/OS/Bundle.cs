// Stand-in for Android.OS.Bundle (Mono.Android): a map of named values (intent extras, saved state).
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// Named values of any kind.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// The value under <paramref name="key"/> whatever its kind, or null.
        /// </summary>
        public object Get(string key) => key != null && _values.TryGetValue(key, out object value) ? value : null;

        /// <summary>
        /// Whether a value is stored under <paramref name="key"/>.
        /// </summary>
        public bool ContainsKey(string key) => _values.ContainsKey(key);

        /// <summary>
        /// The names of the stored values.
        /// </summary>
        public ICollection<string> KeySet() => _values.Keys;

        /// <summary>
        /// Stores a string.
        /// </summary>
        public void PutString(string key, string value) => Put(key, value);

        /// <summary>
        /// The string under <paramref name="key"/>, or null when there is none or it is not text.
        /// </summary>
        public string GetString(string key) => Get(key) as string;

        /// <summary>
        /// The text under <paramref name="key"/> (a string or a char sequence), or null.
        /// </summary>
        public string GetCharSequence(string key) => Get(key) is Java.Lang.ICharSequence chars ? chars.ToString() : GetString(key);

        internal void Put(string key, object value) => _values[key] = value;
    }
}
