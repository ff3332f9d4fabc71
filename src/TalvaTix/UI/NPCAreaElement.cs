using UnityEngine;
using UnityEngine.UI;

namespace TalvaTix.UI
{
    /// <summary>
    /// Shows how many NPCs an area holds of those it requires; hidden when none are required.
    /// </summary>
    public class NPCAreaElement : MonoBehaviour
    {
        public Text CountText;

        public void Arrange(int count, int required)
        {
            CountText.text = count + "/" + required;
            gameObject.SetActive(required > 0);
        }
    }
}
