/*
 * Frames from VersionChecker must reach the platform sign-in screen, leaving Main and its bike
 * input set.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void FramesFromVersionCheckerReachThePlatformSignIn()
    {
        using (Session s = new Session().Start())
        {
            s.Until(() => Session.Screen<GUIdorlaTroLogin>() != null, what: "DORLATRO_LOGIN");
            Assert.NotNull(Main.m_instance);
            Assert.NotNull(Main.g_bikeInput);
        }
    }
}
