/*
 * Applies a blue-tinted color grading to the local player's screen while their body holds the
 * item, and makes it stronger with each extra stack. The attribute has the game attach this
 * behavior on clients only. One profile and its ColorGrading are built on first use and shared as
 * static state. Each instance owns a global volume object, created in OnEnable and destroyed in
 * OnDisable.
 */
using HG;
using RoR2;
using RoR2.ConVar;
using RoR2.Items;
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace HexOfMelancholy {
    class MelancholyBehavior : BaseItemBodyBehavior {

        public static PostProcessProfile profile;
        public static ColorGrading grading;
        GameObject volumeObject;

        [ItemDefAssociation(useOnClient = true, useOnServer = false)]
        public static ItemDef GetItemDef() {
            return Items.hexMelancholy;
        }

        private void OnEnable() {
            // Only a player-controlled body with local authority gets a volume. For any other body
            // volumeObject stays null, and OnInventoryRefresh returns early.
            if (!body.hasEffectiveAuthority || !body.isPlayerControlled) return;

            if (profile == null) BuildProfile();

            volumeObject = new GameObject("MelancholyPostProcess") {
                layer = LayerIndex.postProcess.intVal,
            };
            // The object stays inactive while the volume is set up and is activated once the
            // profile, priority and weight are in place.
            volumeObject.SetActive(false);
            PostProcessVolume volume = volumeObject.AddComponent<PostProcessVolume>();
            volume.isGlobal = true;
            // Priority 100 with full weight lets this global volume override volumes of lower
            // priority.
            volume.priority = 100;
            volume.weight = 1;
            volume.sharedProfile = profile;
            volumeObject.SetActive(true);
        }

        public override void OnInventoryRefresh() {
            if (volumeObject == null) return;
            Plugin.Instance.PluginLogger.LogInfo($"Hex of Melancholy equipped ({stack} stacks)");
            // For example, 1 stack gives exposure 0 and contrast 10, while 3 stacks give exposure
            // -0.3 and contrast 10 + 40 = 50. The grading is shared, so every volume using the
            // profile changes.
            grading.postExposure
                .Override(0 + -0.15f * (stack - 1));
            grading.contrast
                .Override(10 + 20 * (stack - 1));
            PostProcessVolume.DispatchVolumeSettingsChangedEvent();
        }

        private void OnDisable() {
            Plugin.Instance.PluginLogger.LogInfo("Hex of Melancholy unequipped!");
            if (volumeObject != null) {
                UnityEngine.Object.Destroy(volumeObject);
            }
        }
        
        /// <summary>
        /// Uses a custom tonemapper with gamma 2, a blue color filter, saturation 100 and a base
        /// contrast of 10.
        /// </summary>
        private static void BuildProfile() {
            profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            
            grading = profile.AddSettings<ColorGrading>();
            grading.tonemapper.Override(Tonemapper.Custom);
            grading.toneCurveGamma.Override(2);
            grading.postExposure.Override(0);
            grading.colorFilter.Override(new Color(0f, 0.2f, 1f));
            grading.saturation.Override(100f);
            grading.contrast.Override(10);
        }
    }
}
