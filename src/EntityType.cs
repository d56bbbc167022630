/// <summary>
/// Block and prop type codes; the numbers are saved with the board and fed back to BounceFactory,
/// so they must match MyDefine (2 to 4 are unassigned).
/// </summary>
public enum EntityType
{
    Square = 1,
    AddBallItem = 5,
    AddStarItem = 6,
    TriangleBL = 7,
    TriangleBR = 8,
    TriangleTL = 9,
    TriangleTR = 10,
    CopyBall = 11,
    ScatterBall = 12,
    RaycastPropR = 13,
    RaycastPropC = 14,
    ReboundProp = 15,
    DeadProp = 16,
}
