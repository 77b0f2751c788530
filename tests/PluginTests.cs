/*
 * These tests check the plug-in end to end through one shared load, which registers the item, logs
 * to Loaded.Log and leaves its state in static lists. Each test reads that state: R2API's added
 * items, the captured log, the active post-process volumes or the language files. xUnit runs one
 * class's tests one at a time by default, which matters because they all share these lists. The
 * volume tests expect the active list to be empty when they start.
 * TheLocalPlayersStacksGradeTheScreen sets its count back to 0 so that it leaves the list empty
 * for the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HexOfMelancholy;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

/// <summary>
/// Loads the plug-in once, as the loader does, with the console captured as its log; the plug-in
/// keeps static state, so every test shares this load.
/// </summary>
public static class Loaded {
    public static readonly StringWriter Log = new StringWriter();
    public static readonly Plugin Plugin;

    static Loaded() {
        // The redirect has to come before Host.Load. Otherwise the lines logged during the load,
        // which LoadingListsTheBundlesAssets searches, would go to the real console and never
        // reach Log.
        Console.SetOut(Log);
        Plugin = Host.Load();
    }
}

public class PluginTests {
    // An instance field, so that every test loads the plug-in before it runs.
    private readonly Plugin plugin = Loaded.Plugin;
    private const string AssetFolder = "assets/bundles/melancholy/items/melancholy/";

    /// <summary>
    /// Assert.Single both fetches the item and fails the test if the load registered none or more
    /// than one.
    /// </summary>
    private static CustomItem Item => Assert.Single(ItemAPI.AddedItems);

    /// <summary>
    /// This is the prefab of the first default rule. The registration test checks that every rule,
    /// per-model and default alike, uses this same prefab.
    /// </summary>
    private static GameObject DisplayPrefab => Item.ItemDisplayRules.DefaultRules[0].followerPrefab;

    [Fact]
    public void LoadingListsTheBundlesAssets() {
        Assert.Same(plugin, Plugin.Instance);
        // Exactly one captured line may contain both the [Assets.cs: marker and .png. That line
        // must name the icon and the two prefabs in this order, comma separated and in lower case.
        string line = Loaded.Log.ToString().Split('\n').Single(l => l.Contains("[Assets.cs:") && l.Contains(".png"));
        Assert.Contains($"{AssetFolder}texicon.png, {AssetFolder}displaymelancholy.prefab, {AssetFolder}pickupmelancholy.prefab", line);
    }

    [Fact]
    public void TheItemIsRegisteredWithItsTokensTierArtAndDisplayRules() {
        ItemDef def = Item.ItemDef;
        Assert.Same(Items.hexMelancholy, def);
        // The item's internal name is expected to equal its name token, which is why that token
        // appears twice.
        Assert.Equal(new[] { "JALNOVIO_MELANCHOLY_NAME", "JALNOVIO_MELANCHOLY_NAME", "JALNOVIO_MELANCHOLY_PICKUP", "JALNOVIO_MELANCHOLY_DESC", "JALNOVIO_MELANCHOLY_LORE" },
            new[] { def.name, def.nameToken, def.pickupToken, def.descriptionToken, def.loreToken });
        Assert.True(def.canRemove);
        Assert.False(def.hidden);
        Assert.Equal("HexTierDef", def._itemTierDef.name);
        Assert.Equal("texicon", def.pickupIconSprite.name);
        Assert.Equal("pickupmelancholy", def.pickupModelPrefab.name);

        // mdlBandit2 has its own entry. mdlNoSuchModel has none, so the indexer falls back to the
        // default rules: one Chest rule scaled 0.2 on each axis.
        ItemDisplayRule bandit = Assert.Single(Item.ItemDisplayRules["mdlBandit2"]);
        Assert.Equal(("Chest", -0.1162f, 150f), (bandit.childName, bandit.localPos.x, bandit.localAngles.y));
        ItemDisplayRule fallback = Assert.Single(Item.ItemDisplayRules["mdlNoSuchModel"]);
        Assert.Equal(("Chest", 0.2f, 0.2f, 0.2f), (fallback.childName, fallback.localScale.x, fallback.localScale.y, fallback.localScale.z));
        Assert.Equal("displaymelancholy", DisplayPrefab.name);
        // Values holds only the per-model arrays, so the default rule is appended to check it too.
        Assert.All(Item.ItemDisplayRules.Values.SelectMany(rules => rules).Append(fallback), rule => {
            Assert.Equal(ItemDisplayRuleType.ParentedPrefab, rule.ruleType);
            Assert.Same(DisplayPrefab, rule.followerPrefab);
        });
    }

    [Fact]
    public void TheDisplayListsItsRenderersAndTheLogbookHasItsPoints() {
        // In the stub this walks the prefab and all its children. The ItemDisplay has to list the
        // same renderers in the same order, each with its own shared material and shadows on.
        Renderer[] renderers = DisplayPrefab.GetComponentsInChildren<Renderer>();
        Assert.NotEmpty(renderers);
        CharacterModel.RendererInfo[] infos = DisplayPrefab.GetComponent<ItemDisplay>().rendererInfos;
        Assert.Equal(renderers, infos.Select(info => info.renderer));
        Assert.All(infos, info => Assert.Equal((info.renderer.sharedMaterial, ShadowCastingMode.On), (info.defaultMaterial, info.defaultShadowCastingMode)));

        GameObject pickup = Item.ItemDef.pickupModelPrefab;
        ModelPanelParameters logbook = pickup.GetComponent<ModelPanelParameters>();
        // The logbook's focus and camera points must be direct children of the pickup model's
        // root.
        Assert.Equal(("FocusPoint", pickup.transform), (logbook.focusPointTransform.name, logbook.focusPointTransform.parent));
        Assert.Equal(("CameraPosition", pickup.transform), (logbook.cameraPositionTransform.name, logbook.cameraPositionTransform.parent));
    }

    [Fact]
    public void TheLocalPlayersStacksGradeTheScreen() {
        // Only a body with both authority and player control, meaning the local player, is
        // expected to get a volume.
        CharacterBody body = Body(true, true);
        body.SetItemCount(Item.ItemDef, 1);
        PostProcessVolume volume = Assert.Single(PostProcessVolume.activeVolumes);
        Assert.Equal((true, 100f, 1f), (volume.isGlobal, volume.priority, volume.weight));
        ColorGrading grading = volume.sharedProfile.GetSetting<ColorGrading>();
        Assert.Equal((Tonemapper.Custom, 2f, new Color(0f, 0.2f, 1f), 100f), (grading.tonemapper.value, grading.toneCurveGamma.value, grading.colorFilter.value, grading.saturation.value));
        Assert.Equal((0f, 10f), (grading.postExposure.value, grading.contrast.value));

        // Going from one to three stacks must re-grade the same volume rather than add a second
        // one. postExposure moves from 0 to -0.3, compared to 5 decimals because float arithmetic
        // may miss it slightly, and contrast moves from 10 to 50.
        body.SetItemCount(Item.ItemDef, 3);
        Assert.Same(volume, Assert.Single(PostProcessVolume.activeVolumes));
        Assert.Equal(-0.3f, grading.postExposure.value, 5);
        Assert.Equal(50f, grading.contrast.value);

        // Count 0 destroys the behaviour, so its volume has to leave the active list. This also
        // leaves the shared list empty for OtherBodiesGetNoVolume.
        body.SetItemCount(Item.ItemDef, 0);
        Assert.Empty(PostProcessVolume.activeVolumes);
        Assert.Contains("Hex of Melancholy unequipped!", Loaded.Log.ToString());
    }

    /// <summary>
    /// Each case has only one of the two flags. Neither body should leave an active volume, even
    /// with two stacks.
    /// </summary>
    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void OtherBodiesGetNoVolume(bool hasEffectiveAuthority, bool isPlayerControlled) {
        Body(hasEffectiveAuthority, isPlayerControlled).SetItemCount(Item.ItemDef, 2);
        Assert.Empty(PostProcessVolume.activeVolumes);
    }

    [Fact]
    public void TheLanguageFileGivesEachTokenItsText() {
        // LoadLanguage reads the .language files from the folder of the plug-in's assembly, so
        // they have to sit beside it in the test output.
        var strings = Host.LoadLanguage();
        ItemDef def = Item.ItemDef;
        Assert.All(new[] { def.nameToken, def.pickupToken, def.descriptionToken, def.loreToken },
            token => Assert.False(string.IsNullOrWhiteSpace(strings.GetValueOrDefault(token))));
        Assert.Equal("Hex of Melancholy", strings[def.nameToken]);
    }

    /// <summary>
    /// The two flags are passed separately so that a test can set one without the other.
    /// </summary>
    private static CharacterBody Body(bool hasEffectiveAuthority, bool isPlayerControlled) {
        CharacterBody body = new GameObject("Body").AddComponent<CharacterBody>();
        body.hasEffectiveAuthority = hasEffectiveAuthority;
        body.isPlayerControlled = isPlayerControlled;
        return body;
    }
}
