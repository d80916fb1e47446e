/*
 * Timeout values for background-agent locks; IsoFilesMutexTimeout is used as seconds.
 */
namespace RenleVex.Logic
{
    public static class BackgroundAgentConstants
    {
        public const double MutexTimeout = 2.0;
        public const double IsoFilesMutexTimeout = 3.0;
    }
}
