/*
 * Keeps a UI Text showing the localized string for ID. It is filled at Start and on each language
 * change, and the listener is dropped in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeUGUITextDebug : MonoBehaviour {
    public Text TextMesh;
    public string ID;

    // Use this for initialization
    void Start()
    {
        Articy.Unity.ArticyDatabase.Localization.OnLanguageChanged.AddListener(OnLanguageChanged);
        UpdateText();
    }

    void OnDestroy()
    {
        Articy.Unity.ArticyDatabase.Localization.OnLanguageChanged.RemoveListener(OnLanguageChanged);
    }

   void OnLanguageChanged(string aOldLanguage, string aNewLanguage)
    {
        UpdateText();
    }

    [ContextMenu("UpdateText")]
    void UpdateText()
    {
        TextMesh.text = Localize.FromID(ID);
    }
}
