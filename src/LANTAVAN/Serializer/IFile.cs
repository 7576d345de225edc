/*
 * Stores save data as text or bytes under a file name and folder, reads it back as a chosen type,
 * and checks whether it exists.
 */
namespace LANTAVAN.Serializer
{
    public interface IFile
    {
        void WriteToDisk(string file, string fileName, string customPath);
        void WriteToDisk(byte[] file, string fileName, string customPath);
        T ReadFromDisk<T>(string fileName, string customPath) where T : class;
        string GetSaveLocationPrefix();
        bool CheckFileExists(string fileName, string customPath);
    }
}
