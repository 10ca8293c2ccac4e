namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// ERawValueFormat - represents the different formats for raw signals
    /// </summary>
    public enum ERawValueFormat
    {
        /// <summary> Unsigned Int32 value  </summary>
        UnsignedInt32       = 0,

        /// <summary> Signed Int32 value    </summary>
        SignedInt32         = 1,

        /// <summary> Unsigned Int64 value  </summary>
        UnsignedInt64       = 2,

        /// <summary> Signed Int64 value    </summary>
        SignedInt64         = 3,

        /// <summary> Float value </summary>
        Float32             = 4,

        /// <summary> Double value</summary>
        Float64             = 5
    }
}
