using System;
using UnityEngine;

/// <summary>
/// Which mini-game a room starts, for one girl or for every girl ("all").
/// </summary>
[Serializable]
public class RoomAndGame
{
	[SerializeField] private string room;
	[SerializeField] private string girlName;
	[SerializeField] private string game;

	public string Room
	{
		get { return room; }
	}

	public string GirlName
	{
		get { return girlName; }
	}

	public string Game
	{
		get { return game; }
	}
}
