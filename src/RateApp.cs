/*
 * Offers a rate-the-app window from the third launch on and rewards one diamond when the player
 * comes back from the store. Pressing rate opens the platform's store page and sets a flag.
 * Regaining focus while the flag is set grants the diamond after one second, records the rating
 * and hides the window. The flag lapses after 120 seconds.
 */
using System;
using System.Collections;
using UnityEngine;

public class RateApp : MonoBehaviour
{
	[SerializeField] GameObject window;

	private const string AndroidRatingURI = "http://play.google.com/store/apps/details?id={0}";
	private const string iOSRatingURI = "itms://itunes.apple.com/us/app/apple-store/{0}?mt=8";

	private string url;

	[Tooltip("iOS App ID (number), example: 1122334455")]
	public string iOSAppID = string.Empty;

	bool raiting;

	void Start ()
	{
		// The window is hidden before three starts or once the app is rated.
		if(PlayerPrefs.GetInt("NumberStart") < 3 || PlayerPrefs.GetInt("Rated") == 1)
			window.SetActive(false);

		// The store address is built by putting the app ID on iOS, or the application identifier
		// elsewhere, in place of {0}.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			url = iOSRatingURI.Replace("{0}", iOSAppID);
		else
			url = AndroidRatingURI.Replace("{0}", Application.identifier);
	}

	void OnApplicationFocus (bool _hasFocus)
	{
		if (_hasFocus && raiting)
		{
			StartCoroutine (AddDiamond());
			PlayerPrefs.SetInt ("Rated", 1);
			window.SetActive (false);
			raiting = false;
		}
	}

	public void PressRateApp ()
	{
		Open ();
		raiting = true;
		StartCoroutine (CancelRate());
	}

	private void Open()
	{
		if(!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
		else
		{
			Debug.LogWarning("Unable to open URL, invalid OS");
		}
	}

	IEnumerator AddDiamond ()
	{
		yield return new WaitForSeconds (1f);

		Purchaser _purchaser = FindObjectOfType<Purchaser> ();
		_purchaser.Diamond += 1;
	}

	/// <summary>
	/// Limits the reward to focus returns within two minutes of the press.
	/// </summary>
	IEnumerator CancelRate ()
	{
		yield return new WaitForSeconds (120);

		raiting = false;
	}
}
