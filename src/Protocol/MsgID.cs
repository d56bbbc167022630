/*
 * A protocol-buffer enum of message ids starting at 1000. Each ProtoEnum attribute fixes the wire
 * value equal to the C# value, so the two stay in step.
 */
namespace Protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"MsgID")]
    public enum MsgID
    {
            
        /// <summary>
        /// Min equals the lowest id. The members after it run consecutively from 1001 to 1005, and
        /// the first four name client connection events.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name=@"Min", Value=1000)]
        Min = 1000,
            
        [global::ProtoBuf.ProtoEnum(Name=@"CLIENT_CONNECTED", Value=1001)]
        CLIENT_CONNECTED = 1001,
            
        [global::ProtoBuf.ProtoEnum(Name=@"CLIENT_CONNECT_FAILED", Value=1002)]
        CLIENT_CONNECT_FAILED = 1002,
            
        [global::ProtoBuf.ProtoEnum(Name=@"CLIENT_DISCONNECT", Value=1003)]
        CLIENT_DISCONNECT = 1003,
            
        [global::ProtoBuf.ProtoEnum(Name=@"CLIENT_NO_RESPONSE", Value=1004)]
        CLIENT_NO_RESPONSE = 1004,
            
        [global::ProtoBuf.ProtoEnum(Name=@"ERIC_TEST", Value=1005)]
        ERIC_TEST = 1005
    }
}
