/// <summary>
/// What the screens ask of the connection: whether it is up, and whether received packets are
/// handed out.
/// </summary>
public interface IConnectManager
{
    bool isConnected();
    void EnableResolvePacket(bool bEnable);
}
