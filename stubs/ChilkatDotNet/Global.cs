// Stand-in for Chilkat .NET, written for this project: the library-wide unlock.

namespace Chilkat
{
    /// <summary>
    /// The stand-in needs no unlock code: unlocking always succeeds and the state is "unlocked" (2).
    /// </summary>
    public class Global
    {
        public int UnlockStatus { get; private set; }

        public bool UnlockBundle(string unlockCode)
        {
            UnlockStatus = 2;
            return true;
        }
    }
}
