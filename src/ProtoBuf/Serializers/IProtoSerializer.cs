using System;

namespace ProtoBuf.Serializers
{
    /// <summary>
    /// Serializer for one expected type; Read gets the existing value and returns the result.
    /// </summary>
    internal interface IProtoSerializer
    {
        Type ExpectedType { get; }
        void Write(object value, ProtoWriter dest);
        object Read(object value, ProtoReader source);
        /// <summary>
        /// Indicates whether a value is needed from
        /// Read - typically when dealing with implicit
        /// sub-types or replace-semantics
        /// </summary>
        bool RequiresOldValue { get; }
        /// <summary>
        /// Indicates whether a return value should be used
        /// to override any provided value - typically for
        /// replace-semantics
        /// </summary>
        bool ReturnsValue { get; }
    }
}
