/*
 * Keeps a TextMesh showing the localized string for ID. The text is set at Start and again on
 * every language change. The listener added in Start is removed in OnDestroy.
 */
using UnityEngine;

using Articy.Unity;

public class LocalizeTextMesh : MonoBehaviour {

    public TextMesh TextMesh;
    public string ID;

	// Use this for initialization
	void Start () {
        Articy.Unity.ArticyDatabase.Localization.OnLanguageChanged.AddListener(OnLanguageChanged);
        UpdateText();
	}

    void OnDestroy()
    {
        Articy.Unity.ArticyDatabase.Localization.OnLanguageChanged.RemoveListener(OnLanguageChanged);
    }

    private void OnLanguageChanged(string aOldLanguage, string aNewLanguage)
    {
        UpdateText();
    }

    [ContextMenu("UpdateText")]
    void UpdateText()
    {
        TextMesh.text = Localize.FromID(ID);
    }
}
