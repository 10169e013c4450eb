using BitFactory.Logging;

namespace org.renlarex.utility
{
    /// <summary>
    /// General helpers, logging to the use case's logger.
    /// </summary>
    public class Utils
    {
        public Utils(Logger logger)
        {
        }
    }
}
