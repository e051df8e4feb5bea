/// <summary>
/// Error codes: NO_ERROR is zero, each failure is negative, and -7 through -10 are skipped.
/// </summary>
public enum eErrCode
{
    NO_ERROR, 
    LoginError       = -1, 
    KickCon          = -2, 
    KickOtherCon     = -3, 
    ServerMaintain   = -4, 
    ErrorAuth        = -5, 
    CreateAccFail    = -6, 
    CreateFail       = -11, 
    DataError        = -12, 
}
