/*
 * Drives Level1 end to end through the same text commands as the console. Each test loads the
 * level with Level.Build as the scene loader, issues click, run and press commands, and asserts on
 * the live scene objects and instances. Every test shares static state: Engine.Scene, the
 * PlayerController and GameMgr instances, and Level.Frame. For that reason parallel runs are
 * disabled, and each test starts with Load, which destroys the previous scene. Frames convert to
 * time at 60 per second, and calories are read back as bar scale times MaxCalories.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/jobs.md, each on a level that example/ builds and runs.</summary>
public class JobTests
{
    static PlayerController Player => PlayerController.instance;
    static float Calories => Player.CaloriesBar.localScale.x * Player.MaxCalories;
    static GameObject Find(string name) => Engine.Scene.Find(g => g.name == name);
    /// <summary>
    /// Only objects in the scene count, so the Marker prefab itself is never among them.
    /// </summary>
    static GameObject[] Markers() => Engine.Scene.Where(g => g.GetComponent<Vertex>() != null).ToArray();
    static GameObject[] Foods() => Engine.Scene.Where(g => g.GetComponent<Food>() != null).ToArray();

    /// <summary>Loads Level1, hides its popup and waits until the game runs again.</summary>
    static void Load(bool hidePopup = true)
    {
        // Set on every call because Engine.SceneLoader is static and must point at Build before
        // Load runs.
        Engine.SceneLoader = Level.Build;
        Engine.Load("Level1");
        if (hidePopup)
            Do("press LevelPopup Hide", "run 32");
    }

    /// <summary>
    /// Each command runs in order through Level.Command, so every run also prints its screen line.
    /// </summary>
    static void Do(params string[] commands) => Array.ForEach(commands, Level.Command);

    [Fact]
    public void WalkToClick()
    {
        Load();
        // From the origin, (-1.5, -1.5) lies down and to the left, which the test expects as a z
        // angle of 225 degrees after one frame, with one marker placed.
        Do("click -1.5 -1.5", "run 1");
        Assert.Single(Markers());
        Assert.Equal(225, Player.transform.rotation.eulerAngles.z, 1);
        var start = Player.transform.position;
        Do("run 10");
        // Ten frames at DefaultSpeed 3 and 1/60 s each cover 10 * 3 / 60 = 0.5 units.
        Assert.Equal(10 * Player.DefaultSpeed / 60, Vector3.Distance(start, Player.transform.position), 3);

        Do("click 1.5 -1.5", "run 1");
        // A second click leaves a single marker, now at the new point. Vector3 equality here
        // allows a 1e-5 difference.
        Assert.Equal(new Vector3(1.5f, -1.5f), Markers().Single().transform.position);
        Do("run 120");
        // 120 frames give 6 units of walking, far more than the roughly 2.2 left, so the player
        // arrives and the marker is gone.
        Assert.True(Vector3.Distance(Player.transform.position, new Vector3(1.5f, -1.5f)) <= 0.2f);
        Assert.Empty(Markers());
    }

    /// <summary>
    /// Checks one body status at once: the text, the shared interval of both flickers, the icon by
    /// reference and the calories bar colour.
    /// </summary>
    static void AssertStatus(string text, float interval, Func<BodyStatus, Sprite> icon, Color bar)
    {
        var status = BodyStatus.instance;
        Assert.Equal(text, status.StatusText.text);
        Assert.Equal(interval, status.TextFlicker.Interval);
        Assert.Equal(interval, status.StatusFlicker.Interval);
        Assert.Same(icon(status), status.GetComponent<Image>().sprite);
        Assert.Equal(bar, Player.CaloriesBar.GetComponent<Image>().color);
    }

    [Fact]
    public void CaloriesFallAndSetTheBodyStatus()
    {
        Load();
        var calories = Calories;
        Do("run 10");
        // Standing still, ten frames lose 10 * 1000 / 5000 = 2 calories.
        Assert.Equal(calories - 10 * Player.MaxCalories / 5000, Calories, 2);
        AssertStatus("Losing Weight!\nHURRY UP!!", 0.7f, s => s.NormalIcon, new Color(1, 0.474f, 0));

        calories = Calories;
        Do("click 1 0", "run 10");
        // Walking ten frames must cost more than 10 * 4 * 3 * 1000 / 5000 = 24 calories, twelve
        // times the idle loss.
        Assert.True(calories - Calories > 10 * 4 * Player.DefaultSpeed * Player.MaxCalories / 5000);
        // Walking to the apple at (2, 0) eats it, and the higher total must give the obese status.
        Do("click 2 0", "run 60");
        AssertStatus("You're Good..\nGo To Bed!", 1.1f, s => s.ObeseIcon, new Color(0, 0.43f, 0.156f));

        Do("run 2200");
        AssertStatus("YOU ARE\nSTARVING!!!!!", 0.2f, s => s.StravingIcon, Color.red);
    }

    [Fact]
    public void StarvingToDeathShowsTheGameOverPopup()
    {
        Load();
        // At the idle rate of 0.2 calories a frame, 3000 frames remove 600, the InitialCalories
        // that Build sets, so calories reach 0.
        Do("run 3000");
        Assert.Equal(0, Calories);
        Assert.Equal("You Starved To Death!", Player.GameOverText.text);
        Assert.Equal("Show", Player.GameOverPopup.GetComponent<Animator>().trigger);
        Assert.True(GameMgr.instance.GamePaused);
    }

    [Fact]
    public void EatingFeedsOnceAndRemovesTheFood()
    {
        Load();
        var apple = Find("Apple").GetComponent<Animator>();
        var calories = Calories;
        Do("click 2 0", "run 60");
        // Touching the apple sets its Animator trigger to Destroy, and by the end of the run the
        // apple has left the scene.
        Assert.Equal("Destroy", apple.trigger);
        Assert.Null(Find("Apple"));
        // The net gain is capped by the apple's 200 because walking there also burns calories.
        Assert.InRange(Calories - calories, 50, 200);
        Assert.False(GameMgr.instance.GamePaused);

        // The cake at (-2, 0) comes next, and eating it must end the game with the suffocation
        // message.
        Do("click -2 0", "run 120");
        Assert.Equal("You Ate Too Much\nAnd Suffocated ..", Player.GameOverText.text);
        Assert.True(GameMgr.instance.GamePaused);
    }

    [Fact]
    public void CaffeineFillsAndDrainsTheInsomniaBar()
    {
        Load();
        var image = Player.InsomniaBar.GetComponent<Image>();
        var holder = Player.InsomniaBar.transform.parent.gameObject;
        var first = image.color;
        Assert.False(holder.activeSelf);

        Do("click 0 2", "run 60");
        Assert.True(holder.activeSelf);
        // The coffee adds 30 caffeine, and a second of draining leaves between 20 and 30 on the
        // bar.
        Assert.InRange(Player.InsomniaBar.localScale.x * Player.MaxCaffiene, 20, 30);
        // Thirty single frames span 0.5 s, two of the 0.25 s flicker intervals, so both the
        // flicker colour and the plain colour must appear.
        var colors = Enumerable.Range(0, 30).Select(_ => { Do("run 1"); return image.color; }).ToList();
        Assert.Contains(Player.InsomniaFlicker.FlickeringColor, colors);
        Assert.Contains(first, colors);

        // Five more seconds must empty the caffeine, hide the holder and restore the bar's first
        // colour.
        Do("run 300");
        Assert.False(holder.activeSelf);
        Assert.Equal(first, image.color);
    }

    [Fact]
    public void BedWinsOnlyWithoutCaffeineAndFed()
    {
        // Debug.Log writes to the console here, so capturing Console output lets the test read the
        // bed's refusals.
        var log = new StringWriter();
        Console.SetOut(log);
        Load();
        // Drinks the coffee at (0, 2), then walks to the bed at (0, -3) while caffeinated.
        Do("click 0 2", "run 60", "click 0 -3", "run 120");
        Assert.Contains("You Can't Sleep Now!", log.ToString());

        Load();
        // 1400 idle frames at 0.2 leave roughly 320 of the 600 calories, too few for the bed, so
        // the level stays 1.
        Do("run 1400", "click 0 -3", "run 60");
        Assert.Contains("You should eat more", log.ToString());
        Assert.Equal(1, GameMgr.instance.LevelNr);

        Load();
        var canvas = Find("Canvas").GetComponent<Animator>();
        // The bed is touched once the centres are under 1 apart, 2 units from the origin. That
        // takes 40 frames at 3 units a second, so 42 frames reach the canvas Fade.
        Do("click 0 -3", "run 42");
        Assert.Equal("Fade", canvas.trigger);
        Assert.Equal(1, GameMgr.instance.LevelNr);
        Do("run 50");
        // The level changes only after the fade, within 50 more frames.
        Assert.Equal(2, GameMgr.instance.LevelNr);
    }

    [Fact]
    public void BallStopsTheWalkAndCosts50Calories()
    {
        Load();
        Do("click 3 3", "run 1");
        float before = 0;
        // Stops after at most 200 frames and keeps the calories from just before the frame in
        // which the marker vanished.
        for (int i = 0; i < 200 && Markers().Any(); i++)
        {
            before = Calories;
            Do("run 1");
        }
        Do("run 1");
        // That frame and the next must cost more than 50, and the player must stop more than 0.9
        // from the ball's centre.
        Assert.True(before - Calories > 50);
        Assert.True(Vector3.Distance(Player.transform.position, new Vector3(3, 3)) > 0.9f);
    }

    [Fact]
    public void GravityFoodGrowsThePlayer()
    {
        Load();
        // The diagonal to (-3, 3) is about 4.24 units, about 85 frames at 3 units a second, so 120
        // frames reach the gravity food.
        Do("click -3 3", "run 120");
        Assert.Equal(new Vector3(1.1f, 1.1f), Player.transform.localScale);
    }

    [Fact]
    public void FoodGeneratorAddsOneFoodEveryGenTime()
    {
        Load();
        var before = Foods();
        // 300 frames are 5 s, the generator's genTime, so exactly one new food is expected, at the
        // generator's height and inside MinX to MaxX.
        Do("run 300");
        var added = Foods().Except(before).Single();
        Assert.Contains(added.name, new[] { "Apple", "Coffee" });
        Assert.Equal(5, added.transform.position.y);
        Assert.InRange(added.transform.position.x, -4, 4);
    }

    [Fact]
    public void PopupPausesUntilHiddenAndPauseStandsStill()
    {
        Load(hidePopup: false);
        var popup = Find("LevelPopup").GetComponent<Animator>();
        var bed = Find("Bed").GetComponent<SpriteRenderer>();
        var bedColor = bed.color;
        Assert.True(GameMgr.instance.GamePaused);
        Assert.Equal("Show", popup.trigger);
        // While the popup is shown, clicks place no marker, the player stays at the origin, the
        // bed's flicker holds still and the title stays opaque.
        Do("click 3 3", "run 200");
        Assert.Equal(new Vector3(0, 0), Player.transform.position);
        Assert.Empty(Markers());
        Assert.Equal(bedColor, bed.color);
        Assert.Equal(1, Find("Title").GetComponent<Text>().color.a);

        Do("press LevelPopup Hide", "run 25");
        Assert.Equal("Hide", popup.trigger);
        Assert.True(GameMgr.instance.GamePaused);
        // Still paused 25 frames after Hide, but running within 6 more.
        Do("run 6");
        Assert.False(GameMgr.instance.GamePaused);

        // Pausing mid-walk must freeze both position and calories for a full second.
        Do("click 3 3", "run 5", "press GameMgr Pause", "run 1");
        var (position, calories) = (Player.transform.position, Calories);
        Do("run 60");
        Assert.Equal(position, Player.transform.position);
        Assert.Equal(calories, Calories);
    }

    [Fact]
    public void LevelButtons()
    {
        Load();
        Do("press GameMgr Pause");
        Assert.True(GameMgr.instance.GamePaused);
        Do("press GameMgr Resume");
        Assert.False(GameMgr.instance.GamePaused);

        // The check follows one frame because the level changes only after a step.
        Do("press GameMgr NextLevel", "run 1");
        Assert.Equal(2, GameMgr.instance.LevelNr);
        Do("press LevelPopup Hide", "run 32", "click 2 0", "run 20");
        var manager = GameMgr.instance;
        Do("press GameMgr RestartLevel", "run 1");
        // A restart builds a new GameMgr but keeps the level number, and the player starts over at
        // the origin.
        Assert.NotSame(manager, GameMgr.instance);
        Assert.Equal(2, GameMgr.instance.LevelNr);
        Assert.Equal(new Vector3(0, 0), Player.transform.position);

        Do("press GameMgr Exit");
        Assert.True(Application.Quitting);
    }

    [Fact]
    public void FlickerTogglesEveryIntervalUntilDeactivated()
    {
        Load();
        var bed = Find("Bed");
        var renderer = bed.GetComponent<SpriteRenderer>();
        var flicker = bed.GetComponent<Flickering>();
        var first = renderer.color;
        // The bed toggles every 0.5 s, which is 30 frames, so the first change comes within 40
        // frames.
        for (int i = 0; i < 40 && renderer.color == first; i++)
            Do("run 1");
        var second = renderer.color;
        Assert.NotEqual(first, second);
        Do("run 25");
        // 25 frames fall short of the next 30-frame toggle; 10 more pass it and restore the first
        // colour.
        Assert.Equal(second, renderer.color);
        Do("run 10");
        Assert.Equal(first, renderer.color);

        // After Deactivate and 45 frames, the bed must not be showing the flicker colour.
        Do("press Bed Deactivate", "run 45");
        Assert.NotEqual(flicker.FlickeringColor, renderer.color);
    }

    [Fact]
    public void FollowKeepsToTheTargetPlusOffset()
    {
        Load();
        Do("click -1.5 -1.5", "run 120");
        var follow = Find("PlayerLabel").GetComponent<Follow>();
        // Checked after the 120-frame walk has ended, with Vector3's 1e-5 tolerance.
        Assert.Equal(Player.transform.position + follow.Offset, follow.transform.position);
    }

    [Fact]
    public void TextFaderFadesAfterStartAfterAndRemovesTheText()
    {
        Load();
        var text = Find("Title").GetComponent<Text>();
        // The title stays opaque 100 frames after Load, is partly faded 30 frames later and gone
        // 60 frames after that.
        Do("run 100");
        Assert.Equal(1, text.color.a);
        Do("run 30");
        Assert.InRange(text.color.a, 0.01f, 0.99f);
        Do("run 60");
        Assert.Null(Find("Title"));
    }
}
