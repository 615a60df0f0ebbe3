// Stand-in for Java.Lang.Object (Mono.Android): the base of every bound Java type.
using System;

namespace Java.Lang
{
    /// <summary>
    /// Base of the Java-side types; disposing releases nothing here, as no Java peer exists.
    /// </summary>
    public class Object : IDisposable
    {
        /// <summary>
        /// Releases the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Override to release what a derived type holds.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
