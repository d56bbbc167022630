using System.IO;

namespace ProtoBuf
{
    /// <summary>
    /// Indicates that the implementing type supports storing extension data
    /// </summary>
    public interface IExtensible
    {
        /// <summary>
        /// When createIfMissing is false, the caller must cope with no extension object being
        /// present.
        /// </summary>
        IExtension GetExtensionObject(bool createIfMissing);
    }

    /// <summary>
    /// Abstracts the behavior needed to store partially-consumed data from an IExtensible object
    /// </summary>
    public interface IExtension
    {
        Stream BeginAppend();
        /// <summary>
        /// The commit flag decides whether the appended data is kept.
        /// </summary>
        void EndAppend(Stream stream, bool commit); // must be called in a finally block

        Stream BeginQuery();
        void EndQuery(Stream stream); // must be called in a finally block

        int GetLength();
    }
}
