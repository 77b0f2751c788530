// Stand-in for the BepInEx loader and the game's start, and for R2API's language module.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using HexOfMelancholy;
using RoR2;
using UnityEngine;

public static class Host {
    /// <summary>
    /// Adds the plug-in to a GameObject as the loader does, so that its Awake runs, then raises
    /// the game's onLoad.
    /// </summary>
    public static Plugin Load() {
        Plugin plugin = new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        RoR2Application.onLoad?.Invoke();
        return plugin;
    }

    /// <summary>
    /// Reads every *.language file beside the plug-in: the tokens under "strings" (every language)
    /// and under "en".
    /// </summary>
    public static Dictionary<string, string> LoadLanguage() {
        Dictionary<string, string> strings = new Dictionary<string, string>();
        string folder = Path.GetDirectoryName(typeof(Plugin).Assembly.Location);
        foreach (string file in Directory.GetFiles(folder, "*.language")) {
            foreach (JsonProperty language in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject()) {
                if (language.Name != "strings" && language.Name != "en") continue;
                foreach (JsonProperty token in language.Value.EnumerateObject()) strings[token.Name] = token.Value.GetString();
            }
        }
        return strings;
    }
}
