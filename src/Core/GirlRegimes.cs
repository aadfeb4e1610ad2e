/*
 * Serializable schedule data: each GirlRegime pairs an hour with a room name, and these entries
 * are grouped into named lists, which are grouped under a named regime.
 */
using UnityEngine;

namespace Core
{
    [System.Serializable]
    public class GirlRegime
    {
        public float Hour;
        public string RoomName = string.Empty;
    }
    [System.Serializable]
    public class GirlsRegime
    {
        public string regimName = "Naoko";

        public GirlRegime[] girlsRegimes;
    }

    [System.Serializable]
    public class Regimes
    {
        public string regimName = "Everyday";

        public GirlsRegime[] regimes;
    }
}
