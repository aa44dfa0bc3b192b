using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine stand-in is static, as Unity's is, so the tests of this one class run one at a time.
public class LittleChefTests
{
    readonly Scene scene;
    readonly LittleChef chef;

    public LittleChefTests()
    {
        // A fresh temporary folder holds no gameData.dat, so every test begins as a first start.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Application.platform = RuntimePlatform.Android;
        Advertisement.ready = true;
        scene = new Scene();
        chef = scene.chef;
    }

    string SaveFile => Path.Combine(Application.persistentDataPath, "gameData.dat");

    int SavedRecipe => JsonUtility.FromJson<GameData>(File.ReadAllText(SaveFile)).currentRecipie;

    static string[] Children(GameObject parent) => parent.transform.Cast<Transform>().Select(t => t.name).ToArray();

    /// <summary>
    /// Finds the button by its current name; a name on no button gives index -1, which becomes pick
    /// 0, and Tap rejects that with the command list.
    /// </summary>
    void Pick(params string[] ingredients)
    {
        foreach (var ingredient in ingredients)
        {
            scene.Tap("pick " + (Array.FindIndex(chef.imageButton, image => image.name == ingredient) + 1));
        }
    }

    void PlayRound(int recipe)
    {
        // Writing the save file before play makes the round start at the given recipe, as 19
        // starts RosyChicken below.
        File.WriteAllText(SaveFile, JsonUtility.ToJson(new GameData { currentRecipie = recipe }));
        scene.Tap("play");
        scene.Tap("start");
    }

    [Fact]
    public void Play_on_a_first_start_saves_recipe_0_and_shows_toast()
    {
        scene.Tap("play");

        Assert.Equal(0, SavedRecipe);
        Assert.True(chef.challenge.activeSelf);
        Assert.False(chef.play.activeSelf);
        Assert.Equal(("Toast", "10 Seconds", "10 S"), (chef.dish.text, chef.timelimit.text, chef.timerText.text));
        Assert.Equal(new[] { "butter", "bread-1" }, Children(scene.preview));
        Assert.Subset(chef.imageButton.Select(image => image.name).ToHashSet(), new[] { "butter", "bread-1" }.ToHashSet());
    }

    [Fact]
    public void Starting_the_round_counts_the_timer_down()
    {
        scene.Tap("play");
        scene.Tap("start");
        Assert.Equal(0.01f, chef.backgroudMusic.volume);
        Assert.True(chef.timerAudio.isPlaying);

        // 125 steps of 0.02 take the slider from 10 to 7.5, and the text shows that as 8 S.
        Engine.Pass(2.5);
        Assert.Equal("8 S", chef.timerText.text);
        Assert.Equal(7.5, chef.slide.value, 0.01);
    }

    [Fact]
    public void Right_picks_win_and_save_the_next_dish()
    {
        scene.Tap("play");
        scene.Tap("start");
        Pick("bread-1", "butter");
        Assert.Equal(new[] { "bread-1", "butter" }, Children(chef.table));

        // 1.1 seconds is enough for the picks to be judged and the win panel to show.
        Engine.Pass(1.1);
        Assert.True(chef.win.activeSelf);
        Assert.Empty(Children(chef.table));
        Assert.Equal(1, SavedRecipe);

        scene.Tap("next");
        Assert.Equal("Fries", chef.dish.text);
    }

    [Fact]
    public void Wrong_picks_end_the_game_with_an_ad_only_when_one_is_ready()
    {
        // The ad counter is static and carries over from earlier tests, so only its growth is
        // checked.
        var shown = Advertisement.shown;
        scene.Tap("play");
        scene.Tap("start");
        Pick("butter", "butter");
        Engine.Pass(1.1);
        Assert.True(chef.gameOver.activeSelf && chef.wrongIngredients.activeSelf && !chef.timeUp.activeSelf);
        Assert.Equal(shown + 1, Advertisement.shown);

        Advertisement.ready = false;
        scene.Tap("retry");
        scene.Tap("start");
        Pick("butter", "butter");
        Engine.Pass(1.1);
        Assert.True(chef.gameOver.activeSelf);
        Assert.Equal(shown + 1, Advertisement.shown);
    }

    [Fact]
    public void Time_up_ends_the_game()
    {
        scene.Tap("play");
        scene.Tap("start");
        // At 10.5 seconds the game over panel is still hidden, and one more second brings it up
        // with the time up reason.
        Engine.Pass(10.5);
        Assert.False(chef.gameOver.activeSelf);

        Engine.Pass(1);
        Assert.True(chef.gameOver.activeSelf && chef.timeUp.activeSelf && !chef.wrongIngredients.activeSelf);
    }

