/// <summary>
/// Ultralink types 1 to 16, in the order of the 4.1.4.U1 to U16 texts; AlphaAmaze and FireFlyFlash
/// are the two rare ones.
/// </summary>
public enum UltralinkType
{
    UNKNOWN = 0,
    Edge = 1,
    Body,
    Chain,
    Pivot,
    Brace,
    Energy,
    Accelerator,
    Thruster,
    Seeker,
    Disruptor,
    Boost,
    Repulsor,
    IBeam,
    IAxis,
    IBolt,
    IField,
    AlphaAmaze = Repulsor,
    FireFlyFlash = IField,
}
