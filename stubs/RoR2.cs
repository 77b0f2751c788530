// Stand-in for the game's assemblies (RoR2, RoR2.Items, RoR2.ConVar and HG): item definitions,
// display rules, bodies, and the local client's part that runs item behaviours on bodies.
using RoR2.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2 {
    /// <summary>
    /// This stub keeps a body's item behaviours in a dictionary and fills it only through
    /// SetItemCount; the game drives the same behaviours from the body's inventory instead.
    /// </summary>
    public enum ItemIndex { None = -1 }

    public class ItemTierDef : ScriptableObject {
    }

    public class ItemDef : ScriptableObject {
        public ItemIndex itemIndex = ItemIndex.None;
        public ItemTierDef _itemTierDef;
        public string nameToken;
        public string pickupToken;
        public string descriptionToken;
        public string loreToken;
        public bool canRemove;
        public bool hidden;
        public Sprite pickupIconSprite;
        public GameObject pickupModelPrefab;
    }

    public static class RoR2Application {
        /// <summary>
        /// Raised once the game has loaded.
        /// </summary>
        public static Action onLoad;
    }

    public static class BodyCatalog {
        public static readonly List<GameObject> allBodyPrefabs = new List<GameObject>();
    }

    public struct LayerIndex {
        public static readonly LayerIndex postProcess = new LayerIndex { intVal = 20 };

        public int intVal;
    }

    public class CharacterModel : MonoBehaviour {
        public ItemDisplayRuleSet itemDisplayRuleSet;

        public struct RendererInfo {
            public Renderer renderer;
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
        }
    }

    public class ItemDisplayRuleSet : ScriptableObject {
        public readonly Dictionary<ItemIndex, DisplayRuleGroup> ruleGroups = new Dictionary<ItemIndex, DisplayRuleGroup>();

        /// <summary>
        /// An item without a group gets an empty one.
        /// </summary>
        public DisplayRuleGroup GetItemDisplayRuleGroup(ItemIndex itemIndex) {
            ruleGroups.TryGetValue(itemIndex, out DisplayRuleGroup group);
            return group;
        }
    }

    public struct DisplayRuleGroup {
        public ItemDisplayRule[] rules;

        public bool isEmpty => rules == null || rules.Length == 0;
    }

    public enum ItemDisplayRuleType { None, ParentedPrefab }

    public struct ItemDisplayRule {
        public ItemDisplayRuleType ruleType;
        public GameObject followerPrefab;
        public string childName;
        public Vector3 localPos;
        public Vector3 localAngles;
        public Vector3 localScale;
    }

    public class ItemDisplay : MonoBehaviour {
        public CharacterModel.RendererInfo[] rendererInfos;
    }

    public class ModelPanelParameters : MonoBehaviour {
        public Transform focusPointTransform;
        public Transform cameraPositionTransform;
    }

    public class CharacterBody : MonoBehaviour {
        private readonly Dictionary<ItemDef, BaseItemBodyBehavior> itemBehaviors = new Dictionary<ItemDef, BaseItemBodyBehavior>();

        /// <summary>
        /// These are plain settable fields in this stub, so a caller can pick a body's authority
        /// and control directly. In the game they are read-only properties that follow from the
        /// body's networking and master.
        /// </summary>
        public bool hasEffectiveAuthority;
        public bool isPlayerControlled;

        /// <summary>
        /// Sets the body's count of the item. The item's client behaviour is added at the first stack,
        /// refreshed with the count on every change, and destroyed at count 0.
        /// </summary>
        public void SetItemCount(ItemDef itemDef, int count) {
            itemBehaviors.TryGetValue(itemDef, out BaseItemBodyBehavior behavior);
            if (count <= 0) {
                if (behavior) Destroy(behavior);
                itemBehaviors.Remove(itemDef);
                return;
            }
            if (!behavior) {
                Type type = BaseItemBodyBehavior.ClientBehaviorFor(itemDef);
                if (type == null) return;
                behavior = (BaseItemBodyBehavior)gameObject.AddComponent(type, added => ((BaseItemBodyBehavior)added).body = this);
                itemBehaviors[itemDef] = behavior;
            }
            behavior.stack = count;
            behavior.OnInventoryRefresh();
        }
    }
}

namespace RoR2.Items {
    public abstract class BaseItemBodyBehavior : MonoBehaviour {
        public CharacterBody body;
        public int stack;

        public virtual void OnInventoryRefresh() {
        }

        /// <summary>
        /// The class whose static method with useOnClient returns the item, in any assembly that
        /// builds on the game's.
        /// </summary>
        internal static Type ClientBehaviorFor(ItemDef itemDef) {
            string gameAssembly = typeof(BaseItemBodyBehavior).Assembly.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => assembly.GetReferencedAssemblies().Any(reference => reference.Name == gameAssembly))
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => type.IsSubclassOf(typeof(BaseItemBodyBehavior)))
                .FirstOrDefault(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    .Any(method => method.GetCustomAttribute<ItemDefAssociationAttribute>()?.useOnClient == true
                        && method.Invoke(null, null) as ItemDef == itemDef));
        }

        [AttributeUsage(AttributeTargets.Method)]
        public class ItemDefAssociationAttribute : Attribute {
            public bool useOnClient;
            /// <summary>
            /// This flag is never read in this stub, because ClientBehaviorFor checks only
            /// useOnClient. A server-only association therefore adds no behaviour here, while the
            /// game also builds server-side behaviours from it.
            /// </summary>
            public bool useOnServer;
        }
    }
}

namespace RoR2.ConVar {
    public abstract class BaseConVar {
    }
}

namespace HG {
    public static class GameObjectExtensions {
        /// <summary>
        /// The object's component of that type, else a new one.
        /// </summary>
        public static T EnsureComponent<T>(this GameObject gameObject) where T : Component =>
            gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }
}
