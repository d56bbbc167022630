using System;

namespace ProtoBuf
{
    /// <summary>
    /// Extends type-codes used by .NET with some "well known" bcl types
    /// </summary>
    internal enum ProtoTypeCode
    {

        /// <summary>
        /// The null reference.
        /// </summary>
        Empty = 0,
        /// <summary>
        /// Not a recognized type
        /// </summary>
        Unknown = 1, // common to most/all frameworks

        // these types are used by .NET
        /// <summary>
        /// The boolean type
        /// </summary>
        Boolean = 3,
        /// <summary>
        /// The character type
        /// </summary>
        Char = 4,
        /// <summary>
        /// The signed 8-bit integer type
        /// </summary>
        SByte = 5,
        /// <summary>
        /// The unsigned 8-bit integer type
        /// </summary>
        Byte = 6,
        /// <summary>
        /// The signed 16-bit integer type
        /// </summary>
        Int16 = 7,
        /// <summary>
        /// The unsigned 16-bit integer type
        /// </summary>
        UInt16 = 8,
        /// <summary>
        /// The signed 32-bit integer type
        /// </summary>
        Int32 = 9,
        /// <summary>
        /// The unsigned 32-bit integer type
        /// </summary>
        UInt32 = 10,
        /// <summary>
        /// The signed 64-bit integer type
        /// </summary>
        Int64 = 11,
        /// <summary>
        /// The unsigned 64-bit integer type
        /// </summary>
        UInt64 = 12,
        /// <summary>
        /// The IEEE 32-bit floating point type
        /// </summary>
        Single = 13,
        /// <summary>
        /// The IEEE 64-bit floating point type
        /// </summary>
        Double = 14,
        /// <summary>
        /// The decimal type
        /// </summary>
        Decimal = 15,
        /// <summary>
        /// The DateTime type
        /// </summary>
        DateTime = 16,
        /// <summary>
        /// A string encoded as UTF-8
        /// </summary>
        String = 18,

        // these additional codes correspond to other well-known types

        /// <summary>
        /// The TimeSpan type
        /// </summary>
        TimeSpan = 100, // 100-199 are for common non-framework datatypes
        /// <summary>
        /// A sequence of bytes
        /// </summary>
        ByteArray = 101, // ditto
        /// <summary>
        /// The Guid type
        /// </summary>
        Guid = 102,
        /// <summary>
        /// The Uri type
        /// </summary>
        Uri = 103,
        /// <summary>
        /// A Type instance
        /// </summary>
        Type = 104,
    }
}
