/*
 * Runs a timed recipe game: a saved index picks a recipe, whose ingredients are shown on a preview
 * panel and hidden among randomly filled image buttons, and the player must pick as many items as
 * the recipe has ingredients before the timer runs out. dissablePlay loads a challenge through
 * loadChallenge, dissableChallenge starts the clock, loadIngredientToTable records each pick, and
 * FixedUpdate ends the round once time expires or no picks remain. A win advances the recipe index
 * and stores it through save. loadData reads it back, with the recipe and ingredient lists, from a
 * JSON file holding a GameData. The shared flags gameStart, canSelect and retryGame gate the
 * countdown, the picks and the rebuilding of the preview.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using UnityEngine.Advertisements;


public class LittleChef : MonoBehaviour
{
    public AudioSource backgroudMusic, youLosAudioe, youWinAudio, timerAudio;
    public GameObject particles;

    public GameObject facebookButton, twitterButton, play, challenge, achieve, gameOver, win;
    public Text timelimit;

    public float timer;

    public Text timerText;
    public Slider slide;

    public Text dish;

    /// <summary>
    /// mainItem holds every recipe string from the loaded data. subItems holds the current recipe
    /// split at commas, with its "Name:seconds" header at index 0 and ingredient names after it.
    /// ingredients is the pool used to fill spare buttons.
    /// </summary>
    string[] mainItem,subItems,ingredients;

    /// <summary>
    /// Index into mainItem; youWin raises it and loadData wraps it back to 0 once it passes the
    /// last recipe.
    /// </summary>
    int currentRecipe;

    bool gameStart = false;
    /// <summary>
    /// Panel passed to loadChallenge, kept so winDisable and retry can reload a challenge into the
    /// same object.
    /// </summary>
    GameObject preview;
    /// <summary>
    /// Set by retry so the next loadChallenge keeps the preview images built for the same recipe;
    /// loadChallenge clears it again.
    /// </summary>
    bool retryGame;

    public Image[] imageButton;
    public GameObject table;
    /// <summary>
    /// Names of picked items, each prefixed with a space, e.g. " butter bread-1".
    /// </summary>
    private string selectedIngredients = string.Empty;
    /// <summary>
    /// Picks left in the round; starts at the recipe's ingredient count, and reaching zero makes
    /// FixedUpdate call checkWin.
    /// </summary>
    int remainingSelect;
    /// <summary>
    /// Cleared during the one-second waits at the end of a round, so taps then add nothing.
    /// </summary>
    bool canSelect = true;
    public GameObject wrongIngredients;
    public GameObject timeUp;

    void Start()
    {
    }

    public void winDisable()
    {
        // youWin has already advanced and saved the recipe index, so the loadData call inside
        // dissablePlay picks up the next recipe.
        win.SetActive(false);
        dissablePlay(preview);
    }

 

    public bool checkWin()
    {
        bool win = true;
        // Starts at 1 to skip the header. For Toast the picks " butter bread-1" split into "",
        // "butter" and "bread-1", so both ingredients are found and the result stays true.
        for (int i = 1; i < subItems.Length; i++)
        {
            // A recipe ingredient counts only when a pick has exactly its name. Picking the same
            // item twice uses up a pick without adding a new match.
            if (Array.IndexOf(selectedIngredients.Split(' '), subItems[i]) < 0)
            {
                win = false;
            }
        }

        return win;
    }

    void FixedUpdate()
    {
        if (gameStart)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the countdown runs in
            // game seconds.
            timer -= Time.deltaTime;

            if (timer >= 0)
            {
                slide.value = timer;
                // Ceiling rounds up, so 9.3 seconds left reads "10 S".
                timerText.text = Math.Ceiling(timer) + " S";
            }

            // Time is tested before the pick count, so a last pick that lands in the same step as
            // the timeout still loses.
            if (timer < 0)
            {
                // Clearing gameStart first stops this block from running in later steps and
                // starting a second coroutine.
                gameStart = false;
                wrongIngredients.SetActive(false);
                timeUp.SetActive(true);
                timerAudio.Stop();
                youLosAudioe.Play();
                StartCoroutine(gameOverWait());
            }
            else if (remainingSelect <= 0)
            {
                if (checkWin())
                {
                    gameStart = false;
                    timerAudio.Stop();
                    youWinAudio.Play();
                    StartCoroutine(winWait());
                }
                else
                {
                    gameStart = false;
                    // Only one of the two loss banners is shown, telling whether a wrong pick or
                    // the timer ended the round.
                    timeUp.SetActive(false);
                    wrongIngredients.SetActive(true);
                    timerAudio.Stop();
                    youLosAudioe.Play();
                    StartCoroutine(gameOverWait());
                }
            }
        }
    }

    /// <summary>
    /// Waits one second with picks blocked, shows an ad when one is ready, then opens the game-over
    /// panel.
    /// </summary>
    IEnumerator gameOverWait()
    {
        canSelect = false;
        yield return new WaitForSeconds(1);
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
        gameOover();
        canSelect = true;
        particles.SetActive(true);
    }

    IEnumerator winWait()
    {
        canSelect = false;
        yield return new WaitForSeconds(1);
        youWin();
        canSelect = true;
    }

    /// <summary>
    /// Clears the picked items, advances the recipe index and writes it to the save file before the
    /// win panel appears.
    /// </summary>
    public void youWin()
    {
        backgroudMusic.volume = 0.2f;
        foreach (Transform t in table.transform)
        {
            Destroy(t.gameObject);
        }
        selectedIngredients = string.Empty;
        gameStart = false;
        currentRecipe = currentRecipe + 1;
        save();
        achieve.SetActive(false);
        win.SetActive(true);
        particles.SetActive(true);
    }

    /// <summary>
    /// The tapped button's name is the ingredient key, used both for the sprite path and for the
    /// pick string.
    /// </summary>
    public void loadIngredientToTable(GameObject ingredient)
    {
        if (canSelect)
        {
            remainingSelect--;
            // Cloning table copies its children too; the loop below removes them, leaving a bare
            // object that shows only the picked sprite.
            GameObject tableImage = Instantiate(table);
            tableImage.AddComponent<Image>();
            tableImage.name = ingredient.name;
            tableImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/gastronomy-set/png/" + ingredient.name);
            tableImage.transform.SetParent(table.transform, false);
            foreach (Transform t in tableImage.transform)
            {
                Destroy(t.gameObject);
            }
            selectedIngredients = selectedIngredients + " " + ingredient.name;
        }
    }

    //challenge
    public void loadChallenge(GameObject obj)
    {
        youWinAudio.Stop();
        preview = obj;
        // Reads the save first so subItems holds the current recipe before the preview and the
        // buttons are built.
        loadData();
        if (!retryGame)
        {
            foreach (Transform t in obj.transform)
            {
                Destroy(t.gameObject);
            }

            for (int i = 1; i < subItems.Length; i++)
            {
                // Each clone copies obj with whatever children it has at that moment, so the
                // clone's own children are removed below.
                GameObject image = Instantiate(obj);
                image.AddComponent<Image>();
                image.name = subItems[i];
                image.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/gastronomy-set/png/" + subItems[i]);
                image.transform.SetParent(obj.transform, false);
                foreach (Transform t in image.transform)
                {
                    Destroy(t.gameObject);
                }
            }
        }
        else
        {
            retryGame = false;
        }
        shuffle();
        // For "Fries:10,potatoes-2,salt" the header "Fries:10" gives the dish "Fries" and a
        // 10-second limit; the part after ':' must parse as an integer.
        dish.text = subItems[0].Split(':')[0];
        timelimit.text = subItems[0].Split(':')[1] + " Seconds";
        slide.maxValue = int.Parse(subItems[0].Split(':')[1]);
        timerText.text = subItems[0].Split(':')[1] + " S";
        timer = slide.maxValue;
        // One pick per ingredient: Fries allows two picks.
        remainingSelect = subItems.Length - 1;
        selectedIngredients = string.Empty;
    }

    public void enablePlay()
    {
        play.SetActive(true);
    }

    /// <summary>
    /// Hides the start and game-over screens, rebuilds the challenge and shows its preview panel.
    /// </summary>
    public void dissablePlay(GameObject obj)
    {
        particles.SetActive(false);
        gameOver.SetActive(false);
        play.SetActive(false);
        loadChallenge(obj);
        challenge.SetActive(true);
    }

    /// <summary>
    /// Starts the round: the music drops under the timer sound, and gameStart lets FixedUpdate
    /// count down.
    /// </summary>
    public void dissableChallenge()
    {
        backgroudMusic.volume = 0.01f;
        challenge.SetActive(false);
        achieve.SetActive(true);
        timerAudio.Play();
        gameStart = true;
    }

    public void enableChallenge()
    {
        challenge.SetActive(true);
    }

    public void save()
    {
        // A fresh GameData carries its default recipe and ingredient lists, so those defaults are
        // what gets written next to the current index.
        GameData data = new GameData();

        data.currentRecipie = currentRecipe;
        File.WriteAllText(Application.persistentDataPath + "/gameData.dat", JsonUtility.ToJson(data));
    }

    /// <summary>
    /// A missing file, or one that JsonUtility rejects with ArgumentException, leads to a default
    /// save and a second read.
    /// </summary>
    public void loadData()
    {
        GameData data = null;
        if (File.Exists(Application.persistentDataPath + "/gameData.dat"))
        {
            try
            {
                data = JsonUtility.FromJson<GameData>(File.ReadAllText(Application.persistentDataPath + "/gameData.dat"));
            }
            catch (ArgumentException)
            {
                data = null;
            }
        }

        if (data != null)
        {
            currentRecipe = data.currentRecipie;
            // Wraps after the last recipe: with 20 recipes, index 20 becomes 0.
            if (currentRecipe >= data.recipies.Length)
            {
                currentRecipe = 0;
            }
            ingredients = data.ingredients;
            mainItem = data.recipies;

            subItems = mainItem[currentRecipe].Split(',');
        }
        else
        {
            // The second read finds the file just written and takes the branch above.
            save();
            loadData();
        }
    }

    /// <summary>
    /// Ends a lost round and leaves currentRecipe unchanged, so the same recipe comes back on
    /// retry.
    /// </summary>
    public void gameOover()
    {
        backgroudMusic.volume = 0.2f;
        foreach (Transform t in table.transform)
        {
            Destroy(t.gameObject);
        }
        gameStart = false;
        achieve.SetActive(false);
        gameOver.SetActive(true);
    }

    public void retry()
    {
        // Setting retryGame keeps the preview images, since the recipe is unchanged after a loss.
        retryGame = true;
        dissablePlay(preview);
    }

    /// <summary>
    /// Places every recipe ingredient on a random empty button, then gives each button still empty
    /// a random ingredient from the pool.
    /// </summary>
    public void shuffle()
    {
        for (int i = 0; i < imageButton.Length; i++)
        {
            // An empty name marks a free slot for the placement loop below.
            imageButton[i].name = string.Empty;
        }

        for (int i = 1; i < subItems.Length; i++)
        {

            int completed = 0;
            while (completed != 1)
            {
                // Range(0, 8) yields 0 to 7, so recipe items go only on the first eight buttons,
                // and the loop retries until it lands on a free one.
                int rand = UnityEngine.Random.Range(0, 8);

                if (imageButton[rand].name == string.Empty)
                {
                    imageButton[rand].name = subItems[i];
                    imageButton[rand].GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/gastronomy-set/png/" + subItems[i]);

                    completed = 1;
                }
            }
        }

        for (int i = 0; i < imageButton.Length; i++)
        {
            if (imageButton[i].name == string.Empty)
            {

                // The int overload excludes the upper bound, the list's length, so every ingredient,
                // the last too, can be chosen as a filler.
                int rand = UnityEngine.Random.Range(0, ingredients.Length);
                imageButton[i].name = ingredients[rand];
                imageButton[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/gastronomy-set/png/" + ingredients[rand]);
            }

        }

    }



    public void openPlayStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
    }

    public void openFaceBook()
    {
        Application.OpenURL("https://web.facebook.com/ExampleStudio/");
    }

    public void backToHome()
    {
        // Hides every game panel and shows the start screen again.
        achieve.SetActive(false);
        challenge.SetActive(false);
        gameOver.SetActive(false);
        win.SetActive(false);
        enablePlay();
    }

    public void quit()
    {
        Application.Quit();
    }

    public void rateMyApp()
    {
        // Only Android opens the market link; on other platforms this does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=YOUR_APP_ID");
        }
    }

}

/// <summary>
/// JsonUtility reads and writes this class through its public fields.
/// </summary>
[Serializable]
public class GameData
{

    public int currentRecipie;

    /// <summary>
    /// Each entry is "Name:seconds" followed by ingredient names, which are both sprite names under
    /// Images/gastronomy-set/png in Resources and the button names that checkWin compares.
    /// </summary>
    public string[] recipies = {
        "Toast:10,butter,bread-1",
        "Fries:10,potatoes-2,salt",
        "FrenchToast:10,egg,bread",
        "BananaShake:10,banana,milk",
        "SalamiSandwich:10,salami,bread-1",
        "FruitSmoothie:20,milk,strawberry,peach",
        "CheeseDip:20,cheese,butter,milk",
        "ChocolateShake:20,chocolate,milk,ice-cream-11",
        "Tea:20,milk,sugar,tea",
        "HotDog:20,baguette,sausage,mustard",
        "MacaroniAndCheese:30,pasta,chicken,cheese,tomato",
        "Lasagna:30,cheese,meat,pasta,tomato",
        "BananaBread:30,Banana,flour,egg,butter",
        "FishFillets:30,fish,onion,butter,lemon",
        "NoodleSoup:30,noodles,carrot,onion,water-1",
        "ChickenShawarma:30,kebab,mushrooms,mustard,bread,cheese",
        "ChickenKorma:30,chicken,onion,pepper-1,potatoes-2,salt",
        "Brownie:30,butter,sugar,chocolate,egg,flour",
        "Burger:30,meat,bread,cabbage,cheese,tomato",
        "RosyChicken:30,chicken,garlic,tomato,chili,olives"
    };

    /// <summary>
    /// Pool for the filler buttons; each entry is a sprite name in the same folder.
    /// </summary>
    public string[] ingredients = {
		"apple-1",
		"apple",
		"asparagus",
		"aubergine",
		"avocado",
		"bacon",
		"baguette",
		"banana",
		"beans",
		"biscuit",
		"blueberries",
		"boiled",
		"bowl-1",
		"bowl",
		"bread-1",
		"bread-2",
		"bread",
		"broccoli",
		"butcher",
		"butter",
		"cabbage",
		"cake",
		"can-1",
		"can-2",
		"can",
		"candy-1",
		"candy",
		"carrot",
		"cauliflower",
		"cereals",
		"cheese-1",
		"cheese",
		"chef",
		"cherries",
		"chicken",
		"chili",
		"chips",
		"chives",
		"chocolate",
		"coconut",
		"coffee-1",
		"coffee-2",
		"coffee-3",
		"coffee-4",
		"coffee",
		"cookies",
		"corn",
		"croissant",
		"cucumber",
		"cupcake-1",
		"cupcake-2",
		"cupcake",
		"dairy",
		"dish",
		"doughnut-1",
		"doughnut-2",
		"egg",
		"eggs",
		"fig",
		"fish",
		"flour-1",
		"flour",
		"fries",
		"garlice",
		"glass-1",
		"glass-2",
		"glass",
		"grain",
		"grapes",
		"grinder",
		"ham",
		"hamburguer-1",
		"hamburguer",
		"hazelnut",
		"honey-1",
		"honey",
		"hot-dog-1",
		"hot-dog",
		"ice-cream-1",
		"ice-cream-2",
		"ice-cream-3",
		"ice-cream-4",
		"ice-cream-5",
		"ice-cream-6",
		"ice-cream-7",
		"ice-cream-8",
		"ice-cream-8",
		"ice-cream-9",
		"ice-cream-10",
		"ice-cream-11",
		"ice-cream-12",
		"ice-cream-13",
		"ice-cream-14",
		"ice-cream",
		"jam-1",
		"jam",
		"jelly",
		"kebab-1",
		"kebab-2",
		"kebab",
		"lemon-1",
		"lemon",
		"lime",
		"meat-1",
		"meat-2",
		"meat",
		"milk-1",
		"milk",
		"mushroom",
		"mushrooms",
		"mustard-1",
		"mustard-2",
		"mustard",
		"noodles",
		"oat",
		"oil",
		"olives",
		"onion-1",
		"onion",
		"orange",
		"pancakes-1",
		"pancakes",
		"pasta-1",
		"pasta",
		"peach",
		"pear",
		"peas",
		"pepper-1",
		"pepper",
		"pickles",
		"pineapple",
		"pomegranate",
		"popsicle",
		"potatoes-1",
		"potatoes-2",
		"potatoes",
		"pretzel",
		"pudding",
		"pumpkin",
		"radish",
		"raspberry",
		"rice",
		"risotto",
		"salad-1",
		"salad",
		"salami",
		"salmon",
		"salt",
		"sandwich-1",
		"sandwich",
		"sausage",
		"seeds",
		"shrimp",
		"spaguetti",
		"spices",
		"steak",
		"stew-1",
		"strawberry",
		"sushi-1",
		"sushi",
		"taco",
		"tea-1",
		"tea",
		"teapot",
		"toast",
		"toaster",
		"toffee",
		"tomato",
		"turkey",
		"water-1",
		"water",
		"watermelon",
		"whisk",
		"wrap" };
}
