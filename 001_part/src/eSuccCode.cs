/// <summary>
/// Has no named members, so any value comes from an integer cast.
/// </summary>
public enum eSuccCode
{
}
