/*
 * Shows the first shouldShowCharsCount characters of fullText on a legacy Text and/or a
 * TextMeshPro component, also in the editor, and writes the text only when the clamped count
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[ExecuteInEditMode]
public class AnimatedTypeWriterEffect : MonoBehaviour
{
	[TextArea]
	public string fullText;

	public Text textComp;
	public TextMeshProUGUI tmProText;
	public int shouldShowCharsCount;
	/// <summary>
	/// Starting at -1 forces the first Update to write, because the clamped count is never
	/// negative.
	/// </summary>
	private int shouldShowCharsLast = -1;

	void Start()
	{
		shouldShowCharsCount = 0;
		Update();
	}
	
	void Update()
	{
		if (shouldShowCharsCount > fullText.Length)
		{
			shouldShowCharsCount = fullText.Length;
		}
		if (shouldShowCharsCount < 0)
		{
			shouldShowCharsCount = 0;
		}
		if (shouldShowCharsCount != shouldShowCharsLast)
		{
			if (textComp != null)
			{
				textComp.text = fullText.Substring(0, shouldShowCharsCount);
			}
			if (tmProText != null)
			{
				tmProText.text = fullText.Substring(0, shouldShowCharsCount);
			}			
			shouldShowCharsLast = shouldShowCharsCount;
		}
	}
}
