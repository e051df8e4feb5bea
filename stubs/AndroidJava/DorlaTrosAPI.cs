// Stand-in for the bike platform's system API (dorlatros.api.DorlaTrosAPI): the system is ready at once
// (event 1). Main.WaitDorlaTrosSystemReady asks it; nothing in the game calls that method today.
namespace dorlatros.api
{
    public class DorlaTrosAPI
    {
        public static int GetEvent() { return 1; }
    }
}
