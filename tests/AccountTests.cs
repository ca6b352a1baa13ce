/*
 * Drives the sign-up screen end to end through SceneTest commands. It checks what the player sees,
 * what the app prints to the captured console and what it saves to appdata.json. Each test starts
 * on a freshly started scene with its own data folder, so it reads only its own saved profile.
 * Most tests fill the form field by field, press Play, then check which canvas Scene.Show lists
 * first. A few tests restart on the same data folder, or change the server address, to follow the
 * saved-profile and failure paths.
 */
using System;
using System.IO;
using TMPro;
using Xunit;

public class AccountTests : SceneTest
{
    /// <summary>
    /// Read afresh on every use, so it shows whatever the app last wrote to this test's data
    /// folder.
    /// </summary>
    string Profile => File.ReadAllText(Path.Combine(dataPath, "appdata.json"));

    [Fact]
    public void StartOpensTheSignUpScreenWithTheChickenData()
    {
        // The chicken list is requested from the server during start, and the request shows up in
        // the captured output as a line naming the server path.
        Assert.Contains("server /chicken-chase/return-chicken-info.php", output.ToString());
        Assert.StartsWith("[SignupCanvas]", Scene.Show());
        // Nothing is unlocked before anyone signs in, so the counter reads zero of four.
        Assert.Equal("0/4", Text("ProgressText"));
    }

    [Fact]
    public void NewPlayerSignsUpAndReachesTheGallery()
    {
        var name = SignUp();
        Assert.StartsWith("[GalleryCanvas]", Scene.Show());
        // The saved profile must hold the new username followed directly by agreedToRules set to
        // true, in that key order.
        Assert.Contains("\"username\":\"" + name + "\",\"agreedToRules\":true", Profile);
        // A successful sign-up must also take the loading screen down rather than leave it over
        // the gallery.
        Assert.DoesNotContain("[LoadingCanvas]", Scene.Show());
    }

    [Fact]
    public void NameWithAnAmpersandSignsUp()
    {
        // Uses the same valid email and password shape as SignUp, so the ampersand in the name is
        // the only difference.
        Do("type NameInput tom&jerry", "type EmailInput tom@example.com", "type PasswordInput secret1",
            "toggle RulesToggle", "click PlayButton");
        Assert.StartsWith("[GalleryCanvas]", Scene.Show());
    }

    [Fact]
    public void EachFormErrorIsShownUntilTheFormIsComplete()
    {
        // Each press of Play shows only the first failing check, in the order name, email,
        // password, rules, so the form is completed one field at a time.
        Do("click PlayButton");
        Assert.Equal("NAME REQUIRED", Text("ErrorText"));
        Do("type NameInput someone", "type EmailInput someone@nowhere", "click PlayButton");
        Assert.Equal("EMAIL REQUIRED", Text("ErrorText"));
        // "short" has five characters, one under the minimum, while "longenough" has ten.
        Do("type EmailInput someone@example.com", "type PasswordInput short", "click PlayButton");
        Assert.Equal("PASSWORD REQUIRED\n(6 CHARACTER MINIMUM)", Text("ErrorText"));
        Do("type PasswordInput longenough", "click PlayButton");
        Assert.Equal("RULES REQUIRED", Text("ErrorText"));
        // Even with every field valid, leaving the rules toggle off keeps the player on the
        // sign-up screen.
        Assert.StartsWith("[SignupCanvas]", Scene.Show());
    }

    [Fact]
    public void UnreachableServerShowsTryAgainAndHidesTheLoadingScreen()
    {
        // The scene has already started, so this relies on the address being read when Play sends
        // its request, and a loopback address on port 1 is expected to refuse it. The next test's
        // constructor sets the address back.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1/");
        Do("type NameInput someone", "type EmailInput someone@example.com", "type PasswordInput longenough",
            "toggle RulesToggle", "click PlayButton");
        Assert.Equal("ERROR, TRY AGAIN", Text("ErrorText"));
        Assert.StartsWith("[SignupCanvas]", Scene.Show());
        // The failed request must not leave the loading screen up.
        Assert.DoesNotContain("[LoadingCanvas]", Scene.Show());
    }

