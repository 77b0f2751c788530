// Stand-in for the game: loads the plug-in, prints what it registered, then sets item counts on a
// player's and a monster's body as the arguments ask.
using System;
using System.Collections.Generic;
using System.Linq;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

Host.Load();
Dictionary<string, string> language = Host.LoadLanguage();

foreach (CustomItem added in ItemAPI.AddedItems) {
    ItemDef def = added.ItemDef;
    Console.WriteLine($"Registered item {def.name}");
    foreach (string token in new[] { def.nameToken, def.pickupToken, def.descriptionToken, def.loreToken }) {
        Console.WriteLine($"  {token}: {(language.TryGetValue(token, out string text) ? text : "(no text)")}");
    }
    Console.WriteLine($"  tier: {Name(def._itemTierDef)}, icon: {Name(def.pickupIconSprite)}, pickup model: {Name(def.pickupModelPrefab)}");
    foreach (GameObject prefab in added.ItemDisplayRules.DefaultRules.Concat(added.ItemDisplayRules.Values.SelectMany(rules => rules)).Select(rule => rule.followerPrefab).Distinct()) {
        ItemDisplay display = prefab.GetComponent<ItemDisplay>();
        Console.WriteLine($"  display prefab {prefab.name}: " + (display
            ? "ItemDisplay with " + string.Join(", ", display.rendererInfos.Select(info => $"{Name(info.renderer)} (material {Name(info.defaultMaterial)}, shadows {info.defaultShadowCastingMode})"))
            : "no ItemDisplay"));
    }
    ModelPanelParameters logbook = def.pickupModelPrefab ? def.pickupModelPrefab.GetComponent<ModelPanelParameters>() : null;
    Console.WriteLine(logbook
        ? $"  logbook: {Name(logbook.focusPointTransform)} under {Name(logbook.focusPointTransform.parent)}, {Name(logbook.cameraPositionTransform)} under {Name(logbook.cameraPositionTransform.parent)}"
        : "  logbook: no ModelPanelParameters");
}

CustomItem item = ItemAPI.AddedItems[0];
CharacterBody player = Body("PlayerBody", true);
CharacterBody monster = Body("MonsterBody", false);
foreach (string arg in args) {
    string[] parts = arg.Split(':', 2);
    if (parts.Length == 2 && parts[0] == "model") {
        Console.WriteLine($"Display rules for {parts[1]}:");
        foreach (ItemDisplayRule rule in item.ItemDisplayRules[parts[1]]) {
            Console.WriteLine($"  {rule.ruleType} {Name(rule.followerPrefab)} on {rule.childName}: position {Vector(rule.localPos)}, angles {Vector(rule.localAngles)}, scale {Vector(rule.localScale)}");
        }
    } else if (parts.Length == 2 && (parts[0] == "player" || parts[0] == "monster") && int.TryParse(parts[1], out int count)) {
        PostProcessVolume[] before = PostProcessVolume.activeVolumes.ToArray();
        (parts[0] == "player" ? player : monster).SetItemCount(item.ItemDef, count);
        Console.WriteLine($"{arg}: {PostProcessVolume.activeVolumes.Count} active post-process volume(s), {PostProcessVolume.activeVolumes.Except(before).Count()} added by this count");
        foreach (PostProcessVolume volume in PostProcessVolume.activeVolumes) {
            ColorGrading grading = volume.sharedProfile.GetSetting<ColorGrading>();
            Console.WriteLine($"  {volume.gameObject.name}: {(volume.isGlobal ? "global" : "local")}, priority {volume.priority}, postExposure {grading.postExposure.value}, contrast {grading.contrast.value}");
        }
    } else {
        Console.WriteLine($"usage: Game [model:NAME | player:COUNT | monster:COUNT]...  (could not read \"{arg}\")");
        return 1;
    }
}
return 0;

static string Name(UnityEngine.Object obj) => obj ? obj.name : "none";

static string Vector(Vector3 vector) => $"({vector.x}, {vector.y}, {vector.z})";

// The player's body is controlled by this client; the monster's is neither controlled here nor
// player-controlled.
static CharacterBody Body(string name, bool local) {
    CharacterBody body = new GameObject(name).AddComponent<CharacterBody>();
    body.hasEffectiveAuthority = local;
    body.isPlayerControlled = local;
    return body;
}
