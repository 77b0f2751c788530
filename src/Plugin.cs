/*
 * BepInEx entry point. On Awake it stores itself as the shared instance, sets up both logging
 * wrappers, loads the bundle assets and then builds the item, which reads those assets.
 */
using BepInEx;
using R2API;

namespace HexOfMelancholy
{
    [BepInPlugin(PluginInfo.PLUGIN_GUID, PluginInfo.PLUGIN_NAME, PluginInfo.PLUGIN_VERSION)]
    [BepInDependency(ItemAPI.PluginGUID)]
    [BepInDependency("com.bepis.r2api.language")]
    public class Plugin : BaseUnityPlugin {
        public PluginLogger PluginLogger;
        public static Plugin Instance { get; private set; }

        public void Awake() {
            Instance = this;
            Log.Init(Logger);
            PluginLogger = new PluginLogger(Logger);
            Assets.Initialize();
            Items.Initialize();
        }
    }
}
