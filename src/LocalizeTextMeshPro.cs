/*
 * Keeps a TextMeshPro text showing the localized string for ID. It refreshes at Start and on every
 * language change, and the listener is removed in OnDestroy.
 */
using UnityEngine;
using TMPro;

public class LocalizeTextMeshPro : MonoBehaviour
{
    public TextMeshPro TextMesh;
    public string ID;

    void Start()
    {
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
        var txt = Localize.FromID(ID);
        var origTxt = TextMesh.text;
        // The object is deactivated and reactivated around the assignment, so its components go
        // through OnDisable and OnEnable with the new text in place. Each update logs the old and
        // new text.
        gameObject.SetActive(false);
        TextMesh.text = txt;
        gameObject.SetActive(true);
        Debug.Log(LogText.System(this.GetType().Name + " : Langugage changed - " + origTxt + " => " + txt));
    }
}
