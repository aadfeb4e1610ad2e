/*
 * Serializable per-room settings: a room name, a bundle name, a button prefab, and arrays of
 * prices, diamond and donate prices, relation levels and question counts that default to three
 * entries.
 */
using UnityEngine;

namespace Core
{
    [System.Serializable]
    public class RoomPropetries
    {
        public string RoomName = string.Empty;
        public string BundleName = string.Empty;
        public int[] Price = new[] { 750, 750, 750 };
        public int[] RelationLevel = new int[3];
        public int[] PriceInDiamonds = new int[3];
        public int[] PriceDonate = new int[3];
        public GameObject buttonPrefab;
        public int[] CountOfQa = new int[] { 5, 5, 5 };
    }
}