    [Fact]
    public void ExistingPlayerLogsInWithTheServersUnlocks()
    {
        // The test server already knows hunter with password chicken1 and one unlocked chicken,
        // brown, so logging in takes the server's unlocks and code instead of starting from zero.
        Do("type NameInput hunter", "type EmailInput hunter@example.com", "type PasswordInput chicken1",
            "toggle RulesToggle", "click PlayButton");
        Assert.StartsWith("[GalleryCanvas]", Scene.Show());
        Assert.False(Shown("BrownIconLock"));
        Assert.True(Shown("WhiteIconLock"));
        Assert.Equal("BRO-5932", Text("BrownCodeText"));
        Assert.Equal("1/4", Text("ProgressText"));
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        // The same known name and email with another password must not log in.
        Do("type NameInput hunter", "type EmailInput hunter@example.com", "type PasswordInput notmine",
            "toggle RulesToggle", "click PlayButton");
        Assert.Equal("ERROR, TRY AGAIN", Text("ErrorText"));
        Assert.StartsWith("[SignupCanvas]", Scene.Show());
    }

    [Fact]
    public void ReturningPlayerGoesStraightInWithSavedUnlocks()
    {
        var name = SignUp();
        // Capturing the white chicken and then losing focus saves it, and Restart starts the app
        // again on the same data folder.
        Do("click WhiteChicken", "focus off");
        Restart();
        // A returning player sees none of the name, password or rules fields, and the saved
        // capture is already unlocked.
        Assert.False(Shown("NameInput") || Shown("PasswordInput") || Shown("RulesToggle"));
        Assert.False(Shown("WhiteIconLock"));
        Do("click PlayButton");
        Assert.StartsWith("[GalleryCanvas]", Scene.Show());
        Assert.Contains(name, Profile);
    }

    [Fact]
    public void ShowPasswordSwitchesBetweenStarsAndText()
    {
        // Seven characters give seven stars.
        Do("type PasswordInput secret1");
        Assert.Equal("*******", Get<TMP_InputField>("PasswordInput").displayedText);
        // Each click flips the field between plain text and stars.
        Do("click ShowPasswordButton");
        Assert.Equal("secret1", Get<TMP_InputField>("PasswordInput").displayedText);
        Do("click ShowPasswordButton");
        Assert.Equal("*******", Get<TMP_InputField>("PasswordInput").displayedText);
    }

    [Fact]
    public void TermsButtonOpensTheTerms()
    {
        Do("click TermsButton");
        // Opening a link is seen as an OpenURL line in the captured output.
        Assert.Contains("OpenURL https://www.game-host.example/chicken-chase/terms.php", output.ToString());
    }

    [Fact]
    public void FocusSyncsEveryFiveMinutesAndSavesWhenLost()
    {
        SignUp();
        // The focus toggle comes before the capture, so the capture stays unsaved until the next
        // loss of focus.
        Do("focus off", "focus on", "click WhiteChicken");
        // Clearing the output leaves only the requests made from here on.
        output.GetStringBuilder().Clear();
        Do("wait 290");
        // 290 seconds is short of five minutes, so no sync has run yet, and 20 more seconds passes
        // the 300 mark.
        Assert.DoesNotContain("return-chicken-info", output.ToString());
        Do("wait 20");
        Assert.Contains("server /chicken-chase/return-chicken-info.php", output.ToString());
        // The sync does not write the new capture to the profile, so the list is still empty until
        // focus is lost.
        Assert.Contains("\"unlockedChickens\":[]", Profile);
        Do("focus off");
        // Losing focus saves the capture, listed as 0.
        Assert.Contains("\"unlockedChickens\":[0]", Profile);
    }
}
