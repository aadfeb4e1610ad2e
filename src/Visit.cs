/*
 * Shows a countdown to a room's visiting hour and sells an extra visit for coins. StartTimer reads
 * the room's hour from the girl's regime, gets its end from RegimeScroll and sets the seconds to
 * count. Update counts down and hides the window at zero. PressTimer opens the buy dialog priced
 * by SetPrice, and PressBuy charges the Purchaser. Buy then saves the visit end and room under
 * keys prefixed by the girl name and raises OnBuy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core;

public class Visit : MonoBehaviour {

	[SerializeField] private GameObject window = null;
	[SerializeField] private GameObject windowBuy = null;
	[SerializeField] private Text timerText = null;
	[SerializeField] private Text priceIndicator = null;
	[SerializeField] private GameObject priceIconDiamond = null;
	[SerializeField] private GameObject priceIconCoins = null;
	[SerializeField] private Purchaser purchaser = null;
	private GameController gameController = null;
	[SerializeField] private RegimeScroll regimeScroll = null;

	/// <summary>
	/// Set by SetPrice and read by PressBuy; SetPrice always chooses coins.
	/// </summary>
	private PriceType priceType;

	public event Action OnBuy;

	/// <summary>
	/// Seconds left on the countdown; Update lowers it only while on is true.
	/// </summary>
	private float time = 0;
	private float timeOut;

	private int price;
	private bool on = false;

	private void Start()
	{
		gameController = FindObjectOfType<GameController>();
	}

	public void PressTimer()
	{
		windowBuy.SetActive(!windowBuy.activeSelf);

		if (windowBuy.activeSelf)
		{
			SetPrice();
		}
	}

	/// <summary>
	/// Spends only when the balance covers the price; otherwise the no-money window opens for that
	/// currency.
	/// </summary>
	public void PressBuy()
	{
		if(priceType == PriceType.Diamond)
		{
			if(purchaser.Diamond >= price)
			{
				purchaser.Diamond -= price;
				Buy();
			}
			else
			{
				purchaser.ShowWindowNoMoney(false, true, false);
			}
		}
		if (priceType == PriceType.Coin)
		{
			if (purchaser.Gold >= price)
			{
				purchaser.Gold -= price;
				Buy();
			}
			else
			{
				purchaser.ShowWindowNoMoney(true, false, false);
			}
		}
	}

	private void Buy()
	{
		windowBuy.SetActive(false);
		window.SetActive(false);
		// Visit length comes from the stored hours: TimeOut 20.5 and TimeIn 19 give 1.5 × 3600 =
		// 5400 seconds. Before the tutorial is completed it is fixed at 900 seconds.
		int _addTime = (int)((PlayerPrefs.GetFloat("TimeOut") - PlayerPrefs.GetFloat("TimeIn")) * 3600);
		if(!PlayerPrefs.HasKey("TutorialCompleted"))
        {
			_addTime = 900;
        }
		// The end time is saved as whole seconds since the fixed epoch in the code plus the visit
		// length.
		string _result = ((int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds + _addTime).ToString();
		if (_result == string.Empty)
		{
			Debug.LogWarning("Error: VisitTimeOut save == -; _result = " + (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds + "; _result.ToString() = " 
				+ ((int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds).ToString()+ "; _timeInRoom = "+ _addTime);
		}
		PlayerPrefs.SetString(gameController.GirlName + "VisitTimeOut", _result);

		if (PlayerPrefs.GetString(gameController.GirlName + "VisitTimeOut") == string.Empty)
		{
			Debug.LogWarning("Error: VisitTimeOut after save == -; _result = " + (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds + "; _result.ToString() = "
				+ ((int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds).ToString()+ "; _timeInRoom = " + _addTime);
		}
		PlayerPrefs.SetInt(gameController.GirlName + "VisitButtonNumber", gameController.OpenedRoomInRegime);
		PlayerPrefs.SetString(gameController.GirlName + "VisitRoom", PlayerPrefs.GetString("SelectedRoom"));
		PlayerPrefs.DeleteKey(gameController.GirlName + "Ban");

		if (OnBuy != null)
			OnBuy();
	}

	/// <summary>
	/// An index of -1 shows "--:--" with the countdown off. Otherwise times are fractional local
	/// hours. With hour 18, end 20 and now 17.5, the count is 1800 seconds. At now 21 it is (18 +
	/// 24 − 21) × 3600 = 75600. Inside the window with a bought visit, it counts to the next day's
	/// hour.
	/// </summary>
	public void StartTimer()
	{
		if (gameController.OpenedRoomInRegime == -1)
		{
            window.SetActive(true);
			timerText.text = "--:--";
			on = false;
		}
		else
		{
			int _girlNumber = Convert.ToInt32(gameController.GirlName);
			var regimes = gameController.regimes[1];
			var girlsRegimes = regimes.regimes[_girlNumber].girlsRegimes;
			float _hour = girlsRegimes[gameController.OpenedRoomInRegime].Hour;
			float _timeOut = regimeScroll.FindTimeOut(_hour);
			timeOut = _timeOut;

			window.SetActive(true);
			windowBuy.SetActive(false);

			float _now = DateTime.Now.Hour + DateTime.Now.Minute / 60.0f + DateTime.Now.Second / 3600.0f;

			on = false;
			timerText.text = "--:--";

            bool _on = _now > _hour && _now < timeOut;
			if (_hour > _now)
			{
				time = (_hour - _now) * 3600;
				on = true;
			}
			if (_timeOut < _now)
			{
				time = (_hour + 24 - _now) * 3600;
				on = true;
			}
			if (_on && gameController.IsVisitHasBought)
			{
				time = (_hour + 24 - _now) * 3600;
				on = true;
			}

			// A bought visit hides the window only in its own room. Without one, the window hides
			// during visiting hours, and "Changing" and "LateDinner" show "?" with no countdown.
			if (gameController.IsVisitHasBought)
			{
				if (gameController.FolderName == PlayerPrefs.GetString("SelectedRoom"))
					window.SetActive(false);
			}
			else
			{
				if (_on)
					window.SetActive(false);
				if (PlayerPrefs.GetString("SelectedRoom") == "Changing" || PlayerPrefs.GetString("SelectedRoom") == "LateDinner")
				{
					timerText.text = "?";
					on = false;
				}
			}
		}
	}

	private void Update()
	{
		if (on)
		{
			if (time > 0)
			{
				time -= Time.deltaTime;
				// The remaining seconds are split into hours, minutes and seconds; 3725.4 seconds
				// becomes "1:02:05".
				int _time_h = (int)(time / 3600.0f);
				int _time_m = (int)((time - _time_h * 3600) / 60.0f);
				int _time_s = (int)time - _time_h * 3600 - _time_m * 60;

				string _time_m_add = _time_m <= 9 ? "0" + _time_m : _time_m.ToString();
				string _time_s_add = _time_s <= 9 ? "0" + _time_s : _time_s.ToString();
				timerText.text = _time_h + ":" + _time_m_add + ":" + _time_s_add;
			}
			else
			{
				window.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Compares the zone of the current local time with the opened room's zone. The same zone, or a
	/// tutorial not yet completed, costs 1500 coins; any other case costs 2500.
	/// </summary>
	private void SetPrice()
	{
		float _now = DateTime.Now.Hour + DateTime.Now.Minute / 60.0f + DateTime.Now.Second / 3600.0f;
		int _currentZonaNumber = gameController.GetComponent<RegimeConfigurator>().GetZonaNumber(_now);
		bool _isCurrentZona = gameController.OpenedRoomZonaNumber == _currentZonaNumber;
		if (_isCurrentZona || !PlayerPrefs.HasKey("TutorialCompleted"))
		{
			priceType = PriceType.Coin;
			price = 1500;
		}
		else
		{
			priceType = PriceType.Coin;
			price = 2500;
		}

		priceIndicator.text = price.ToString();
		priceIconDiamond.SetActive(priceType == PriceType.Diamond);
		priceIconCoins.SetActive(priceType == PriceType.Coin);
	}
}
