/*
 * Checks the game's GUI library part by part on objects built in code: sprites reading atlas
 * descriptions, state machines whose transitions run actions over frames, events, effect actions,
 * grids, lists, containers, layouts, pointer input, tracking and texts. Most tests build a
 * two-group machine with Machine, put the actions under test on its A-to-B transition, change the
 * state, then step frames with Scene.Frames and read transforms, materials or flags. The timed
 * checks rely on each frame advancing time by about a thirtieth of a second, as a one-second move
 * half done after 15 frames shows.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The GUI library: sprites and atlases, states and actions, events, lists, layout, texts.
/// </summary>
public class GuiLibraryTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the game is booted before every one.
    /// </summary>
    public GuiLibraryTests()
    {
        TestGame.Boot();
    }

    /// <summary>
    /// A sprite on a 256 x 256 texture whose atlas description the test writes.
    /// </summary>
    private static Sprite AtlasSprite(string texture, string description)
    {
        string folder = Path.Combine(Application.dataPath, "Resources/TextureAtlasXmls");
        Directory.CreateDirectory(folder);
        // The description file is named after the texture, which is how the sprite is expected to
        // find it.
        File.WriteAllText(Path.Combine(folder, texture + ".txt"), description);
        return Scene.Make<Sprite>(sprite =>
        {
            sprite.m_bReadTexturAtlas = true;
            // m_bReadTexturAtlas makes the sprite read that file, and the texture's 256 × 256 size
            // is what the frame's pixels are divided by to give UVs.
            sprite.GetComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = new Texture2D(256, 256) { name = texture } };
        });
    }

    [Fact]
    public void SpriteTakesItsFrameFromTheAtlasXml()
    {
        Sprite sprite = AtlasSprite("XmlAtlas", "<?xml version=\"1.0\"?>\n<Atlas>\n  <Texture Name=\"Coin\" XPos=\"0\" YPos=\"0\" Width=\"32\" Height=\"32\"/>\n  <Texture Name=\"Gem\" XPos=\"64\" YPos=\"32\" Width=\"128\" Height=\"64\"></Texture>\n  <Texture Name=\"Star\" XPos=\"0\" YPos=\"32\" Width=\"16\" Height=\"16\"/>\n</Atlas>\n");

        // The entry after a closed one is its sibling.
        Assert.Equal(new[] { "Coin", "Gem", "Star" }, sprite.m_AtlasTextures.Select(t => t.m_Name).ToArray());
        // Switching to Gem takes its rectangle from the parsed entries.
        sprite.ChangeTextureAtlasTexture("Gem");

        // Gem spans u 64 / 256 = 0.25 to 192 / 256 = 0.75 and, counted down from the top, v 1 − 32
        // / 256 = 0.875 to 1 − 96 / 256 = 0.625, the corners read as uv[0] and uv[2].
        Assert.Equal(new Rect(64, 32, 128, 64), sprite.m_rUV);
        Vector2[] uv = sprite.GetComponent<MeshFilter>().sharedMesh.uv;
        Assert.Equal(new Vector2(0.25f, 0.875f), uv[0]);
        Assert.Equal(new Vector2(0.75f, 0.625f), uv[2]);
        Assert.Equal(128f, sprite.m_fWidth);
    }

    /// <summary>
    /// A state machine whose first group has no transitions, and a group "Move" whose change from
    /// A to B runs the given actions.
    /// </summary>
    private static StateManager Machine(params StateAction[] actions)
    {
        // Idle has a single state and so no transitions; Move's first state A holds transition 0
        // to 1, which leads to B.
        StateManager machine = Scene.States("Idle:Only", "Move:A,B");
        Transition aToB = machine.GetStateGroupByName("Move").GetStates()[0].GetTransition(0, 1);
        foreach (StateAction action in actions)
        {
            aToB.m_ActionManager.Add(action);
        }
        // The manager's list is copied into m_StateActions after the additions, so the transition
        // holds every action given.
        aToB.m_StateActions = aToB.m_ActionManager.GetActions();
        return machine;
    }

    [Fact]
    public void StateChangeRunsTheTransitionsActionsOverTheFrames()
    {
        GameObject first = new GameObject("First"), second = new GameObject("Second");
        GameObject faded = Scene.Make<MeshRenderer>().gameObject;
        faded.renderer.sharedMaterial = new Material { color = new Color(1, 1, 1, 0.5f) };
        CallbackExample callback = Scene.Make<CallbackExample>(c => c.gameObject.AddComponent<AudioSource>());
        StateManager chained = Scene.States("Light:Off,On");
        GameObject hidden = new GameObject("Hidden");

        // Translate, Scale and Rotate each run for one second on both objects; Rotate turns by 90
        // degrees, the other two go to a target.
        Translate move = new Translate { m_bTo = true, m_v3To = new Vector3(10, 0, 0), m_bActionTime = true, m_fActionTime = 1f };
        move.m_GameObjects.AddRange(new[] { first, second });
        Scale scale = new Scale { m_bTo = true, m_v3To = new Vector3(2, 2, 2), m_bActionTime = true, m_fActionTime = 1f };
        scale.m_GameObjects.AddRange(new[] { first, second });
        Rotate rotate = new Rotate { m_bBy = true, m_v3By = new Vector3(0, 0, 90), m_bActionTime = true, m_fActionTime = 1f };
        rotate.m_GameObjects.AddRange(new[] { first, second });
        // This fade goes by speed instead: from alpha 0.5 at 1 per second it reaches 0 after half
        // a second.
        Fade fade = new Fade { m_bTo = true, m_fTo = 0f, m_bSpeed = true, m_fSpeed = 1f };
        fade.m_GameObjects.Add(faded);
        GameObject[] timedFaded = { Scene.Make<MeshRenderer>().gameObject, Scene.Make<MeshRenderer>().gameObject };
        Fade timedFade = new Fade { m_bTo = true, m_fTo = 0f, m_bActionTime = true, m_fActionTime = 1f };
        foreach (GameObject go in timedFaded)
        {
            go.renderer.sharedMaterial = new Material { color = new Color(1, 1, 1, 1) };
            timedFade.m_GameObjects.Add(go);
        }
        SendCallback send = new SendCallback();
        // The callback is set through private fields: PlaySound on the callback object with the
        // parameter 0.25, read back below as the audio source's volume.
        Scene.Set(send, "m_CallbackScript", callback);
        Scene.Set(send, "m_CallbackFunction", "PlaySound");
        Scene.Set(send, "m_CallbackParameter", "0.25");
        ChangeState chain = new ChangeState { m_sStateGroup = "Light", m_sChangeStateTo = "On" };
        chain.m_GameObjects.Add(chained.gameObject);
        GameObjectActiveSwitch hide = new GameObjectActiveSwitch { m_bSet = false };
        hide.m_GameObjects.Add(hidden);
        StateManager machine = Machine(move, scale, rotate, fade, timedFade, send, chain, hide);
        StateAction[] timed = { move, scale, rotate, timedFade };
        int[] finished = new int[timed.Length];
        for (int i = 0; i < timed.Length; i++)
        {
            // Each handler counts into its own slot through the copied index rather than the loop
            // variable all iterations share.
            int index = i;
            timed[i].ActionFinished += args => finished[index]++;
        }

        // C is not a state of Move, so the change is refused and the machine stays in A.
        Assert.False(machine.ChangeState("Move", "C"));
        Assert.True(machine.ChangeState("Move", "B"));
        Assert.True(machine.IsCurrentStateActive("Move", "B"));

        // Half-way after half the time, for each of the two objects.
        Scene.Frames(15);
        // At about 30 frames a second, 15 frames are half of the one-second move: x 5 of 10, no
        // action finished yet.
        Assert.Equal(5f, first.transform.position.x, 1);
        Assert.Equal(5f, second.transform.position.x, 1);
        Assert.Equal(new[] { 0, 0, 0, 0 }, finished);

        // 17 more frames make 32, past the 30 that one second takes.
        Scene.Frames(17);
        Assert.Equal(10f, first.transform.position.x, 3);
        Assert.Equal(10f, second.transform.position.x, 3);
        // Each timed action places both its objects on their end and finishes once.
        Assert.Equal(new[] { 1, 1, 1, 1 }, finished);
        foreach (GameObject go in new[] { first, second })
        {
            Assert.Equal(2f, go.transform.localScale.x, 3);
            Assert.Equal(90f, go.transform.eulerAngles.z, 1);
        }
        foreach (GameObject go in timedFaded)
        {
            Assert.Equal(0f, go.renderer.sharedMaterial.color.a, 3);
        }
        Assert.Equal(0f, faded.renderer.sharedMaterial.color.a, 3);
        Assert.True(fade.m_Done);
        Assert.Equal(0.25f, callback.GetComponent<AudioSource>().volume);
        Assert.True(chained.IsCurrentStateActive("Light", "On"));
        Assert.False(hidden.active);
    }

    [Fact]
    public void SpeedActionsWaitForEveryObjectToReachItsEnd()
    {
        // The first object is on every end already, the near one half-way there or closer, the far
        // one at the beginning.
        GameObject arrived = Scene.Make<MeshRenderer>().gameObject, near = Scene.Make<MeshRenderer>().gameObject, far = Scene.Make<MeshRenderer>().gameObject;
        // Arrived starts on every end; near sits at x 5, scale 1.75, 45 degrees and alpha 0.25;
        // far keeps the defaults.
        arrived.transform.position = new Vector3(10, 0, 0);
        arrived.transform.localScale = new Vector3(2, 2, 2);
        arrived.transform.eulerAngles = new Vector3(0, 0, 90);
        arrived.renderer.sharedMaterial = new Material { color = new Color(1, 1, 1, 0) };
        near.transform.position = new Vector3(5, 0, 0);
        near.transform.localScale = new Vector3(1.75f, 1.75f, 1.75f);
        near.transform.eulerAngles = new Vector3(0, 0, 45);
        near.renderer.sharedMaterial = new Material { color = new Color(1, 1, 1, 0.25f) };
        far.renderer.sharedMaterial = new Material { color = new Color(1, 1, 1, 1) };
        // By these speeds near needs 5 / 10 = 0.5 s to move, 0.25 / 1 = 0.25 s to scale, 45 / 90 =
        // 0.5 s to turn and 0.25 s to fade, while far needs a full second for each.
        Translate move = new Translate { m_bTo = true, m_v3To = new Vector3(10, 0, 0), m_bSpeed = true, m_fSpeed = 10f };
        Scale scale = new Scale { m_bTo = true, m_v3To = new Vector3(2, 2, 2), m_bSpeed = true, m_fSpeed = 1f };
        Rotate rotate = new Rotate { m_bTo = true, m_v3To = new Vector3(0, 0, 90), m_bSpeed = true, m_fSpeed = 90f };
        Fade fade = new Fade { m_bTo = true, m_fTo = 0f, m_bSpeed = true, m_fSpeed = 1f };
        StateAction[] actions = { move, scale, rotate, fade };
        foreach (StateAction action in actions)
        {
            action.m_GameObjects.AddRange(new[] { arrived, near, far });
        }
        Machine(actions).ChangeState("Move", "B");

        // 20 frames, about two thirds of a second, bring near to every end but leave far on its
        // way, so no action is done yet.
        Scene.Frames(20);
        foreach (GameObject go in new[] { arrived, near })
        {
            Assert.Equal(10f, go.transform.position.x, 3);
            Assert.Equal(2f, go.transform.localScale.x, 3);
            Assert.Equal(90f, go.transform.eulerAngles.z, 1);
            Assert.Equal(0f, go.renderer.sharedMaterial.color.a, 3);
        }
        Assert.All(actions, action => Assert.False(action.m_Done));

        // The far object is destroyed on its way, and each action ends with the others on their end.
        Object.Destroy(far);
        // With far gone, every remaining object is on its end, and two frames let each action see
        // that and finish.
        Scene.Frames(2);
        Assert.All(actions, action => Assert.True(action.m_Done));
    }

    [Fact]
    public void EffectActionsPlayOnTheirOwnSourceAndEmitForTheirEmitTime()
    {
        // The sound manager's effects flag is set so the sound action may play.
        SoundManager.Instance.m_SFXEnabled = true;
        AudioSource source = Scene.Make<AudioSource>();
        PlaySoundEffect sound = new PlaySoundEffect { m_AudioSourcePlayer = source };
        sound.m_AudioClipsList.Add(new AudioClip());
        ParticleEmitter emitter = Scene.Make<ParticleEmitter>();
        // The particle action needs its object's Glow group in On, which the object from
        // Scene.States("Glow:On") is; it emits for 0.2 s of each 1 s loop.
        PlayParticleEffect particles = new PlayParticleEffect { m_ParticleEmitter = emitter, m_Loop = true, m_EmitTime = 0.2f, m_LoopTime = 1f, m_StateGroupNeeded = "Glow", m_StateNeeded = "On" };
        particles.m_GameObjects.Add(Scene.States("Glow:On").gameObject);
        Machine(sound, particles).ChangeState("Move", "B");

        Scene.Frames(2);
        Assert.True(source.isPlaying);
        Assert.True(emitter.emit);
        // After 8 frames, about 0.27 s, the 0.2 s emit time has passed and the 1 s loop has not
        // come round, so emitting has stopped.
        Scene.Frames(6);
        Assert.False(emitter.emit);
    }

    [Fact]
    public void StateChangeWaitsForAnActionThatCannotBeStopped()
    {
        GameObject moved = new GameObject("Moved");
        // With m_bStopable false the machine may not leave B while this action still runs.
        Translate move = new Translate { m_bTo = true, m_v3To = new Vector3(10, 0, 0), m_bActionTime = true, m_fActionTime = 1f, m_bStopable = false };
        move.m_GameObjects.Add(moved);
        StateManager machine = Machine(move);

        Assert.True(machine.ChangeState("Move", "B"));
        Scene.Frames(5);
        // Five frames in, the move still runs and the change back to A is refused; after 35
        // frames, past its one second, the change goes through.
        Assert.False(machine.ChangeState("Move", "A"));
        Scene.Frames(30);
        Assert.True(machine.ChangeState("Move", "A"));
    }

    [Fact]
    public void EventRunsItsActionsUntilDone()
    {
        GameObject moved = new GameObject("Moved");
        // The action's name is what GetActionByName looks up in the event.
        Translate move = new Translate { m_ActionName = "MoveCharacter", m_bTo = true, m_v3To = new Vector3(0, 4, 0), m_bActionTime = true, m_fActionTime = 0.5f };
        move.m_GameObjects.Add(moved);
        ActionEvent moveEvent = new ActionEvent { m_Name = "MoveCharacter" };
        moveEvent.m_ActionManager.Add(move);
        EventManager events = Scene.Make<EventManager>(e => Scene.Set(e, "m_Events", new List<ActionEvent> { moveEvent }));

        Assert.Same(move, events.GetEventByName("MoveCharacter").GetActionByName("MoveCharacter"));
        Assert.False(events.TriggerEvent("Unknown"));
        Assert.True(events.TriggerEvent("MoveCharacter"));
        Scene.Frames(5);
        // Half a second is 15 frames: the event is still active after 5 and done after 20, the
        // object then at y 4.
        Assert.True(moveEvent.m_bActive);
        Scene.Frames(15);
        Assert.False(moveEvent.m_bActive);
        Assert.Equal(4f, moved.transform.position.y, 3);
    }

    [Fact]
    public void SpriteTakesItsFrameFromTheCssForm()
    {
        // The file is written as CssAtlascss; the texture is then renamed CssAtlas and the atlas
        // reread, so the sprite is expected to find the CSS form under its texture name with css
        // appended.
        Sprite sprite = AtlasSprite("CssAtlascss", "<html>\n<style type=\"text/css\">\n#Star {\n\tleft: 32px;\n\ttop: 0px;\n\twidth: 16px;\n\theight: 16px;\n}\n</style>\n</html>\n");
        sprite.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.name = "CssAtlas";
        sprite.ReadTextureAtlasXML();

        sprite.ChangeTextureAtlasTexture("Star");
        // left and top become the rectangle's x and y, width and height its size.
        Assert.Equal(new Rect(32, 0, 16, 16), sprite.m_rUV);
    }

    [Fact]
    public void GridLaysOutFixedAndPercentCells()
    {
        SpriteGridCreator grid = Scene.Make<SpriteGridCreator>(g =>
        {
            g.m_fWidth = 100;
            g.m_fHeight = 50;
            g.m_inewCol = 3;
            g.m_inewRow = 2;
        });
        // UpdateTable builds the 3 columns and 2 rows whose sizes the next lines change;
        // UpdateCells then lays the cells out by them.
        grid.UpdateTable();
        grid.m_Cols[1].bPercent = true;
        grid.m_Cols[1].fSize = 100;
        grid.m_Rows[0].fSize = 5;
        grid.m_Rows[1].bPercent = true;
        grid.m_Rows[1].fSize = 100;
        grid.UpdateCells();

        // Cells run row by row, so index 4 is row 1, column 1. Its width 80 is what the percent
        // column takes after the two fixed columns, 10 each as the positions show; its height 45
        // is 50 less the 5 of the fixed row.
        Assert.Equal(6, grid.m_Cells.Count);
        Sprite middle = grid.m_Cells[4].m_goSpriteObject.GetComponent<Sprite>();
        Assert.Equal(80f, middle.m_fWidth);
        Assert.Equal(45f, middle.m_fHeight);
        // The middle cell's origin lies right of column 0 and below row 0, at (10, −5); cell 2,
        // the last of row 0, starts at 10 + 80 = 90.
        Assert.Equal(new Vector3(10, -5, 0), middle.transform.localPosition);
        Assert.Equal(new Vector3(90, 0, 0), grid.m_Cells[2].m_goSpriteObject.transform.localPosition);
    }

    [Fact]
    public void SpriteQuadAnchorAndAnimationFrames()
    {
        Sprite sprite = Scene.Make<Sprite>(s =>
        {
            s.m_fWidth = 20;
            s.m_fHeight = 10;
            s.m_iAnchorPoint = 6;
            // With m_bSetWidthAndHeight false the quad keeps the 20 × 10 given here, as the vertex
            // spans below show.
            s.m_bSetWidthAndHeight = false;
            s.GetComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = new Texture2D(100, 100) { name = "Strip" } };
        });
        Vector3[] vertices = sprite.GetComponent<MeshFilter>().sharedMesh.vertices;
        Assert.Equal(4, vertices.Length);
        Assert.Equal(20f, vertices.Max(v => v.x) - vertices.Min(v => v.x), 3);
        Assert.Equal(10f, vertices.Max(v => v.y) - vertices.Min(v => v.y), 3);
        // Anchored bottom left: the quad lies right of and above its origin.
        Assert.Equal(0f, vertices.Min(v => v.x), 3);
        Assert.Equal(0f, vertices.Min(v => v.y), 3);

        // Four frames of 25 pixels in one row, 30 frames a second: the fifth step wraps to 0.
        SpriteAnimation animation = new SpriteAnimation { m_rSpriteSize = new Rect(0, 0, 25, 25), m_iFrames = 4, m_iPicturesInOneRow = 4, m_iFPS = 30 };
        // The animation is put on the transition like any other action, one step each frame.
        animation.m_GameObjects.Add(sprite.gameObject);
        StateManager machine = Machine(animation);
        machine.ChangeState("Move", "B");
        List<float> frames = new List<float>();
        for (int i = 0; i < 5; i++)
        {
            Scene.Frames(1);
            frames.Add(sprite.m_rUV.x);
        }
        Assert.Equal(new[] { 25f, 50f, 75f, 0f, 25f }, frames.ToArray());

        // A group of sprites wholly left of and below the origin spans just their bounds.
        SpriteUV2Calculator group = Scene.Make<SpriteUV2Calculator>();
        // The sprite is 10 × 10 at (−50, −50); the group's bounds take only its span and do not
        // reach back to the origin.
        GameObject low = Quad(10, 10);
        low.transform.position = new Vector3(-50, -50, 0);
        group.AddSprite(low.GetComponent<Sprite>());
        Assert.Equal(10f, group.m_fWidth, 3);
        Assert.Equal(10f, group.m_fHeight, 3);
    }

    [Fact]
    public void LayoutChangePlacesTheObjectByTheNamedSet()
    {
        GameObject anchor = new GameObject("Anchor");
        anchor.transform.position = new Vector3(100, 50, 0);
        // The named set holds a 640 × 960 position and the object it is measured from.
        LayoutControl layout = Scene.Make<LayoutControl>(l => l.m_LayoutSets.Add(new LayoutSet
        {
            m_LayoutSetName = "Wide",
            m_v3Position = new Vector3(64, 96, 0),
            m_goRelativeTo = anchor,
        }));
        LayoutChange change = new LayoutChange { m_sChangeToLayoutSet = "Wide" };
        change.m_GameObjects.Add(layout.gameObject);
        Machine(change).ChangeState("Move", "B");
        // One frame runs the change; 1024 / 640 = 1.6 and 768 / 960 = 0.8 give (202.4, 126.8) from
        // the anchor at (100, 50).
        Scene.Frames(1);

        // 640 x 960 positions scale to the 1024 x 768 screen.
        Assert.Equal(new Vector3(100 + 64 * 1.6f, 50 + 96 * 0.8f, 0), layout.transform.position);
    }

    [Fact]
    public void TrackerCountsSavesAndLoadsAndTextsComeFromTheLocaFile()
    {
        Tracker tracker = new Tracker();
        // Names are counted without regard to case, so the two battles_won calls add up to 3; the
        // third call's false keeps session_only out of the save.
        tracker.Track("battles_won");
        tracker.Track("Battles_Won", 2);
        tracker.Track("session_only", 1, false);
        tracker.SaveStatistics("Profile_1");

        Tracker loaded = new Tracker();
        Assert.True(loaded.LoadStatistics("Profile_1"));
        ulong value;
        Assert.True(loaded.GetStatistic("battles_won", out value));
        Assert.Equal(3UL, value);
        Assert.False(loaded.GetStatistic("session_only", out value));

        // Tr hands back its second argument when the key is missing.
        Assert.Equal("Fullscreen", LocaHelper.Tr("fullscreen", "default"));
        Assert.Equal("default", LocaHelper.Tr("no_such_key", "default"));

        // A language file with a key given twice loads, the later text winning.
        File.WriteAllText(Path.Combine(Application.dataPath, "Resources/loca_twice.txt"), "greeting=Hello\ngreeting=Welcome\n");
        // The language preference picks the file loca_twice; it is deleted right after loading so
        // the later load goes back to the default texts.
        PlayerPrefs.SetString("language", "twice");
        LocaHelper.LoadLocaFile();
        PlayerPrefs.DeleteKey("language");
        Assert.Equal("Welcome", LocaHelper.Tr("greeting", "default"));
        LocaHelper.LoadLocaFile();
        Assert.Equal("Fullscreen", LocaHelper.Tr("fullscreen", "default"));
    }

    [Fact]
    public void PointerCallsChangeTheButtonsStates()
    {
        InputControl button = Scene.Make<InputControl>(control =>
        {
            control.m_StateGroup = "ButtonStates";
            control.m_MouseEnterState = "Hover";
            control.m_MouseDownState = "Pressed";
            control.m_MouseUpAsButtonState = "Normal";
        });
        StateManager states = button.gameObject.AddComponent<StateManager>();
        states.m_StateGroups.Add(Scene.States("ButtonStates:Normal,Hover,Pressed").m_StateGroups[0]);

        button.OnMouseEnter();
        Assert.True(states.IsCurrentStateActive("ButtonStates", "Hover"));
        button.OnMouseDown();
        Assert.True(states.IsCurrentStateActive("ButtonStates", "Pressed"));
        // No exit state is set, so the button stays Pressed until the mouse is released over it.
        button.OnMouseExit();
        Assert.True(states.IsCurrentStateActive("ButtonStates", "Pressed"));
        button.OnMouseUpAsButton();
        Assert.True(states.IsCurrentStateActive("ButtonStates", "Normal"));
    }

    [Fact]
    public void TimeScaleIndependentAnimationRunsAtRealSpeed()
    {
        Animation clip = Scene.Make<Animation>();
        PlayAnimationEffect play = new PlayAnimationEffect { m_Animation = clip, m_AnimationName = "Bounce", m_TimeScaleIndependent = true };
        play.m_GameObjects.Add(clip.gameObject);
        // At time scale 0.5 a time-independent animation runs at speed 1 / 0.5 = 2; the scale is
        // put back before the assertions so later tests do not run slowed.
        Time.timeScale = 0.5f;
        Machine(play).ChangeState("Move", "B");
        Scene.Frames(2);
        Time.timeScale = 1f;

        Assert.Equal(2f, clip["Bounce"].speed);
        Assert.True(clip["Bounce"].enabled);
    }

    /// <summary>
    /// A plain sprite of the given size on a 64 × 64 texture, its size kept as given.
    /// </summary>
    private static GameObject Quad(float width, float height)
    {
        return Scene.Make<Sprite>(sprite =>
        {
            sprite.m_fWidth = width;
            sprite.m_fHeight = height;
            sprite.m_bSetWidthAndHeight = false;
            sprite.GetComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = new Texture2D(64, 64) { name = "Plain" } };
        }).gameObject;
    }

    [Fact]
    public void ListStacksItsElementsFromTheTopAndScrolls()
    {
        ListControl list = Scene.Make<ListControl>(l =>
        {
            ContainerControler container = l.GetComponent<ContainerControler>();
            // A 100 × 50 clipping box; the frame step lets it set up before elements are added.
            container.m_Size = new Vector3(100, 50, 0);
            container.m_bMeshClip = true;
        });
        Scene.Frames(1);
        GameObject[] rows = { Quad(80, 20), Quad(80, 20), Quad(80, 20) };
        foreach (GameObject row in rows)
        {
            list.AddListElement(row);
        }

        // Three rows of 20 with 10 between make 80; the box's top lies at 25, so the first row's
        // centre is 15 and each next one 30 lower.
        Assert.Equal(80f, list.m_fListContentHeight);
        Assert.Equal(new[] { 15f, -15f, -45f }, rows.Select(row => row.transform.localPosition.y).ToArray());

        // Scrolling by 30 raises every row by 30 once a frame has run.
        list.m_v2ScrollPosition.y = 30;
        Scene.Frames(1);
        Assert.Equal(new[] { 45f, 15f, -15f }, rows.Select(row => row.transform.localPosition.y).ToArray());

        // A quad anchored at its lower left corner under a root scaled by 2 and turned a quarter
        // about z is centred at (-10, 20).
        GameObject anchored = Quad(20, 10);
        anchored.GetComponent<Sprite>().m_iAnchorPoint = 6;
        anchored.GetComponent<Sprite>().CreateMesh();
        anchored.transform.localScale = new Vector3(2, 2, 2);
        anchored.transform.eulerAngles = new Vector3(0, 0, 90);
        // The quad's centre lies (10, 5) from its lower left origin; scaled by 2 that is (20, 10),
        // and a quarter turn about z maps (x, y) to (−y, x).
        Vector3 offset = new ListElement(anchored).v3Offset;
        Assert.Equal(-10f, offset.x, 3);
        Assert.Equal(20f, offset.y, 3);
    }

    [Fact]
    public void ContainerClipsAChildMeshToItsBox()
    {
        ContainerControler container = Scene.Make<ContainerControler>(c =>
        {
            c.m_Size = new Vector3(10, 10, 0);
            c.m_bMeshClip = true;
            c.m_bClipChilds = true;
        });
        Scene.Frames(1);
        GameObject child = Quad(10, 10);
        container.AddClipObject(child);
        // Half of it moves out of the box on the right.
        child.transform.localPosition = new Vector3(5, 0, 0);
        // One frame lets the container clip the moved child.
        Scene.Frames(1);

        Mesh mesh = child.GetComponent<MeshFilter>().sharedMesh;
        // The box spans −5 to 5; the child's local −5 to 5 now lies at 0 to 10, so only its local
        // −5 to 0 stays inside.
        Assert.Equal(0f, mesh.vertices.Max(v => v.x), 3);
        Assert.Equal(-5f, mesh.vertices.Min(v => v.x), 3);
        // The quad shows 32 of the texture's 64 pixels (u 0 to 0.5); its visible half ends at 0.25.
        Assert.Equal(0.25f, mesh.uv.Max(uv => uv.x), 3);

        // A box sized to the screen keeps its upper left anchor on the transform.
        ContainerControler screenBox = Scene.Make<ContainerControler>(c =>
        {
            // Anchor 0 is upper left, so the box's middle sits half its size right of and below
            // the transform.
            c.m_bResizeToScreenSize = true;
            c.m_iAnchorPoint = 0;
        });
        Scene.Frames(1);
        Assert.Equal(new Vector3(screenBox.m_Size.x * 0.5f, -screenBox.m_Size.y * 0.5f, 0), screenBox.m_Offset);
    }
}
