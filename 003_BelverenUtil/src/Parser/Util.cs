/*
 * Hands out the names unnamed000, unnamed001 and onward from a shared counter, incremented under a
 * lock so each call gets a distinct number.
 */
namespace Belveren.Util.Parser
{
    internal static class Util
    {
        public static string GenerateRandomName()
        {
            lock (sync)
            {
                return "unnamed" + (random++).ToString("000");
            }
        }

        private static int random = 0;
        private static object sync = new object();
    }
}