    [Fact]
    public void Retry_plays_the_same_dish_with_its_preview_and_a_full_timer()
    {
        scene.Tap("play");
        scene.Tap("start");
        // The same Transform objects must still be in the preview after retry, not rebuilt ones.
        var preview = scene.preview.transform.Cast<Transform>().ToArray();
        Engine.Pass(11.1);

        scene.Tap("retry");
        Assert.True(chef.challenge.activeSelf);
        Assert.Equal("Toast", chef.dish.text);
        Assert.Equal(preview, scene.preview.transform.Cast<Transform>());
        Assert.Equal((10f, "10 S"), (chef.timer, chef.timerText.text));
    }

    [Fact]
    public void Home_shows_only_the_home_panel()
    {
        scene.Tap("play");
        scene.Tap("start");
        Pick("butter", "bread-1");
        Engine.Pass(1.1);

        scene.Tap("home");
        GameObject[] panels = { chef.play, chef.challenge, chef.achieve, chef.win, chef.gameOver };
        Assert.Equal(new[] { true, false, false, false, false }, panels.Select(panel => panel.activeSelf));
    }

    [Fact]
    public void Saved_progress_wraps_after_the_last_dish_and_survives_a_broken_file()
    {
        // 19 is the last dish, and after winning it, next leads back to Toast.
        PlayRound(19);
        Assert.Equal("RosyChicken", chef.dish.text);
        Pick("chicken", "garlic", "tomato", "chili", "olives");
        Engine.Pass(1.1);
        scene.Tap("next");
        Assert.Equal("Toast", chef.dish.text);

        File.WriteAllText(SaveFile, "not JSON");
        // A new Scene reloads the engine, and play falls back to recipe 0 and writes it over the
        // broken file.
        var restarted = new Scene();
        restarted.Tap("play");
        Assert.Equal("Toast", restarted.chef.dish.text);
        Assert.Equal(0, SavedRecipe);
    }

    [Fact]
    public void Links_open_their_addresses_and_quit_ends_the_program()
    {
        scene.Tap("store");
        Assert.Equal("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID", Application.openedURL);
        scene.Tap("rate");
        Assert.Equal("market://details?id=YOUR_APP_ID", Application.openedURL);
        scene.Tap("facebook");
        Assert.Equal("https://web.facebook.com/ExampleStudio/", Application.openedURL);
        // Off Android, rate opens nothing, so the last address stays the Facebook one.
        Application.platform = RuntimePlatform.LinuxPlayer;
        scene.Tap("rate");
        Assert.Equal("https://web.facebook.com/ExampleStudio/", Application.openedURL);

        // Run stops after quit and never reads play, so the home panel stays.
        scene.Run(new StringReader("quit\nplay"));
        Assert.True(chef.play.activeSelf);
    }

    [Fact]
    public void Rules_of_a_round()
    {
        // A recipe ingredient counts only when a pick has exactly its name.
        PlayRound(8);
        // These are created directly rather than picked through a button, and steak is not tea, so
        // the round is lost.
        chef.loadIngredientToTable(new GameObject("milk"));
        chef.loadIngredientToTable(new GameObject("sugar"));
        chef.loadIngredientToTable(new GameObject("steak"));
        Engine.Pass(1.1);
        Assert.True(chef.gameOver.activeSelf && chef.wrongIngredients.activeSelf);
        Assert.False(chef.win.activeSelf);

        // When the time runs out in the step that judges the last pick, only the time-out follows.
        scene.Tap("retry");
        scene.Tap("start");
        // 0.01 is less than one 0.02 step, so the timer reaches zero in the first step that Pass
        // takes.
        chef.timer = 0.01f;
        Pick("milk", "sugar", "tea");
        Engine.Pass(1.1);
        Assert.True(chef.gameOver.activeSelf && chef.timeUp.activeSelf);
        Assert.False(chef.win.activeSelf);
        // No win was saved, so the file still holds recipe 8.
        Assert.Equal(8, SavedRecipe);

        // Every ingredient of the list can be drawn as a filler, the last one too.
        Assert.Contains("wrap", Enumerable.Range(0, 2000).SelectMany(_ =>
        {
            chef.shuffle();
            return chef.imageButton.Select(image => image.name);
        }));
    }
}
