// Stand-in for the BepInEx plug-in loader: the plug-in attributes, the plug-in base class and its
// console log source.
using BepInEx.Logging;
using System;
using System.Reflection;
using UnityEngine;

namespace BepInEx {
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string guid, string name, string version) {
            GUID = guid;
            Name = name;
            Version = version;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute {
        public string DependencyGUID { get; }

        public BepInDependency(string dependencyGUID) {
            DependencyGUID = dependencyGUID;
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour {
        /// <summary>
        /// Named after the plug-in's BepInPlugin name.
        /// </summary>
        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin() {
            Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
        }
    }
}

namespace BepInEx.Logging {
    /// <summary>
    /// Writes each message as one console line with its level and source.
    /// </summary>
    public class ManualLogSource {
        public string SourceName { get; }

        public ManualLogSource(string sourceName) {
            SourceName = sourceName;
        }

        public void LogFatal(object data) => Log("Fatal", data);
        public void LogError(object data) => Log("Error", data);
        public void LogWarning(object data) => Log("Warning", data);
        public void LogMessage(object data) => Log("Message", data);
        public void LogInfo(object data) => Log("Info", data);
        public void LogDebug(object data) => Log("Debug", data);

        private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName}] {data}");
    }
}
