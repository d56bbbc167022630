using System;

namespace ProtoBuf
{
    /// <summary>
    /// Indicates the rules to be used for serialization
    /// </summary>
    [Flags]
    public enum MemberSerializationOptions
    {
        /// <summary>
        /// No special rules
        /// </summary>
        None = 0,
        /// <summary>
        /// Indicates that repeated elements should use packed encoding
        /// </summary>
        Packed = 1,
        /// <summary>
        /// Indicates that this member is mandatory, and that an error should be thrown if it is not
        /// populated. Note that this does not effect the wire format, but simply acts as a runtime check
        /// </summary>
        Required = 2,
        /// <summary>
        /// Indicates that collections are overwritten, rather than appended to
        /// </summary>
        OverwriteList = 16,
        /// <summary>
        /// Indicates that the value should be tracked for repeated references
        /// </summary>
        AsReference = 4,
        /// <summary>
        /// Indicates that the reference-tracking setting has been specified explicitly
        /// </summary>
        AsReferenceHasValue = 32,
        /// <summary>
        /// Indicates that the concrete type of the value should be written to the stream
        /// </summary>
        DynamicType = 8
    }

}
