using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// The app's start: loads the saved profile, then the chicken data, then opens the sign-up screen. Also
/// saves the profile and hashes and checks passwords with BCrypt.
/// </summary>
public class AppDataLoader : MonoBehaviour
{
    private static string AppDataPath
    {
        get { return Path.Combine(Application.persistentDataPath, "appdata.json"); }
    }

    private IEnumerator Start()
    {
        if (File.Exists(AppDataPath))
        {
            UserDataManager.Instance.AllUserData = JsonUtility.FromJson<UserData>(File.ReadAllText(AppDataPath));
        }

        ScreenManager.Instance.ShowLoadingScreen();
        yield return StartCoroutine(UserDataManager.Instance.UpdateChickenDataCoroutine());

        ScreenManager.Instance.FractionLoadedVisual = 1f;
        ScreenManager.Instance.SetScene(ScreenManager.CanvasScene.SIGNUP);
    }

    public static void SaveAppData()
    {
        File.WriteAllText(AppDataPath, JsonUtility.ToJson(UserDataManager.Instance.AllUserData));
    }

    public static string EncryptString(string value)
    {
        return BCrypt.Net.BCrypt.HashPassword(value);
    }

    public static bool IsStringValid(string hash, string value)
    {
        return BCrypt.Net.BCrypt.Verify(value, hash);
    }
}
