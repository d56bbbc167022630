namespace ProtoBuf
{
    /// <summary>
    /// Specifies the method used to infer which members of a type are serialized implicitly.
    /// </summary>
    public enum ImplicitFields
    {
        /// <summary>
        /// No members are automatically serialized; all members must be explicitly declared using ProtoMemberAttribute. 
        /// This is the default option. 
        /// </summary>
        None,
        /// <summary>
        /// Public members are implicitly serialized, with any non-public members being explicitly declared using ProtoMemberAttribute (or ProtoIgnoreAttribute if appropriate). 
        /// </summary>
        AllPublic,
        /// <summary>
        /// All fields (public and private) are implicitly serialized, unless ProtoIgnoreAttribute is used. 
        /// </summary>
        AllFields
    }
}
