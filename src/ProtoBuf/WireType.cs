using System;

namespace ProtoBuf
{
    /// <summary>
    /// Indicates the encoding used for each block in a protocol-buffers stream. This mostly impacts on how
    /// the length is interpreted.
    /// </summary>
    public enum WireType
    {
        /// <summary>
        /// Indicates an unknown wire-type; this usually indicates an error or a pending fixup.
        /// </summary>
        None = -1,

        /// <summary>
        /// Indicates that a Varint will follow; this is a byte-based encoding using 7 bits of each byte for
        /// payload data, and the most significant bit as a continuation flag.
        /// </summary>
        Variant = 0,

        /// <summary>
        /// Indicates that a fix-length 64-bit value will follow (but is not otherwise specified - for example 
        /// raw binary, double or signed integer)
        /// </summary>
        Fixed64 = 1,

        /// <summary>
        /// Indicates that a string will follow - a variant-encoded length followed by the appropriate
        /// number of bytes
        /// </summary>
        String = 2,

        /// <summary>
        /// Obsolete (and undocumented) StartGroup marker; do not use
        /// </summary>
        StartGroup = 3,

        /// <summary>
        /// Obsolete (and undocumented) EndGroup marker; do not use
        /// </summary>
        EndGroup = 4,

        /// <summary>
        /// Indicates that a fix-length 32-bit value will follow (but is not otherwise specified - for example 
        /// raw binary, float or signed integer)
        /// </summary>
        Fixed32 = 5,

        /// <summary>
        /// Indicates a variable-length value that represents a signed integer (variant encoding). Zigzag
        /// encoding is used.
        /// </summary>
        SignedVariant = 8
    }
}
