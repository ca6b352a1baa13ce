/*
 * Runs the sign-up screen and the server side of a player's session as a single scene-wide
 * instance. PlayNow validates the form, then RequestUserID tries to register the user; if the
 * server instead returns a stored encrypted password, it checks that password locally and asks for
 * the existing user's id. Both paths then call UpdateUserDLC, which hands the unlock CSV to
 * ProgressManager before Login saves app data and opens the gallery. While a loaded user has
 * focus, chicken info is fetched again every five minutes, and app data is saved when focus is
 * lost. The loggingIn and updatingChickenData flags stop repeated presses and overlapping syncs
 * from starting a second request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using System.Linq;

public class UserDataManager : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI errorText;
    [SerializeField] TMP_InputField nameInput;
	[SerializeField] TMP_InputField emailInput;
	[SerializeField] TMP_InputField passwordInput;
	[SerializeField] Toggle rulesAgreeToggle;

    /// <summary>
    /// Handle of the running sync loop, kept so OnApplicationFocus can stop it before starting a
    /// new one or when focus is lost.
    /// </summary>
    IEnumerator dataSyncCoroutine;
    string currentUserServerID;
    /// <summary>
    /// Encrypted password placed in request URLs: the locally encrypted input on the registration
    /// path, or the value returned by the server on the existing-user path.
    /// </summary>
    string tempServerEncryptedPassword;
    bool rulesAccepted;
    bool loggingIn;
    /// <summary>
    /// Set while UpdateChickenDataCoroutine waits on a fetch, so a sync tick that lands during
    /// another fetch ends at once.
    /// </summary>
    bool updatingChickenData;

    /// <summary>
    /// Five minutes in seconds: 5 × 60 = 300.
    /// </summary>
    const float DATA_SYNC_INTERVAL = 5f*60;
    const int MIN_PASSWORD_LENGTH = 6;
	/// <summary>
	/// Accepts a local part of word characters and listed symbols, optionally dotted, then either a
	/// domain ending in a 2–4 letter label or four dot-separated groups of 1–3 digits; \z anchors
	/// the end so nothing may trail.
	/// </summary>
	static readonly string emailPattern = @"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*"
        + @"@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))\z";

    /// <summary>
    /// Set by the first Awake; any later copy destroys its own game object.
    /// </summary>
    public static UserDataManager Instance
    {
        get; private set;
    }

    public string CurrentUserName
    {
        get; private set;
    }

	/// <summary>
	/// True once a name has been set, either by a successful server login or by assigning
	/// AllUserData; PlayNow uses it to skip the form.
	/// </summary>
	public bool ActiveUserLoaded
	{
		get
        {
            return !string.IsNullOrEmpty(CurrentUserName);
        }
	}

    public UserData AllUserData
    {
        get
        {
            // A new UserData is built on each read, taking the unlock list from ProgressManager at
            // that moment.
            return new UserData()
            {
                username = CurrentUserName,
                agreedToRules = rulesAccepted,
                unlockedChickens = ProgressManager.Instance.UnlockedChickens
            };
        }
        set
        {
            // Setting a name here makes ActiveUserLoaded true, so the next PlayNow goes straight
            // to Login without contacting the server.
            CurrentUserName = value.username;
            rulesAccepted = value.agreedToRules;
            ProgressManager.Instance.UnlockedChickens = value.unlockedChickens;

			//since we're loading a profile, we don't need to sign in again
			nameInput.gameObject.SetActive(false);
			emailInput.gameObject.SetActive(false);
			passwordInput.gameObject.SetActive(false);
			rulesAgreeToggle.gameObject.SetActive(false);
        }
    }

    void Awake()
	{
		// Only the kept instance hides the error text; a duplicate is destroyed without touching
		// it.
		if(Instance == null)
		{
			Instance = this;
			errorText.enabled = false;
		}
		else
		{
			Destroy(gameObject);
		}
	}

    public void PlayNow()
    {
        // Guards against a second login while one is in flight; each validation failure clears the
        // flag, as does ShowLoginError on the sign-up screen.
        if(loggingIn)
        {
            return;
        }
        loggingIn = true;

        if(!ActiveUserLoaded) //a previous user has not been confirmed through our servers
        {
            if(string.IsNullOrEmpty(nameInput.text))
            {
                errorText.text = "NAME REQUIRED";
                errorText.enabled = true;
                loggingIn = false;
                return;
            }

            // Checks run in the order name, email, password, rules, and only the first failure is
            // shown; for example, email "a@b" fails because its domain has no dotted label.
            Regex regex = new Regex(emailPattern);
            if(string.IsNullOrEmpty(emailInput.text) || !regex.IsMatch(emailInput.text))
            {
                errorText.text = "EMAIL REQUIRED";
                errorText.enabled = true;
                loggingIn = false;
                return;
            }

            // A five-character password fails because MIN_PASSWORD_LENGTH is 6.
            if(string.IsNullOrEmpty(passwordInput.text) || passwordInput.text.Length < MIN_PASSWORD_LENGTH)
            {
                errorText.text = "PASSWORD REQUIRED\n(6 CHARACTER MINIMUM)";
                errorText.enabled = true;
                loggingIn = false;
                return;
            }

            if(!rulesAgreeToggle.isOn)
            {
                errorText.text = "RULES REQUIRED";
                errorText.enabled = true;
                loggingIn = false;
                return;
            }

            TryLoginUser();
        }
        else //welcome back! wins and stuff have already been loaded
        {
            Login();
        }
    }

    void Login()
    {
        // Saves before switching scenes; FractionLoadedVisual is pinned to 1 so the bar shows
        // complete whatever the request steps added.
        AppDataLoader.SaveAppData();

        ScreenManager.Instance.FractionLoadedVisual = 1f;
        ScreenManager.Instance.SetScene(ScreenManager.CanvasScene.GALLERY);
    }

    void TryLoginUser()
    {
        //tries to create a user in case the current user doesn't exist
        errorText.text = "LOGGING IN...";
        errorText.enabled = true;
        StartCoroutine(RequestUserID());
    }

    public void ToggleShowPassword()
    {
        // Flips between masked and plain text; ForceLabelUpdate redraws the shown text with the
        // new content type.
        passwordInput.contentType = passwordInput.contentType == TMP_InputField.ContentType.Password
            ? TMP_InputField.ContentType.Standard : TMP_InputField.ContentType.Password;
        passwordInput.ForceLabelUpdate();
    }

	IEnumerator RequestUserID()
	{
		// Reads the form once up front, so edits made while the requests run do not change what is
		// sent or stored.
		string currentUserName = nameInput.text;
		string inputPassword = passwordInput.text;
		string currentUserEncryptedPassword = AppDataLoader.EncryptString(inputPassword);
		string currentUserEmail = emailInput.text;
		string registrationCheckURL = string.Format("https://www.game-host.example/"
			+ "chicken-chase/process-new-user.php?name={0}&email={1}&password={2}",
			System.Uri.EscapeDataString(currentUserName), System.Uri.EscapeDataString(currentUserEmail), currentUserEncryptedPassword);

		ScreenManager.Instance.ShowLoadingScreen();

		//if we got this far, the user maybe didn't exist
        //do an insert, then grab the id and password to save to the user state
		using(WWW registerCheckWWW = new WWW(registrationCheckURL))
        {
            float lastProgress = 0f;
            // Polls once per frame and aborts through ShowLoginError on any error; the bar grows
            // by 0.33 × (progress − lastProgress), so a request going from 0 to 1 adds 0.33 in
            // total.
            while(!registerCheckWWW.isDone)
            {
                if(!string.IsNullOrEmpty(registerCheckWWW.error))
                {
                    ShowLoginError();
                    yield break;
                }

                ScreenManager.Instance.FractionLoadedVisual += 0.33f * (registerCheckWWW.progress - lastProgress);
                lastProgress = registerCheckWWW.progress;
                yield return null;
            }

            //this is a succesful creation of a new user! (since no id has been sent)
            if(!string.IsNullOrEmpty(registerCheckWWW.text) && registerCheckWWW.text != "error")
            {
                // A reply shorter than 12 characters is taken as a new user id; for example, "42"
                // logs in directly, while a longer reply is treated as the stored encrypted
                // password of an existing account.
                if(registerCheckWWW.text.Length < 12) //any encryption should be this length, anyway!
                {
                    CurrentUserName = currentUserName;
                    rulesAccepted = rulesAgreeToggle.isOn;
                    currentUserServerID = registerCheckWWW.text;
                    tempServerEncryptedPassword = currentUserEncryptedPassword;
                    //// because no bcrypt/viridian on uh, server..won't check against this. it's still unique to the user
					ScreenManager.Instance.ShowLoadingScreen();
                    UpdateUserDLC();

                    yield break;
                }

                // Falls through to the password check and the existing-user request below.
                tempServerEncryptedPassword = registerCheckWWW.text;
            }

            else
            {
                ShowLoginError();
                yield break;
            }
        }

        //if we got here, newuser failed, but an encrypted password was returned.
        //ensure this user is really this user via above password
        if(!AppDataLoader.IsStringValid(tempServerEncryptedPassword, inputPassword))
        {
            ShowLoginError();
            yield break;
        }

		//get their serverid from the server to set up a verified 
        //user for storing progress (ensures user is who they say they are)
		string confirmationURL = string.Format("https://www.game-host.example/"
			+ "chicken-chase/process-existing-user.php?name={0}&email={1}&password={2}",
			System.Uri.EscapeDataString(currentUserName), System.Uri.EscapeDataString(currentUserEmail), tempServerEncryptedPassword);
        // This second request sends the server's stored encrypted password, not a freshly
        // encrypted one, and adds at most 0.12 to the bar.
        using(WWW confirmationWWW = new WWW(confirmationURL))
        {
            float lastProgress = 0f;
            while(!confirmationWWW.isDone)
            {
                if(!string.IsNullOrEmpty(confirmationWWW.error))
                {
                    ShowLoginError();
                    yield break;
                }

                ScreenManager.Instance.FractionLoadedVisual += 0.12f * (confirmationWWW.progress - lastProgress);
                lastProgress = confirmationWWW.progress;
                yield return null;
            }

            // The reply becomes the server id, and the same unlock fetch as a new registration
            // follows.
            if(!string.IsNullOrEmpty(confirmationWWW.text) && confirmationWWW.text != "error")
            {
                CurrentUserName = currentUserName;
                rulesAccepted = rulesAgreeToggle.isOn;
                currentUserServerID = confirmationWWW.text;
				ScreenManager.Instance.ShowLoadingScreen();
                UpdateUserDLC();
            }

            else
            {
                ShowLoginError();
            }
        }
    }

    /// <summary>
    /// Public so other code can refresh unlocks; the request uses the name and encrypted password
    /// set during login.
    /// </summary>
    public void UpdateUserDLC()
    {
        StartCoroutine(RequestUserDLC());
    }

    IEnumerator RequestUserDLC()
    {
        string userUnlocksRequestURL = string.Format("https://www.game-host.example/"
			+ "chicken-chase/update-user.php?name={0}&password={1}",
			System.Uri.EscapeDataString(CurrentUserName), tempServerEncryptedPassword);

        using(WWW unlocksWWW = new WWW(userUnlocksRequestURL))
        {
            float lastProgress = 0f;
            while(!unlocksWWW.isDone)
            {
                if(!string.IsNullOrEmpty(unlocksWWW.error))
                {
                    ShowLoginError();
                    yield break;
                }

                ScreenManager.Instance.FractionLoadedVisual += 0.25f * (unlocksWWW.progress - lastProgress);
                lastProgress = unlocksWWW.progress;
                yield return null;
            }

            if(!string.IsNullOrEmpty(unlocksWWW.text) && unlocksWWW.text != "error")
            {
                string unlocksValuesCSV = unlocksWWW.text;
                // Login fires only while still on the sign-up screen, so a later refresh from
                // another screen updates unlocks without changing scene.
                ProgressManager.Instance.ParseDLCUnlocksCSV(unlocksValuesCSV);

                if(ScreenManager.Instance.CurrentCanvasScene == ScreenManager.CanvasScene.SIGNUP)
                {
                    Login();
                }
            }

            else
            {
                ShowLoginError();
            }
        }
    }

    public void UpdateChickenData()
    {
        StartCoroutine(UpdateChickenDataCoroutine());
    }

    /// <summary>
    /// A call made while a fetch is running ends at once instead of waiting for that fetch.
    /// </summary>
    public IEnumerator UpdateChickenDataCoroutine()
    {
        if(updatingChickenData)
        {
            yield break;
        }
        updatingChickenData = true;
        // The flag is cleared even when RequestChickenData ends early with yield break, because
        // control returns here either way.
        yield return StartCoroutine(RequestChickenData());

        updatingChickenData = false;
    }

    IEnumerator RequestChickenData()
    {
        // Fetched without user name or password, unlike the other requests.
        string chickenDataRequestURL = "https://www.game-host.example/"
            + "chicken-chase/return-chicken-info.php";

        using(WWW chickenWWW = new WWW(chickenDataRequestURL))
        {
            float lastProgress = 0f;
            while(!chickenWWW.isDone)
            {
                if(!string.IsNullOrEmpty(chickenWWW.error))
                {
                    ShowLoginError();
                    yield break;
                }

                ScreenManager.Instance.FractionLoadedVisual += 0.25f * (chickenWWW.progress - lastProgress);
                lastProgress = chickenWWW.progress;
                yield return null;
            }

            if(!string.IsNullOrEmpty(chickenWWW.text) && chickenWWW.text != "error")
            {
                string chickenData = chickenWWW.text;
                // After parsing, the code button visibility is refreshed; as with unlocks, Login
                // happens only from the sign-up screen.
                ChickenParser.ParseAllChickensJSON(chickenData);

                DLCCodeField.UpdateCodeButtonVisibility();

                if(ScreenManager.Instance.CurrentCanvasScene == ScreenManager.CanvasScene.SIGNUP)
                {
                    Login();
                }
            }

            else
            {
                ShowLoginError();
            }
        }
    }

    void ShowLoginError()
    {
		// Outside the sign-up screen, failures are silent, and loggingIn and the loading screen
		// are left as they are.
		if(ScreenManager.Instance.CurrentCanvasScene == ScreenManager.CanvasScene.SIGNUP)
        {
			errorText.text = "ERROR, TRY AGAIN";
            errorText.enabled = true;
            loggingIn = false;
            ScreenManager.Instance.HideLoadingScreen();
        }
    }

    public void OpenLegalTermsAndConditions()
    {
		Application.OpenURL("https://www.game-host.example/chicken-chase/terms.php");
    }

    void OnApplicationFocus(bool focus)
	{
		// Each return of focus restarts the loop, so the first sync comes a full interval later
		// rather than right away.
		if(focus && ActiveUserLoaded) //focused
		{
			//start syncing data
			if(dataSyncCoroutine != null)
			{
				StopCoroutine(dataSyncCoroutine);
			}
			dataSyncCoroutine = TrySyncData();
			StartCoroutine(dataSyncCoroutine);
		}

		else //hidden from view
		{
			//stop syncing data
			if(dataSyncCoroutine != null)
			{
				StopCoroutine(dataSyncCoroutine);
			}

            //insert a save now operation here to be sure
            if(ActiveUserLoaded)
            {
                // Saving is limited to a loaded user, the same condition that starts the sync
                // loop.
                AppDataLoader.SaveAppData();
            }
		}
	}

	IEnumerator TrySyncData()
	{
		while(true)
		{
            // WaitForSecondsRealtime ignores Time.timeScale, so pausing the game does not stretch
            // the 300-second wait; the loop only ends through StopCoroutine or when the object
            // stops running coroutines.
            yield return new WaitForSecondsRealtime(DATA_SYNC_INTERVAL);
            UpdateChickenData();
        }
	}
}
