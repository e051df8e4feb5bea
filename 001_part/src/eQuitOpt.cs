/// <summary>
/// Declares no members, so only integer casts give eQuitOpt values.
/// </summary>
public enum eQuitOpt
{
}
