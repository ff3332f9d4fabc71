using UnityEngine;

namespace TalvaTix.UI
{
    /// <summary>
    /// One way of looking at the level (the map, a cinematic); the GameViewController keeps which
    /// one is shown.
    /// </summary>
    public class GameView : MonoBehaviour
    {
        /// <summary>
        /// The view shown when the scene starts.
        /// </summary>
        public bool StartView;

        public void ShowGameView()
        {
            MendelTools.GameViewController.SetView(this);
        }
    }
}
