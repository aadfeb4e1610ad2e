/*
 * Runs the offer windows: it shows and hides them, counts down a 24-hour timer from the first
 * launch for the start offer, and marks offer buttons as bought. A product counts as bought when a
 * PlayerPrefs key with its name exists. The Purchaser purchase event, subscribed in Start and
 * removed in OnDestroy, re-applies that check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ElementsOfferButton
{
	public Button Button;
	public GameObject Title;
	public GameObject HasBought;
	public string ProductName = "HasBoughtOfferPremium";
}

public class Offers : MonoBehaviour
{
	[SerializeField] Purchaser purchaser;
	[SerializeField] GameObject offerStart;
	[SerializeField] GameObject offerSkinsNaoko;
	[SerializeField] GameObject offerSkinsUna;
	[SerializeField] GameObject offerSkinsIzumi;
	[SerializeField] Text timer;
	[SerializeField] GameObject timeBlock;
	[SerializeField] ElementsOfferButton[] elementsOfferButtons;

	public void ShowOfferStart ()
	{
		offerStart.SetActive(true);
	}

	public void ShowOfferSkinsNaoko ()
	{
		offerSkinsNaoko.SetActive(true);
	}

	public void ShowOfferSkinsUna ()
	{
		offerSkinsUna.SetActive(true);
	}

	public void ShowOffersSkinsIzumi ()
	{
		offerSkinsIzumi.SetActive(true);
	}
	
	public void Hide ()
	{
		offerStart.SetActive(false);
		offerSkinsNaoko.SetActive(false);
		offerSkinsUna.SetActive(false);
		offerSkinsIzumi.SetActive(false);
	}

	void Start ()
	{
		// time tick
		if (!PlayerPrefs.HasKey("FirstStartTime"))
		{
			// Stored only once, as whole seconds since a fixed reference date and as a string, so
			// that Update can work out the remaining time.
			string _firstStartTime = ((int)(DateTime.UtcNow - new DateTime(2018,1,1)).TotalSeconds).ToString();
			PlayerPrefs.SetString("FirstStartTime", _firstStartTime);
		}

		purchaser.OnPurchase += OnPurchase;

		SetHasBought ();
	}

	void OnDestroy ()
	{
		purchaser.OnPurchase -= OnPurchase;
	}

	void Update ()
	{
		if (offerStart.activeSelf)
		{
			// Remaining time is 86400 minus the seconds elapsed since the first start. For
			// example, 3725 seconds left shows as 1:02:05, with the hours unpadded. At zero or
			// below, the text keeps its last value.
			int _getTime = 24*60*60 - (int)(DateTime.UtcNow - new DateTime(2018,1,1)).TotalSeconds +
					Convert.ToInt32(PlayerPrefs.GetString("FirstStartTime"));

			if (_getTime > 0)
			{
				int _hours = _getTime/3600;
				int _minutes = (_getTime - _hours*3600)/(60);
				int _seconds = _getTime - _hours*3600 - _minutes*60;

				string _m = _minutes <= 9 ? "0" + _minutes.ToString() : _minutes.ToString();
				string _s = _seconds <= 9 ? "0" + _seconds.ToString() : _seconds.ToString();

				timer.text = _hours + ":" + _m + ":" + _s;
			}
		}
	}

	public void SetHasBought ()
	{
		// set product by names
		for (var i = 0; i < elementsOfferButtons.Length; i++)
		{
			if(PlayerPrefs.HasKey(elementsOfferButtons[i].ProductName))
			{
				elementsOfferButtons[i].Button.interactable = false;
				elementsOfferButtons[i].Title.SetActive(false);
				elementsOfferButtons[i].HasBought.SetActive(true);
			}
		}
	}

	void OnPurchase (string _productName)
	{
		// set product by names
		for (var i = 0; i < elementsOfferButtons.Length; i++)
		{
			// Each matching name re-runs the whole bought check, which covers every button.
			if(_productName == elementsOfferButtons[i].ProductName)
			{
				SetHasBought();
			}
		}
	}
}
