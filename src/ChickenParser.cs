/*
 * Parses the server's JSON list of chickens in play. For each entry it registers the type with
 * ProgressManager and copies the name and location onto every progress icon of that type. Once
 * every entry is handled, it has ProgressManager initialize the types.
 */
using System;
using UnityEngine;

/// <summary>
/// Reads the server's list of chickens in play:
/// {"chickens":[{"chickenType":0,"name":"...","location":"..."}]}
/// </summary>
public static class ChickenParser
{
    [Serializable]
    private class ChickenList
    {
        public ChickenInfo[] chickens;
    }

    [Serializable]
    private class ChickenInfo
    {
        public ChickenType chickenType;
        public string name;
        public string location;
    }

    public static void ParseAllChickensJSON(string json)
    {
        ChickenList chickenList = JsonUtility.FromJson<ChickenList>(json);

        foreach (ChickenInfo chicken in chickenList.chickens)
        {
            ProgressManager.Instance.AddChickenType(chicken.chickenType);

            foreach (ChickenProgressIcon icon in ProgressManager.Instance.ProgressIcons)
            {
                if (icon.ChickenType == chicken.chickenType)
                {
                    icon.ChickenName = chicken.name;
                    icon.ChickenLocation = chicken.location;
                }
            }
        }

        // This runs after the loop, so it sees every type added above.
        ProgressManager.Instance.InitializeChickenTypes();
    }
}
