/*
 * Writes one line for each message to the Inner Space console, marked with its level.
 */
using InnerSpaceAPI;

namespace EVElution.Controllers
{
    public class LogController
    {
        public void LogInfo(string message)
        {
            InnerSpace.Echo("[Info] " + message);
        }

        public void LogWarning(string message)
        {
            InnerSpace.Echo("[Warning] " + message);
        }
    }
}
