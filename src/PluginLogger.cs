/*
 * An instance logging wrapper that forwards each level straight to the BepInEx source passed to
 * its constructor, without the file and line prefix that Log adds. MelancholyBehavior logs through
 * the one held by Plugin.
 */
using BepInEx.Logging;

namespace HexOfMelancholy
{
    public class PluginLogger
    {
        private ManualLogSource manualLogSource;

        public PluginLogger(ManualLogSource manualLogSource)
        {
            this.manualLogSource = manualLogSource;
        }

        public void LogFatal(object data) => manualLogSource.LogFatal(data);
        public void LogError(object data) => manualLogSource.LogError(data);
        public void LogWarning(object data) => manualLogSource.LogWarning(data);
        public void LogMessage(object data) => manualLogSource.LogMessage(data);
        public void LogInfo(object data) => manualLogSource.LogInfo(data);
        public void LogDebug(object data) => manualLogSource.LogDebug(data);
    }
}
