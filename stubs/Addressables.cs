// Stand-in for Unity's Addressables: loads the game's assets by address.
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets {
    public static class Addressables {
        // The game's assets that this stand-in holds; any other address gives null.
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> {
            ["RoR2/DLC4/HexTierDef.asset"] = new RoR2.ItemTierDef { name = "HexTierDef" },
        };

        public static AsyncOperationHandle<T> LoadAssetAsync<T>(string key) where T : Object {
            assets.TryGetValue(key, out Object asset);
            return new AsyncOperationHandle<T>(asset as T);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations {
    public struct AsyncOperationHandle<T> {
        private readonly T result;

        public AsyncOperationHandle(T result) {
            this.result = result;
        }

        public T WaitForCompletion() => result;
    }
}
