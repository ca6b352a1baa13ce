using System;

/// <summary>
/// The saved profile.
/// </summary>
[Serializable]
public class UserData
{
    public string username;
    public bool agreedToRules;
    public ChickenType[] unlockedChickens;
}
