using System;

namespace ProtoBuf
{
    /// <summary>
    /// Indicates how .NET data should be encoded during serialization. This can be key if you want to transmit the same data that
    /// is represented differently by different platforms.
    /// </summary>
    public enum DataFormat
    {
        /// <summary>
        /// The default data format; a reasonable choice for general applications.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Variable-length encoding using the ZigZag convention to indicate sign. This is useful if negative numbers are
        /// expected frequently, where other encodings would be larger.
        /// </summary>
        ZigZag = 1,
        /// <summary>
        /// Not all platforms treat Int32 in the same way; some of the implementations transmit Int32 data as Int64 (or
        /// equivalent), effectively giving a non-zigzag model with 35 bits of payload. However, rather than change the 
        /// inferred wire-type for compatibility, this option simply instructs the endpoint that a 32-bit stream is in 
        /// use (despite the payload type). If a stream contains Int64 (or equivalent) values this may cause (quiet)
        /// data corruption from truncation.
        /// </summary>
        TwosComplement = 2,
        /// <summary>
        /// A fixed-size encoding; may be efficient when larger numbers are expected (depending upon message-size)
        /// </summary>
        FixedSize = 3,
        /// <summary>
        /// Group tokenizing can be applied to encode nested data, but is hard to infer correctly; for this reason the
        /// Group encoding is strongly discouraged, and may be incompatible with some libraries.
        /// </summary>
        Group = 4,
    }
}
