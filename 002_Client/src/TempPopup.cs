/*
 * A text popup that notifies OnPressed subscribers when Pressed is called and then destroys its
 * own game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TempPopup : MonoBehaviour
{
    public delegate void OnbuttonDelegate();
    public event OnbuttonDelegate OnPressed;

	public RectTransform Transform;

	[SerializeField] private Text _text;

	public void SetText(string text)
	{
		_text.text = text;
	}

	public void Pressed()
	{
		if (OnPressed != null)
        	OnPressed();

		Destroy(gameObject);
	}
}
