using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalvaTix
{
    /// <summary>
    /// A level: the scenes it loads, the first of them active. The asset name is its key.
    /// </summary>
    public class LevelInfo : ScriptableObject
    {
        public List<string> Scenes = new List<string>();
        public bool IsGameplayLevel;

        public bool ConstainsScene(Scene scene)
        {
            return Scenes.Contains(scene.name);
        }
    }
}
