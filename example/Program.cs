/*
 * Runs the game without a window. Main installs Build as the engine's scene loader, loads Level1
 * and passes each console line to Command until input ends or the application quits. Command turns
 * "click X Y" into a mouse release, "run N" into N engine steps of 1/60 s followed by one status
 * line from Screen, and "press NAME METHOD" into a message sent to the named object's behaviours.
 * Build creates every object of a level and wires the components to each other. Only then does it
 * add the non-prefab objects to the scene, so Awake and Start see finished references. The tests
 * drive the same Command, so Frame and the scene are shared with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds "LevelN" in code, runs its frames and takes clicks and button
/// presses as typed commands.
/// </summary>
public static class Level
{
    /// <summary>
    /// Counts the frames run through Command. Engine.Load never touches it, so after a level change
    /// or restart it keeps counting from the earlier level.
    /// </summary>
    public static int Frame;

    public static void Main()
    {
        // Must be set before Load, which calls SceneLoader directly and then runs Start on every
        // new behaviour once Build returns.
        Engine.SceneLoader = Build;
        Engine.Load("Level1");
        string line;
        // The assignment inside the condition reads the next line. A null at the end of input ends
        // the loop, as does Application.Quit, which the tests reach with "press GameMgr Exit".
        while (!Application.Quitting && (line = Console.ReadLine()) != null)
            Command(line);
    }

    public static void Command(string line)
    {
        // RemoveEmptyEntries lets repeated spaces through, so "run   5" still gives two words. An
        // empty line gives none and falls through to the usage text.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The release is only seen by the frames of the next run, since each engine step clears it
        // at its end.
        if (w.Length == 3 && w[0] == "click" && float.TryParse(w[1], out var x) && float.TryParse(w[2], out var y))
            Input.Click(x, y);
        else if (w.Length == 2 && w[0] == "run" && int.TryParse(w[1], out var frames))
        {
            // Each step advances a fixed 1/60 s, so "run 60" is one second of game time. A zero or
            // negative N steps nothing but still prints the screen line.
            for (int i = 0; i < frames; i++, Frame++)
                Engine.Step(1 / 60f);
            Console.WriteLine(Screen());
        }
        else if (w.Length == 3 && w[0] == "press" && Engine.Scene.Find(g => g.name == w[1]) is GameObject target)
            Engine.Send(target, w[2]);
        else
            Console.WriteLine("commands: click X Y | run N | press NAME METHOD");
    }

    /// <summary>One line of what the screen shows.</summary>
    static string Screen()
    {
        // Reads the level's live instances, so it needs a built level. For example, a calories bar
        // scaled 0.6 with MaxCalories 1000 prints calories 600.
        var player = PlayerController.instance;
        var t = player.transform;
        var bar = player.CaloriesBar.GetComponent<Image>().color;
        // A popup counts as shown while its Animator's last trigger is "Show". The game-over popup
        // also prints its message in quotes.
        var popups = Engine.Scene.Where(g => g.GetComponent<Popup>() != null && g.GetComponent<Animator>().trigger == "Show")
            .Select(g => g == player.GameOverPopup.gameObject ? $"{g.name} \"{player.GameOverText.text}\"" : g.name);
        var foods = Engine.Scene.Where(g => g.GetComponent<Food>() != null)
            .Select(g => $"{g.name}({g.transform.position.x:0.#},{g.transform.position.y:0.#})");
        // Newlines in the status and game-over texts become spaces, so each run prints exactly one
        // line.
        return ($"frame {Frame} Level{GameMgr.instance.LevelNr} {(GameMgr.instance.GamePaused ? "paused" : "running")}"
            + $" | player ({t.position.x:0.##},{t.position.y:0.##}) angle {t.rotation.eulerAngles.z:0} scale {t.localScale.x:0.#}"
            + $" | calories {player.CaloriesBar.localScale.x * player.MaxCalories:0.#} bar rgb({bar.r},{bar.g},{bar.b})"
            + $" | caffeine {player.InsomniaBar.localScale.x * player.MaxCaffiene:0.#} bar {(player.InsomniaBar.transform.parent.gameObject.activeSelf ? "shown" : "hidden")}"
            + $" | status \"{BodyStatus.instance.StatusText.text}\" | popup {string.Join(", ", popups.DefaultIfEmpty("none"))} | foods {string.Join(" ", foods)}")
            .Replace("\n", " ");
    }

    /// <summary>Builds the level of that name, "Level" + a number, in the plainest layout that reaches every job.</summary>
    public static void Build(string scene)
    {
        // Objects made here are collected and join the scene only at the end. Prefabs stay out of
        // it and enter later only as copies.
        var joining = new List<GameObject>();
        GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null, bool prefab = false)
        {
            var g = new GameObject(name);
            g.transform.position = new Vector2(x, y);
            g.transform.parent = parent?.transform;
            if (!prefab)
                joining.Add(g);
            return g;
        }
        T Bar<T>(string name, GameObject parent) where T : Component, new()
        {
            // Adding the RectTransform replaces the Transform that Make created, so the parent is
            // set on the new one afterwards rather than passed to Make.
            var bar = Make(name).AddComponent<RectTransform>();
            bar.parent = parent.transform;
            return bar.gameObject.AddComponent<T>();
        }
        Flickering Flicker(GameObject g, Flickering.FlickeringType type, Color color, float interval)
        {
            var f = g.AddComponent<Flickering>();
            (f.Type, f.FlickeringColor, f.Interval) = (type, color, interval);
            return f;
        }
        Collider2D Body(GameObject g, string tag, bool trigger = false)
        {
            g.tag = tag;
            var c = g.AddComponent<Collider2D>();
            c.isTrigger = trigger;
            return c;
        }
        GameObject Food(string name, float calories, float caffeine, float x, float y, bool prefab = false)
        {
            var g = Make(name, x, y, prefab: prefab);
            var food = g.AddComponent<Food>();
            (food.Calories, food.StomachFill, food.Caffiene) = (calories, 10, caffeine);
            g.AddComponent<ObjectsDestructor>();
            // A "Destroy" trigger on this Animator sends DestroyMe to the food's behaviours.
            g.AddComponent<Animator>().events["Destroy"] = "DestroyMe";
            // Foods are triggers, so touching one sends OnTriggerEnter2D rather than a collision
            // message.
            Body(g, "Food", true);
            return g;
        }
        Popup MakePopup(string name, bool showAtBeginning)
        {
            var g = Make(name);
            g.AddComponent<Animator>();
            var popup = g.AddComponent<Popup>();
            popup.ShowAtBeginning = showAtBeginning;
            return popup;
        }

        // The number after "Level" becomes LevelNr: "Level2" gives 2. A name such as "LevelX"
        // makes int.Parse throw before anything has joined the scene.
        Make("GameMgr").AddComponent<GameMgr>().LevelNr = int.Parse(scene.Substring("Level".Length));
        // Constructing the Camera makes it Camera.main, whose ScreenToWorldPoint returns its
        // argument unchanged, so click coordinates are world coordinates.
        Make("Main Camera").AddComponent<Camera>();
        var canvas = Make("Canvas");
        var canvasAnim = canvas.AddComponent<Animator>();
        canvas.AddComponent<CanvasController>();

        var caloriesBar = Bar<Image>("CaloriesBar", canvas);
        // The holder is the bar's parent. Screen and the tests read its activeSelf to tell whether
        // the caffeine bar is shown.
        var insomnia = Bar<Image>("InsomniaBar", Make("InsomniaHolder", parent: canvas));
        insomnia.color = new Color(0.5f, 0, 1);
        var insomniaFlicker = Flicker(insomnia.gameObject, Flickering.FlickeringType.UI_Image, new Color(1, 1, 1), 0.25f);

        var status = Make("BodyStatus", parent: canvas);
        status.AddComponent<Image>();
        var body = status.AddComponent<BodyStatus>();
        (body.ObeseIcon, body.NormalIcon, body.StravingIcon) = (new Sprite(), new Sprite(), new Sprite());
        (body.ObeseColor, body.NormalColor, body.StarvingColor) = (new Color(0, 0.43f, 0.156f), new Color(1, 0.474f, 0), Color.red);
        // Both status flickers start in the normal colour with a 1 s interval. The tests expect
        // 0.7, 1.1 or 0.2 once a body status has been set.
        body.StatusFlicker = Flicker(status, Flickering.FlickeringType.UI_Image, body.NormalColor, 1);
        var statusText = Make("StatusText", parent: canvas);
        body.StatusText = statusText.AddComponent<Text>();
        body.TextFlicker = Flicker(statusText, Flickering.FlickeringType.UI_Text, body.NormalColor, 1);

        MakePopup("LevelPopup", true);
        var gameOver = MakePopup("GameOverPopup", false);
        var title = Make("Title", parent: canvas);
        title.AddComponent<Text>().text = scene;
        var fader = title.AddComponent<TextFader>();
        (fader.StartAfter, fader.alphaSpeed) = (2, 0.02f);

        var player = Make("Player");
        player.AddComponent<Rigidbody2D>();
        Body(player, "Player");
        var controller = player.AddComponent<PlayerController>();
        controller.canvasAnim = canvasAnim;
        (controller.CaloriesBar, controller.InsomniaBar) = (caloriesBar.transform as RectTransform, insomnia.transform as RectTransform);
        controller.InsomniaFlicker = insomniaFlicker;
        controller.GameOverPopup = gameOver;
        controller.GameOverText = Make("GameOverText", parent: gameOver.gameObject).AddComponent<Text>();
        // The marker is made as a prefab, outside the scene. Only copies added to the scene count
        // as markers in the tests.
        controller.vertex = Make("Marker", prefab: true).AddComponent<Vertex>();
        (controller.DefaultSpeed, controller.MaxCaffiene, controller.InitialCalories, controller.MaxCalories, controller.MaxStomach) = (3, 100, 600, 1000, 100);

        var follow = Make("PlayerLabel").AddComponent<Follow>();
        (follow.Target, follow.Offset) = (player.transform, new Vector2(0.5f, 1));

        // Colliders default to radius 0.5, so two bodies meet when their centres are less than 1
        // apart. The player at the origin starts clear of the bed, 3 away, and of the foods, 2
        // away.
        var bed = Make("Bed", 0, -3);
        Body(bed, "Bed");
        bed.AddComponent<SpriteRenderer>();
        Flicker(bed, Flickering.FlickeringType.SpriteRenderer, new Color(1, 1, 0), 0.5f).StartAutomatically = true;
        var ball = Make("Ball", 3, 3);
        Body(ball, "Ball");
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<Tool>();
        // GravityFood is only a tagged trigger body, with no behaviour of its own in this build.
        Body(Make("GravityFood", -3, 3), "GravityFood", true);
        Food("Apple", 200, 0, 2, 0);
        Food("Coffee", 20, 30, 0, 2);
        Food("Cake", 700, 0, -2, 0);
        // The tests expect one food every 300 frames, at this y of 5 and an x within MinX to MaxX.
        var generator = Make("FoodGenerator", 0, 5).AddComponent<FoodGenerator>();
        // These two foods are made with prefab set, so they never join the scene or collide
        // themselves.
        generator.foodList = new[] { Food("Apple", 200, 0, 0, 0, true), Food("Coffee", 20, 30, 0, 0, true) };
        (generator.genTime, generator.MinX, generator.MaxX) = (5, -4, 4);

        // Adding in creation order sends Awake only now, after all fields are wired. It also fixes
        // the order in which Start and Update later run.
        joining.ForEach(Engine.Add);
    }
}
