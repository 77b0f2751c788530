/*
 * Builds and registers the custom item. It creates an ItemDef, takes its tier from a game tier
 * asset loaded by address, derives its text tokens from one base key, and attaches the bundle's
 * icon and pickup model. It then hands the definition to the item API together with per-character
 * placement rules for the display prefab. Afterwards it gives the display prefab an ItemDisplay
 * listing its renderers, and gives the pickup prefab the camera anchors used by the logbook model
 * panel. Initialize reads the static fields of Assets, so Assets.Initialize must already have run.
 */
using HG;
using R2API;
using RoR2;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace HexOfMelancholy {
    public class Items {
        /// <summary>
        /// Set once by Initialize. MelancholyBehavior returns this definition to link itself to the
        /// item.
        /// </summary>
        public static ItemDef hexMelancholy;

        public static void Initialize() {
            HexMelancholyAsHexItem();
            RoR2Application.onLoad += OnPostAppLoad;
        }

        private static void OnPostAppLoad() {
        }

        private static void HexMelancholyAsHexItem() {
            hexMelancholy = ScriptableObject.CreateInstance<ItemDef>();
            SetItemTierToHex(hexMelancholy);
            SetLocalizationKey(hexMelancholy, "JALNOVIO_MELANCHOLY");
            hexMelancholy.canRemove = true;
            hexMelancholy.hidden = false;
            // Both values come from the bundle and are null if Assets.Initialize has not loaded it
            // yet.
            hexMelancholy.pickupIconSprite = Assets.hexMelancholyIcon;
            hexMelancholy.pickupModelPrefab = Assets.hexMelancholyPickup;
            // The CustomItem pairs the definition with the per-body display rules built from the
            // display prefab.
            ItemAPI.Add(new CustomItem(hexMelancholy, BuildHexDisplayRules(Assets.hexMelancholyDisplay)));
            // The rules above and this call use the same prefab object, so the ItemDisplay added
            // here is part of what gets attached to characters.
            ApplyItemDisplay(Assets.hexMelancholyDisplay);
            ApplyLogbookDisplay(hexMelancholy);
        }
        
        private static void SetItemTierToHex(ItemDef itemDef) {
            SetItemTierByPath(itemDef, "RoR2/DLC4/HexTierDef.asset");
        }

        private static void SetItemTierToHallowed(ItemDef itemDef) {
            SetItemTierByPath(itemDef, "RoR2/DLC4/CursedTierDef.asset");
        }

        private static void SetItemTierToPage(ItemDef itemDef) {
            SetItemTierByPath(itemDef, "RoR2/DLC4/PageTierDef.asset");
        }
        
        /// <summary>
        /// WaitForCompletion blocks until the addressable asset is loaded, so the tier is set
        /// before the item is registered.
        /// </summary>
        private static void SetItemTierByPath(ItemDef itemDef, string path) {
            itemDef._itemTierDef = Addressables.LoadAssetAsync<ItemTierDef>(path).WaitForCompletion();
        }

        /// <summary>
        /// Swaps in the game's generic mystery icon and mystery pickup model, both loaded
        /// synchronously by address.
        /// </summary>
        private static void UsePlaceholderModel(ItemDef itemDef) {
            itemDef.pickupIconSprite = Addressables.LoadAssetAsync<Sprite>("RoR2/Base/Common/MiscIcons/texMysteryIcon.png").WaitForCompletion();
            itemDef.pickupModelPrefab = Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Mystery/PickupMystery.prefab").WaitForCompletion();
        }

        /// <summary>
        /// For each body prefab, prints HexCurse's display rules as ready-to-paste lines in the
        /// same rules.Add form that BuildHexDisplayRules uses. It depends on itemIndex and
        /// allBodyPrefabs, so it only gives results after the item and body catalogs are filled.
        /// </summary>
        private static void LogPlacementRules() {
            ItemDef hexCurse = Addressables.LoadAssetAsync<ItemDef>("RoR2/DLC4/HexCurse/HexCurse.asset").WaitForCompletion();
            foreach (GameObject gameObject in BodyCatalog.allBodyPrefabs) {
                CharacterModel component = gameObject.GetComponentInChildren<CharacterModel>();
                // Bodies with no CharacterModel, or whose model has no display rule set, have
                // nothing to print.
                if (!component || !component.itemDisplayRuleSet) continue;
                DisplayRuleGroup group = component.itemDisplayRuleSet.GetItemDisplayRuleGroup(hexCurse.itemIndex);
                if (group.isEmpty) continue;
                foreach (var rule in group.rules) {
                    // Each component gets an f suffix so the printed line compiles as float
                    // literals.
                    Log.Info($"rules.Add(\"{component.name}\", Rule(displayPrefab, \"{rule.childName}\", " +
                        $"new Vector3({rule.localPos.x}f, {rule.localPos.y}f, {rule.localPos.z}f), " +
                        $"new Vector3({rule.localAngles.x}f, {rule.localAngles.y}f, {rule.localAngles.z}f), " +
                        $"new Vector3({rule.localScale.x}f, {rule.localScale.y}f, {rule.localScale.z}f)));");

                }
            }
        }

        /// <summary>
        /// Every Renderer under the prefab becomes one RendererInfo. Its current shared material is
        /// its default and shadow casting is on.
        /// </summary>
        private static void ApplyItemDisplay(GameObject displayPrefab) {
            ItemDisplay itemDisplay = displayPrefab.AddComponent<ItemDisplay>();
            itemDisplay.rendererInfos = displayPrefab.GetComponentsInChildren<Renderer>()
                .Select(renderer => {
                    return new CharacterModel.RendererInfo {
                        renderer = renderer,
                        defaultMaterial = renderer.sharedMaterial,
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On
                    };
                })
                .ToArray();
        }

        /// <summary>
        /// Does nothing when the item has no pickup model. The two anchors are added as empty
        /// children of the prefab only when they are unassigned, so anchors that already exist are
        /// kept.
        /// </summary>
        private static void ApplyLogbookDisplay(ItemDef itemDef) {
            GameObject model = itemDef.pickupModelPrefab;
            if (model) {
                // EnsureComponent reuses an existing ModelPanelParameters and adds one only when
                // it is missing.
                var modelPanelParameters = model.EnsureComponent<ModelPanelParameters>();
                if (!modelPanelParameters.focusPointTransform) {
                    modelPanelParameters.focusPointTransform = new GameObject("FocusPoint").transform;
                    modelPanelParameters.focusPointTransform.SetParent(itemDef.pickupModelPrefab.transform);
                }
                if (!modelPanelParameters.cameraPositionTransform) {
                    modelPanelParameters.cameraPositionTransform = new GameObject("CameraPosition").transform;
                    modelPanelParameters.cameraPositionTransform.SetParent(itemDef.pickupModelPrefab.transform);
                }
            }
        }

        /// <summary>
        /// The cast to ItemDisplayRule[] selects that constructor overload, because a bare null
        /// would not pick one.
        /// </summary>
        private static ItemDisplayRuleDict BuildPlaceholderDisplayRules() {
            return new ItemDisplayRuleDict((ItemDisplayRule[])null);
        }

        /// <summary>
        /// Rules are keyed by model name, and each key gets one rule attaching the prefab to a
        /// named child transform of that model. The constructor argument is the default rule for
        /// bodies with no entry here. It places the prefab on Chest at (0, 0.2, 0.2) with no
        /// rotation and a scale of 0.2 on each axis.
        /// </summary>
        private static ItemDisplayRuleDict BuildHexDisplayRules(GameObject displayPrefab) {
            ItemDisplayRuleDict rules = new ItemDisplayRuleDict(
				BuildRule(displayPrefab, "Chest", new Vector3(0.0f, 0.2f, 0.2f), Vector3.zero, Vector3.one * .2f)
            );

            rules.Add("mdlAcolyteUnion", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.0796f, 0.146f, 0.1377f), new Vector3(20.27105f, 180f, 0f), new Vector3(0.16915f, 0.16915f, 0.16915f))
            });

            rules.Add("mdlBandit2", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.1162f, 0.2323f, 0.1467f), new Vector3(-1.067752E-05f, 150f, -6.861771E-06f), new Vector3(0.1123359f, 0.1123359f, 0.1123359f))
            });

            // mdlBrother and mdlBrotherLogbook use identical values, so the in-game and logbook
            // models match.
            rules.Add("mdlBrother", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "LowerArmL", new Vector3(0.01846562f, 0.328752f, 0.0252654f), new Vector3(348.6916f, 38.38824f, 341.5876f), new Vector3(0.1f, 0.1f, 0.1f))
            });

            rules.Add("mdlBrotherLogbook", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "LowerArmL", new Vector3(0.01846562f, 0.328752f, 0.0252654f), new Vector3(348.6916f, 38.38824f, 341.5876f), new Vector3(0.1f, 0.1f, 0.1f))
            });

            rules.Add("mdlCaptain", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.108f, 0.1822f, 0.1866f), new Vector3(-1.510187E-05f, 148.5006f, 9.359778E-06f), new Vector3(0.1341257f, 0.1341257f, 0.1341258f))
            });

            rules.Add("mdlChef", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "OvenDoor", new Vector3(-0.4751f, 0.1282f, 0.0431f), new Vector3(-3.415093E-06f, 180f, 3.415095E-06f), new Vector3(0.2045f, 0.2045002f, 0.2045001f))
            });

            rules.Add("mdlCommandoDualies", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.1008f, 0.267f, 0.2021f), new Vector3(2.63528f, 165.5602f, 359.8929f), new Vector3(0.1f, 0.1f, 0.1f))
            });

            // This scale of about 1 is far above the roughly 0.1 to 0.35 used by most bodies here.
            // mdlScav (about 2.24) and mdlToolbot (about 1.44) are likewise large.
            rules.Add("mdlCroco", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(0.907f, -0.53f, -2.178f), new Vector3(5.887945f, 334.4505f, 135.641f), new Vector3(1f, 0.9999994f, 1f))
            });

            rules.Add("mdlDrifter", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(0f, 0.201f, 0.201f), new Vector3(59.08591f, 148.8019f, 152.5459f), new Vector3(0.15147f, 0.15147f, 0.15147f))
            });

            rules.Add("mdlDroneTech", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.0113f, -0.0939f, -0.1067f), new Vector3(294.7293f, 344.9807f, 15.31535f), new Vector3(0.1332682f, 0.1332682f, 0.1332682f))
            });

            rules.Add("mdlEnforcer", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.1298f, 0.0359f, 0.2206f), new Vector3(4.434507E-13f, 152.9228f, 1.025943E-13f), new Vector3(0.1f, 0.1f, 0.09999996f))
            });

            rules.Add("mdlEngi", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.2004f, 0.1233f, 0.1867f), new Vector3(335.1944f, 148.3727f, 10.98021f), new Vector3(0.2751999f, 0.2751999f, 0.2752002f))
            });

            // Same LegBar1 placement as mdlSquidTurret below.
            rules.Add("mdlEngiTurret", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "LegBar1", new Vector3(0f, 0.115f, 0.14f), new Vector3(4.656899f, 180f, 180f), new Vector3(0.4343099f, 0.4343099f, 0.4343099f))
            });

            // Attaches to Head rather than Chest, with a scale of 1.
            rules.Add("mdlEngiWalkerTurret", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Head", new Vector3(-0.688f, 0.273f, 0.222f), new Vector3(350.5228f, 137.4514f, 1.298382E-06f), new Vector3(1f, 1f, 1f))
            });

            rules.Add("mdlFalseSon", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.3109f, 0.1481f, 0.2457f), new Vector3(-8.67894E-13f, 150f, -1.503236E-12f), new Vector3(0.34593f, 0.34593f, 0.34593f))
            });

            rules.Add("mdlHuntress", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.1439f, 0.1299f, 0.1233f), new Vector3(23.60964f, 119.0085f, -7.454135E-06f), new Vector3(0.1380912f, 0.1380912f, 0.1380912f))
            });

            rules.Add("mdlLoader", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.1006f, 0.1782f, 0.1945f), new Vector3(6.403304E-07f, 180f, -4.28554E-07f), new Vector3(0.25754f, 0.2575398f, 0.2575397f))
            });

            rules.Add("mdlMage", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.0737f, 0.1016f, 0.1336f), new Vector3(-1.419108E-05f, 157.0628f, 7.343848E-06f), new Vector3(0.13377f, 0.1337701f, 0.13377f))
            });

            rules.Add("mdlMerc", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.084f, 0.1045f, 0.1878f), new Vector3(2.311238E-05f, 158.2706f, -1.008681E-05f), new Vector3(0.1373105f, 0.1373105f, 0.1373105f))
            });

            rules.Add("mdlRailGunner", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.0712f, 0.0545f, 0.1393f), new Vector3(-4.268868E-07f, 180f, -1.838448E-07f), new Vector3(0.09841302f, 0.098413f, 0.09841298f))
            });

            rules.Add("mdlScav", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(4.026f, 1.2f, -8.191f), new Vector3(12.17085f, 329.157f, 1.310107E-06f), new Vector3(2.2375f, 2.237627f, 2.237519f))
            });

            rules.Add("mdlSeeker", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.0897f, 0.0818f, 0.091f), new Vector3(4.698512f, 163.9156f, -1.606223E-07f), new Vector3(0.1397001f, 0.1397001f, 0.1397001f))
            });

            rules.Add("mdlSquidTurret", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "LegBar1", new Vector3(0f, 0.115f, 0.14f), new Vector3(4.656899f, 180f, 180f), new Vector3(0.4343099f, 0.4343099f, 0.4343099f))
            });

            rules.Add("mdlToolbot", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-1.872f, 1.384f, 3.4f), new Vector3(-8.132429E-06f, 180f, -4.600729E-07f), new Vector3(1.442002f, 1.442f, 1.442f))
            });

            // Attaches to PlatformBase, one of the few entries that uses neither Chest nor a limb.
            rules.Add("mdlTreebot", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "PlatformBase", new Vector3(-0.2956f, -0.0484f, 0.522f), new Vector3(0f, 145.7062f, 0f), new Vector3(0.23986f, 0.2398602f, 0.2398601f))
            });

            rules.Add("mdlVoidSurvivor", new ItemDisplayRule[] {
                BuildRule(displayPrefab, "Chest", new Vector3(-0.1246f, 0.0421f, 0.1705f), new Vector3(347.4507f, 156.0442f, 4.154682E-06f), new Vector3(0.1867999f, 0.1867999f, 0.1867999f))
            });
            return rules;
        }

        /// <summary>
        /// Every rule built here is ParentedPrefab. Position, Euler angles in degrees and scale are
        /// all relative to the child transform named childName.
        /// </summary>
        private static ItemDisplayRule BuildRule(GameObject followerPrefab, string childName, Vector3 localPos, Vector3 localAngles, Vector3 localScale) {
            return new ItemDisplayRule {
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = followerPrefab,
                childName = childName,
                localPos = localPos,
                localAngles = localAngles,
                localScale = localScale,
            };
        }

        /// <summary>
        /// The internal name gets the same string as nameToken, so for this item both are
        /// JALNOVIO_MELANCHOLY_NAME.
        /// </summary>
        private static void SetLocalizationKey(ItemDef itemDef, string baseKey) {
            // For example, the key JALNOVIO_MELANCHOLY gives JALNOVIO_MELANCHOLY_NAME, _PICKUP,
            // _DESC and _LORE.
            itemDef.name = $"{baseKey}_NAME";
            itemDef.nameToken = $"{baseKey}_NAME";
            itemDef.pickupToken = $"{baseKey}_PICKUP";
            itemDef.descriptionToken = $"{baseKey}_DESC";
            itemDef.loreToken = $"{baseKey}_LORE";
        }
    }
}
