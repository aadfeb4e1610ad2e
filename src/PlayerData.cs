/*
 * Serializable save record holding currencies, account flags, a language index, and a list of
 * per-girl entries with mood and item counts.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public struct PlayerData
{
	public int Coins;
	public int Diamond;
	public bool HasSaveInCloud;
	public string UserName;
	public string DeviceUniqueIdentifier;
	public int Language;
	public bool GirlOpen0;
	public bool Rated;
	public bool HasOfferSkinsNaoko;
	public bool HasOfferSkinsUna;
	public bool HasOfferSkinsIzumi;
	/// <summary>
	/// Copying the struct copies only this list reference, so copies share one list.
	/// </summary>
	public List<Girl> Girls;
}

[System.Serializable]
public struct Girl
{
	public float Mood;	
	public int RelationLevel;
	public int Food;
	public int Cosmetic;
	public int Shampoo;
	public int LastVisit;
	public List<string> Products;
}
