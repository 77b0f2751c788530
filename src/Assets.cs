/*
 * Loads an asset bundle embedded in the plugin assembly and keeps one sprite and two prefabs from
 * it in static fields. Other code reads those fields, so Initialize must run before them.
 */
using System.IO;
using System.Reflection;
using UnityEngine;

namespace HexOfMelancholy {
    class Assets {
        private static AssetBundle bundle;
        public static Sprite hexMelancholyIcon;

        public static GameObject hexMelancholyDisplay;

        public static GameObject hexMelancholyPickup;

        public static void Initialize() {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Melancholy.assets")) {
                bundle = AssetBundle.LoadFromStream(stream);
                Log.Info("Loaded AssetBundle Melancholy.assets:");
                // Lists every asset name in the bundle. The LoadAsset calls below must match these
                // lowercase paths exactly.
                Log.Info(string.Join(", ", bundle.GetAllAssetNames()));

                hexMelancholyIcon = bundle.LoadAsset<Sprite>("assets/bundles/melancholy/items/melancholy/texicon.png");
                hexMelancholyDisplay = bundle.LoadAsset<GameObject>("assets/bundles/melancholy/items/melancholy/displaymelancholy.prefab");
                hexMelancholyPickup = bundle.LoadAsset<GameObject>("assets/bundles/melancholy/items/melancholy/pickupmelancholy.prefab");
            }
        }
    }
}
