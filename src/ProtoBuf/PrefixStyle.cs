namespace ProtoBuf
{
    /// <summary>
    /// Indicates the encoding used to represent protocol-buffers message data
    /// </summary>
    public enum PrefixStyle
    {
        /// <summary>
        /// No length-prefix is present
        /// </summary>
        None = 0,
        /// <summary>
        /// A protocol-buffers "base 128" variable-length integer (those these are widely
        /// known as "BER" or "Varint" encodings, the exact implementation of this encoding
        /// is specific to protocol-buffers)
        /// </summary>
        Base128 = 1,
        /// <summary>
        /// A fixed-length (little-endian) 32-bit integer
        /// </summary>
        Fixed32 = 2,
        /// <summary>
        /// A fixed-length (big-endian) 32-bit integer
        /// </summary>
        Fixed32BigEndian = 3,
    }
}
