/*
 * Null checks written as extension methods, so they can be called on a null reference without
 * throwing.
 */
namespace SyreRa.Core.Entities.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsNull(this object toCheck)
        {
            return toCheck == null;
        }

        /// <summary>
        /// The opposite of <see cref="IsNull"/>.
        /// </summary>
        public static bool IsNotNull(this object toCheck)
        {
            return !toCheck.IsNull();
        }

        /// <summary>
        /// Gives the same result as IsNotNull; both negate IsNull.
        /// </summary>
        public static bool IsAssigned(this object toCheck)
        {
            return !toCheck.IsNull();
        }
    }
}
