/*
 * Constant identity values that the plugin attribute reads for its GUID, display name and version.
 */
namespace HexOfMelancholy
{
    public static class PluginInfo
    {
        public const string PLUGIN_ID = "HexOfMelancholy";
        public const string PLUGIN_NAME = "Hex Of Melancholy";
        public const string PLUGIN_AUTHOR = "JalnoVio";
        public const string PLUGIN_VERSION = "1.0.0";
        public const string PLUGIN_GUID = "com.jalnovio.melancholy";
    }
}
