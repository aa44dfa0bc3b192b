// The host's part, which Unity plays for the game: builds what the game's scene holds, wires LittleChef
// to it, and passes typed taps and game time on. Run it with: dotnet run --project example
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Reads commands from standard input until quit or the end of input; the constructor has already
// built and wired the whole scene.
new Scene().Run(Console.In);

public class Scene
{
    /// <summary>
    /// Printed once when Run starts, and again for any line that matches no command, in which case
    /// the screen is not shown.
    /// </summary>
    const string Commands = "Commands: play, store, facebook, rate, quit, start, pick N (1 to 8), recipe, next, home, retry, wait S; an empty line lets time pass.";

    public readonly LittleChef chef;

    /// <summary>The recipe preview holder on the challenge panel, which the Play button hands to dissablePlay.</summary>
    public readonly GameObject preview;

    // Each command taps one button, on the panels that hold it.
    readonly Dictionary<string, (GameObject[] panels, Action tap)> buttons;
    /// <summary>
    /// Set only by the Application.quitting event; once true, Run reads no further line and Tap
    /// shows no screen.
    /// </summary>
    bool quit;

    /// <summary>
    /// LoadScene must come first: it clears the engine's behaviour list, and
    /// AddComponent&lt;LittleChef&gt; registers the chef in that list, so the other order would
    /// leave the chef with no Start or FixedUpdate calls.
    /// </summary>
    public Scene()
    {
        Engine.LoadScene();
        var canvas = new GameObject("Canvas");
        chef = canvas.AddComponent<LittleChef>();
        chef.backgroudMusic = canvas.AddComponent<AudioSource>();
        chef.youLosAudioe = canvas.AddComponent<AudioSource>();
        chef.youWinAudio = canvas.AddComponent<AudioSource>();
        chef.timerAudio = canvas.AddComponent<AudioSource>();
        chef.play = Child(canvas, "home");
        chef.facebookButton = Child(chef.play, "Facebook");
        chef.twitterButton = Child(chef.play, "Twitter");
        chef.challenge = Child(canvas, "challenge", false);
        chef.dish = Child(chef.challenge, "Dish").AddComponent<Text>();
        chef.timelimit = Child(chef.challenge, "TimeLimit").AddComponent<Text>();
        preview = Child(chef.challenge, "Preview");
        chef.achieve = Child(canvas, "round", false);
        chef.timerText = Child(chef.achieve, "Timer").AddComponent<Text>();
        chef.slide = Child(chef.achieve, "Slider").AddComponent<Slider>();
        chef.table = Child(chef.achieve, "Table");
        // The eight answer buttons, Button1 to Button8, map to pick 1 to pick 8 through
        // imageButton[N - 1]; Show prints each one's current name.
        chef.imageButton = Enumerable.Range(1, 8).Select(i => Child(chef.achieve, "Button" + i).AddComponent<Image>()).ToArray();
        chef.win = Child(canvas, "you win", false);
        chef.gameOver = Child(canvas, "game over", false);
        // Both reasons sit hidden inside the game over panel, and Show lists whichever of them is
        // active.
        chef.wrongIngredients = Child(chef.gameOver, "Wrong ingredients!", false);
        chef.timeUp = Child(chef.gameOver, "Time up!", false);
        chef.particles = Child(canvas, "Particles", false);

        // The home command lists both the win and game over panels, so it works from either.
        GameObject[] home = { chef.play }, challenge = { chef.challenge }, win = { chef.win }, gameOver = { chef.gameOver };
        buttons = new Dictionary<string, (GameObject[], Action)>
        {
            // A lambda, because dissablePlay takes the preview holder, which this class keeps in
            // its own field.
            ["play"] = (home, () => chef.dissablePlay(preview)),
            ["store"] = (home, chef.openPlayStore),
            ["facebook"] = (home, chef.openFaceBook),
            ["rate"] = (home, chef.rateMyApp),
            ["quit"] = (home, chef.quit),
            ["start"] = (challenge, chef.dissableChallenge),
            ["recipe"] = (new[] { chef.achieve }, chef.enableChallenge),
            ["next"] = (win, chef.winDisable),
            ["home"] = (win.Concat(gameOver).ToArray(), chef.backToHome),
            ["retry"] = (gameOver, chef.retry),
        };
        Application.quitting += () => quit = true;
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var child = new GameObject(name);
        child.SetActive(active);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>Reads commands, one a line, until quit or the end of the input; game time runs with the clock.</summary>
    public void Run(TextReader input)
    {
        Console.WriteLine(Commands);
        Show();
        var clock = Stopwatch.StartNew();
        // quit is checked before ReadLine, so no line after quit is read.
        for (string line; !quit && (line = input.ReadLine()) != null;)
        {
            // The time spent typing a line becomes game time, and it passes before the tap, so
            // timers and waiting coroutines catch up first; for example, 3 seconds between lines
            // gives Engine.Pass(3.0), which is 150 steps of 0.02.
            Engine.Pass(clock.Elapsed.TotalSeconds);
            clock.Restart();
            Tap(line);
        }
    }

    /// <summary>Carries out one command, a tap reaching only a button whose panel shows, then shows the screen.</summary>
    public void Tap(string command)
    {
        // A blank line splits to no words, so no branch runs and the screen is shown again after
        // the time that Run let pass.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var name = words.FirstOrDefault();
        // The argument exists only with exactly two words; any other count leaves it null, so wait
        // or pick then fails to parse and prints the command list.
        var argument = words.Length == 2 ? words[1] : null;
        // Invariant culture, so wait 0.5 reads the dot as the decimal point whatever the system's
        // culture.
        if (name == "wait" && double.TryParse(argument, CultureInfo.InvariantCulture, out var seconds))
        {
            Engine.Pass(seconds);
        }
        else if (name == "pick" && int.TryParse(argument, out var button) && button >= 1 && button <= 8)
        {
            Press(name, new[] { chef.achieve }, () => chef.loadIngredientToTable(chef.imageButton[button - 1].gameObject));
        }
        else if (words.Length == 1 && buttons.TryGetValue(name, out var tap))
        {
            Press(name, tap.panels, tap.tap);
        }
        else if (words.Length > 0)
        {
            Console.WriteLine(Commands);
            return;
        }
        if (!quit)
        {
            Show();
        }
    }

    static void Press(string name, GameObject[] panels, Action tap)
    {
        // Only each listed panel's own activeSelf is checked, and one active panel is enough.
        if (panels.Any(panel => panel.activeSelf))
        {
            tap();
        }
        else
        {
            Console.WriteLine($"The {name} button is not on screen.");
        }
    }

    void Show()
    {
        GameObject[] panels = { chef.play, chef.challenge, chef.achieve, chef.win, chef.gameOver };
        Console.WriteLine("Screen: " + string.Join(", ", panels.Where(panel => panel.activeSelf).Select(panel => panel.name)));
        if (chef.challenge.activeSelf)
        {
            Console.WriteLine($"  Dish: {chef.dish.text}, {chef.timelimit.text}; ingredients: {Shown(preview)}");
        }
        if (chef.achieve.activeSelf)
        {
            Console.WriteLine($"  Timer: {chef.timerText.text}");
            // Numbered from 1, the same numbers that pick takes.
            Console.WriteLine("  Buttons: " + string.Join("  ", chef.imageButton.Select((image, i) => $"{i + 1} {image.name}")));
            Console.WriteLine($"  Table: {Shown(chef.table)}");
        }
        if (chef.gameOver.activeSelf)
        {
            Console.WriteLine("  " + Shown(chef.gameOver));
        }
    }

    // The names of the child objects that show.
    static string Shown(GameObject parent) =>
        string.Join(" ", parent.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
}
