// The scene builders and prefabs: Unity's scenes and prefabs are not in the repo, so each builder
// creates the GameObjects with the game's own components and wires the inspector fields the code uses.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
        }
    }
}
