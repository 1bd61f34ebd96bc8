// The host's part of the start: builds the scenes in code as a scene file would hold them, delivers typed
// input, steps frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NAudio.Wave;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>The Rhythm scene's music.</summary>
    public static AudioClip Clip;
    /// <summary>
    /// Objects built through Unseen. Print leaves out their own line and does not indent for them,
    /// so their children show at the parent's depth. The set is emptied before each scene build.
    /// </summary>
    static readonly HashSet<GameObject> unseen = new HashSet<GameObject>();
    /// <summary>
    /// Maps each button's name to its click action. A name registered twice keeps the later action.
    /// The map is emptied before each scene build, so a previous scene's buttons can no longer be
    /// clicked.
    /// </summary>
    static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();

    /// <summary>Starts a fresh engine with the project's actions and loads the scene.</summary>
    public static void Open(string scene)
    {
        StandIn.Reset();
        // The actions must be in place before any scene builds, because Player<T> looks up its
        // pose and pause actions through InputSystem.actions.
        InputSystem.actions = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "InputSystem_Actions.inputactions")));
        // Each scene name gets a builder that first empties unseen and buttons, so that neither
        // holds objects from an earlier scene.
        foreach (var (name, build) in new (string, Action)[] { ("MainMenu", MainMenu), ("Endless", Endless), ("HandmadeGameplay", HandmadeGameplay), ("Prototype", Prototype), ("Rhythm", Rhythm) })
            StandIn.Register(name, () =>
            {
                unseen.Clear();
                buttons.Clear();
                build();
            });
        SceneManager.LoadScene(scene);
        // One frame is stepped right after loading, so the first printed screen already shows a
        // frame of the loaded scene.
        StandIn.Step(StandIn.FrameTime);
    }

    /// <summary>A number plays that many seconds; a button's name clicks it; a key name performs its actions.</summary>
    public static void Type(string line)
    {
        // Only a positive number counts as time. "0", "-2" and "NaN" fall through to the button
        // and key lookup. With "1.5" the engine advances 1.5 seconds, and no extra frame is
        // stepped here.
        if (float.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds > 0)
        {
            StandIn.Advance(seconds);
            return;
        }
        // A button is clicked only while an active object of its name exists, so the Quit button
        // under a hidden game-over panel cannot be clicked. Its name is then tried as a key.
        if (buttons.TryGetValue(line, out Action click) && GameObject.Find(line) != null) click();
        else if (!InputSystem.actions.Press(line)) Console.WriteLine($"No key or button named '{line}'.");
        // Press marks actions as performed for the next frame count, so this step is the frame in
        // which WasPerformedThisFrame reports them.
        StandIn.Step(StandIn.FrameTime);
    }

    /// <summary>Each active object a player would see, with its position, scale, text, animator trigger or light.</summary>
    public static string Screen()
    {
        // The whole header is formatted with the invariant culture, so the seconds read "1.50"
        // whatever the machine's locale.
        var screen = new StringBuilder(FormattableString.Invariant($"-- {Time.time:0.00} s, timeScale {Time.timeScale}\n"));
        foreach (GameObject root in StandIn.Roots) Print(root, "", screen);
        return screen.ToString();
    }

    /// <summary>
    /// An inactive object hides its whole subtree, because the return comes before its children are
    /// visited. Unseen objects print no line and pass the indent on unchanged.
    /// </summary>
    static void Print(GameObject go, string indent, StringBuilder screen)
    {
        if (!go.activeSelf) return;
        if (!unseen.Contains(go))
        {
            screen.Append(indent).Append(go.name).Append(' ').Append(go.transform.position);
            // Scale is printed only when it differs from (1, 1, 1), so most lines show just the
            // name and world position.
            if (go.transform.localScale != Vector3.one) screen.Append(" scale ").Append(go.transform.localScale);
            if (go.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text) screen.Append($" text \"{text.text}\"");
            if (go.GetComponent<Animator>()?.lastTrigger is string trigger) screen.Append(" trigger ").Append(trigger);
            if (go.GetComponent<Light>() is Light light) screen.Append(FormattableString.Invariant($" light {light.intensity:0.00}"));
            screen.AppendLine();
            // Each printed level indents its children by two more spaces.
            indent += "  ";
        }
        for (int i = 0; i < go.transform.childCount; i++) Print(go.transform.GetChild(i).gameObject, indent, screen);
    }

    /// <summary>A 16-bit PCM WAV file as a clip, through AudioClip.Create and SetData as Unity's importer does.</summary>
    public static AudioClip ReadWav(string path)
    {
        using var reader = new WaveFileReader(path);
        WaveFormat format = reader.WaveFormat;
        // Length counts data bytes. Dividing by BlockAlign gives sample frames, and multiplying by
        // Channels gives interleaved floats. For 16-bit stereo BlockAlign is 4, so 400000 bytes
        // give 100000 frames and 200000 floats.
        var data = new float[reader.Length / format.BlockAlign * format.Channels];
        ISampleProvider samples = reader.ToSampleProvider();
        // Read may return fewer samples than asked for, so it is called again until the buffer is
        // full or it returns zero.
        for (int read = 0, got; read < data.Length && (got = samples.Read(data, read, data.Length - read)) > 0;) read += got;
        // The clip's length is given in frames per channel, which is the interleaved count divided
        // by the channel count.
        AudioClip clip = AudioClip.Create(Path.GetFileNameWithoutExtension(path), data.Length / format.Channels, format.Channels, format.SampleRate, false);
        clip.SetData(data, 0);
        return clip;
    }

    static void MainMenu()
    {
        // Three buttons are stacked at y 1, 0 and -1, and each one clicks the matching method of
        // the menu script.
        var menu = Unseen("MainMenu").AddComponent<MainMenuScript>();
        Button("Endless", 0, 1, menu.Endless);
        Button("Handmade", 0, 0, menu.Handmade);
        Button("Esc", 0, -1, menu.Esc);
    }

    static void Endless()
    {
        Player<PlayerController>();
        GameObject obstacle = StandIn.Prefab(Obj("Obstacle", 0, 1));
        // The obstacle prefab gets four hidden pose children, wired to its pose1 to pose4 fields,
        // plus a lifetime of 2.5.
        Add<Obstacle>(obstacle, Poses(obstacle).Append(("lifetime", 2.5f)).ToArray());
        Add<GameManager>(Unseen("GameManager"), ("timer", 4f), ("timerReduction", 0.2f), ("scoreToSpeedUp", 5), ("minTimer", 1f),
            ("scoreText", Text("Score", 0, 4, "")), ("distanceMult", 2f), ("obstacle", obstacle.GetComponent<Obstacle>()),
            ("timeToClap", 3f), ("clapTimer", 2f), ("clapWarning", Text("ClapWarning", 0, 3, "CLAP!").gameObject));
        Add<Public>(Obj("Audience", 0, -3), ("danceMaxX", 0.01f), ("danceMaxY", 0.005f), ("timerMax", 0.5f));
    }

    static void HandmadeGameplay()
    {
        var goodTime = Obj("GoodTime", 0, 2, active: false).AddComponent<ParticleSystem>();
        goodTime.main.duration = 0.5f;
        Player<HandmadePlayer>(("goodTimeVfx", goodTime), ("clapHands", Obj("ClapHands", 0, 2, active: false)),
            ("winner", Text("Winner", 0, 1, "YOU WIN", active: false).gameObject));
        GameObject obstacle = StandIn.Prefab(Obj("NewObst", 0, 1));
        Add<NewObst>(obstacle, Poses(obstacle));
        // Entry fills each HandmadeObstacle by field. The four here have spawnTime 1, 5, 9 and 13.
        Add<HandmadeGameManager>(Unseen("GameManager"), ("distanceMult", 2f), ("obstacle", obstacle.GetComponent<NewObst>()),
            ("scoreText", Text("Score", 0, 4, "")), ("obstacles", new[]
            {
                Entry("pose 1, left", 1, 3, 1, -1), Entry("pose 3, right", 5, 3, 3, 1), Entry("clap", 9, 3, 0, 0), Entry("end", 13, 1, 5, 0),
            }));
        // The torch's Light intensity is what Screen prints for this object.
        GameObject torch = Obj("Torch", 6, 2);
        torch.AddComponent<Light>();
        torch.AddComponent<FireLightFlicker>();
    }

    static void Prototype()
    {
        GameObject game = Unseen("Prototype");
        game.AddComponent<roba>();
        game.AddComponent<NewBehaviourScript>();
        GameObject lives = Unseen("Lives");
        // Four hearts, Heart1 to Heart4, are children of Lives at local x -4 to -1 (i - 5), while
        // lives starts at 3.
        Add<Lives>(lives, ("lives", 3), ("life", Enumerable.Range(1, 4).Select(i => Obj($"Heart{i}", i - 5, 4, lives)).ToArray()));
    }

    static void Rhythm()
    {
        GameObject music = Unseen("Music");
        AudioSource source = music.AddComponent<AudioSource>();
        // Each drum hit the script raises is printed with its time and intensity.
        music.AddComponent<DrumHit>().OnDrumHit += (time, intensity) =>
            Console.WriteLine(FormattableString.Invariant($"OnDrumHit time {time:0.000} intensity {intensity:0.00}"));
        // Clip is null when no WAV file was given on the command line. SpawnPosition sits at x 8.
        Add<GameManagerRhythmRuntime>(Unseen("GameManager"), ("musicSource", source), ("clip", Clip),
            ("enemies", new[] { Enemy("EnemyA"), Enemy("EnemyB") }), ("spawnPosition", Unseen("SpawnPosition", 8).transform));
        var chart = new List<ChartEvent>();
        // The analysis coroutine is drained here in one go, without the player loop, so the whole
        // kick chart is built and printed during the scene build.
        for (var analysis = RuntimeKickAnalyzer.AnalyzeKickHitsCoroutine(Clip, chart); analysis.MoveNext();) { }
        Console.WriteLine($"Kick chart: {chart.Count} events");
        foreach (ChartEvent kick in chart) Console.WriteLine(FormattableString.Invariant($"  {kick.type} at {kick.hitTime:0.000} s, lane {kick.lane}"));
    }

    /// <summary>What both players hold: actions, graphic, animator, bongos, life icons and the game-over panel.</summary>
    static void Player<T>(params (string, object)[] more) where T : Component, new()
    {
        GameObject player = Unseen("Player");
        GameObject gfx = Obj("PlayerGfx", 0, 0);
        GameObject gameOver = Obj("GameOver", 0, 0, active: false);
        Text("GameOverText", 0, 1, "GAME OVER", gameOver);
        // Quit clicks a MainMenuScript.Esc on the panel. It is hidden at once, so Type passes its
        // name on as a key until something activates it.
        GameObject quit = Button("Quit", 0, -1, gameOver.AddComponent<MainMenuScript>().Esc, gameOver);
        quit.SetActive(false);
        Add<gamaoverapparition>(gameOver, ("speedScale", 1f), ("quit", quit));
        // The caller's fields go first, then the fields that both player scripts share.
        var fields = new List<(string, object)>(more)
        {
            ("playerGfx", gfx), ("posIncrement", new Vector3(2, 0, 0)), ("animator", gfx.AddComponent<Animator>()), ("gameOver", gameOver),
            ("life", Enumerable.Range(1, 3).Select(i => Add<lifeRot>(Obj($"Life{i}", i - 8, 4), ("speedScale", 0.02f), ("maxAddScale", 0.2f)).gameObject).ToArray()),
        };
        // Each action field is a reference to the action of the same name. An action missing from
        // the file leaves the reference holding null.
        foreach (string action in new[] { "pose0", "pose1", "pose2", "pose3", "pose4", "pause" })
            fields.Add((action, InputActionReference.Create(InputSystem.actions.FindAction(action))));
        // Four separate AudioSources on the player fill bongo1 to bongo4.
        for (int i = 1; i <= 4; i++) fields.Add(($"bongo{i}", player.AddComponent<AudioSource>()));
        Add<T>(player, fields.ToArray());
    }

    /// <summary>
    /// Creates four inactive children named pose1 to pose4 at the obstacle's origin, each paired
    /// with a field name of the same text.
    /// </summary>
    static (string, object)[] Poses(GameObject obstacle) =>
        Enumerable.Range(1, 4).Select(i => ($"pose{i}", (object)Obj($"pose{i}", 0, 0, obstacle, false))).ToArray();

    static HandmadeObstacle Entry(string name, float spawnTime, float lifetime, int danceId, int position) =>
        new HandmadeObstacle { name = name, spawnTime = spawnTime, lifetime = lifetime, danceId = danceId, position = position };

    /// <summary>
    /// Builds an enemy prefab with EnemyMov's mov 2 and timeToDestroy 3. It returns the GameObject,
    /// not the script.
    /// </summary>
    static GameObject Enemy(string name) => Add<EnemyMov>(StandIn.Prefab(Obj(name, 0, 0)), ("mov", 2f), ("timeToDestroy", 3f)).gameObject;

    static GameObject Obj(string name, float x, float y, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Parenting with worldPositionStays false and then setting localPosition makes x and y
        // relative to the parent. z is always 0.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // Active is set last. For an object that is already active, SetActive returns without
        // change.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The optional x is used only for SpawnPosition, at 8.
    /// </summary>
    static GameObject Unseen(string name, float x = 0)
    {
        GameObject go = Obj(name, x, 0);
        unseen.Add(go);
        return go;
    }

    static TextMeshProUGUI Text(string name, float x, float y, string text, GameObject parent = null, bool active = true) =>
        Add<TextMeshProUGUI>(Obj(name, x, y, parent, active), ("text", text));

    static GameObject Button(string name, float x, float y, Action click, GameObject parent = null)
    {
        buttons[name] = click;
        // The label's text is the button's own name, which is also the key that Type looks up.
        return Text(name, x, y, name, parent).gameObject;
    }

    /// <summary>Adds a component with its fields set by name, public or [SerializeField] private, as Unity's loader does.</summary>
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        // With these flags GetField finds T's own fields and its public inherited ones. A private
        // field of a base class or a misspelled name gives null, and SetValue then throws. A value
        // of the wrong type throws ArgumentException.
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }
}
