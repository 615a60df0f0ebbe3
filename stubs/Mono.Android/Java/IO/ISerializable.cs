// Stand-in for Java.IO.ISerializable (Mono.Android): java.io.Serializable, a kind of intent extra.
namespace Java.IO
{
    /// <summary>
    /// Marks a value that an intent can carry as a serializable extra.
    /// </summary>
    public interface ISerializable
    {
    }
}
