/*
 * Serializable data for a girl's daily schedule: named time zones, each with entry and exit times,
 * a minimum and maximum room stay, and the rooms it may use.
 */
using System;
using UnityEngine;

namespace Core
{
	[Serializable]
	public class GirlZones
	{
		public Zona[] Zones;
		public string GirlName = "Naoko";
	}

	[Serializable]
	public class Zona
	{
		public int Number;
		public string Name = "Morning";
		public float TimeIn;
		public float TimeOut;
		public float RoomTimeMin = 0.5f;
		public float RoomTimeMax = 3f;
		public ZonaRoom[] ZonaRooms = new ZonaRoom[4];
	}

	[Serializable]
	public class ZonaRoom
	{
		public string Name = "Kitchen";
		[HideInInspector] public bool Used;
	}
}
