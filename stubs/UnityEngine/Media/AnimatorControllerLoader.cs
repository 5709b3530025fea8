// Stand-in for the Unity engine: the animator controller asset, read from "<path>.controller.json" under Resources:
//   { "parameters": [ { "name": "spawn", "type": "Trigger" } ],
//     "clips": [ { "name": "spawn", "length": 0.5, "events": [ { "time": 0.5, "functionName": "onSpawnFinished" } ] } ],
//     "states": [ { "name": "idle" }, { "name": "spawn", "trigger": "spawn", "exit": "idle" } ] }
// (parameter types as AnimatorControllerParameterType names; see RuntimeAnimatorController.states).
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
    internal static class AnimatorControllerLoader {
        internal static RuntimeAnimatorController Load(string name, string file) {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            JsonElement root = doc.RootElement;
            var controller = new RuntimeAnimatorController { name = name };
            controller.parameters = Items(root, "parameters").Select(p => new AnimatorControllerParameter {
                name = Text(p, "name"),
                type = (AnimatorControllerParameterType)System.Enum.Parse(typeof(AnimatorControllerParameterType), Text(p, "type")),
            }).ToArray();
            controller.animationClips = Items(root, "clips").Select(c => new AnimationClip {
                name = Text(c, "name"),
                length = c.TryGetProperty("length", out JsonElement l) ? l.GetSingle() : 1f,
                events = Items(c, "events").Select(e => new AnimationEvent { time = e.GetProperty("time").GetSingle(), functionName = Text(e, "functionName") }).ToArray(),
            }).ToArray();
            controller.states = Items(root, "states").Select(s => new RuntimeAnimatorController.State {
                name = Text(s, "name"), trigger = Text(s, "trigger"), exit = Text(s, "exit"),
            }).ToArray();
            return controller;
        }

        static JsonElement[] Items(JsonElement e, string name) =>
            e.TryGetProperty(name, out JsonElement a) ? a.EnumerateArray().ToArray() : new JsonElement[0];

        static string Text(JsonElement e, string name) => e.TryGetProperty(name, out JsonElement v) ? v.GetString() : null;
    }
}
