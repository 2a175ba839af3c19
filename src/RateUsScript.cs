using UnityEngine;

/// <summary>
/// The rate-us dialog; its buttons send OnRateUs and OnLater. Both close the dialog.
/// </summary>
public class RateUsScript : MonoBehaviour
{
	public void OnRateUs ()
	{
		PreferenceManager.HasRatedUs = true;
		Application.OpenURL ("market://details?id=" + Constants.PACKAGE_NAME);
		gameObject.SetActive (false);
	}

	public void OnLater ()
	{
		gameObject.SetActive (false);
	}
}
