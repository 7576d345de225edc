/*
 * Turns objects into strings or bytes and back, with a flag choosing the secured form.
 */
namespace LANTAVAN.Serializer
{
    public interface ISerialize
    {
        string SerializeToString(object obj, bool secure);
        byte[] SerializeToBytes(object obj, bool secure);
        T Deserialize<T>(string file, bool secure);
        T Deserialize<T>(byte[] bytes, bool secure);
    }
}
