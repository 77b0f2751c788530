// Stand-in for the R2API modding library: ItemAPI registers custom items with their display rules.
using RoR2;
using System.Collections.Generic;

namespace R2API {
    public static class ItemAPI {
        public const string PluginGUID = "com.bepis.r2api.items";

        private static readonly List<CustomItem> addedItems = new List<CustomItem>();

        /// <summary>
        /// Every item registered through Add, in order.
        /// </summary>
        public static IReadOnlyList<CustomItem> AddedItems => addedItems;

        public static bool Add(CustomItem item) {
            addedItems.Add(item);
            return true;
        }
    }

    public class CustomItem {
        public ItemDef ItemDef;
        public ItemDisplayRuleDict ItemDisplayRules;

        public CustomItem(ItemDef itemDef, ItemDisplayRuleDict itemDisplayRules) {
            ItemDef = itemDef;
            ItemDisplayRules = itemDisplayRules;
        }
    }

    /// <summary>
    /// Display rules by model name; a model without an entry gets the default rules.
    /// </summary>
    public class ItemDisplayRuleDict : Dictionary<string, ItemDisplayRule[]> {
        public ItemDisplayRule[] DefaultRules { get; }

        /// <summary>
        /// A null array gives no default rules.
        /// </summary>
        public ItemDisplayRuleDict(params ItemDisplayRule[] defaultRules) {
            DefaultRules = defaultRules ?? new ItemDisplayRule[0];
        }

        public new ItemDisplayRule[] this[string modelName] => TryGetValue(modelName, out ItemDisplayRule[] rules) ? rules : DefaultRules;
    }
}
