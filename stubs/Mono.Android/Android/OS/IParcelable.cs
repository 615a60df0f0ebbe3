// Stand-in for Android.OS.IParcelable (Mono.Android): a value an intent or bundle can carry.
namespace Android.OS
{
    /// <summary>
    /// Marks a value that an intent can carry as a parcelable extra.
    /// </summary>
    public interface IParcelable
    {
    }
}
