/*
 * Tests for the sound, animation and character actions, each built with New, run in its own state
 * machine by Run, and moved on by Frames at 1/60 s per frame. Clip registers blank clips under a
 * Resources path so the actions can load them by name. Sounds lists the AudioSources on the
 * AudioController, and each check reads what an action played there. Timings are counted in frames
 * against clip lengths, and ActiveStateName shows whether an action's finish event was sent. Many
 * tests run a second or third action in the same scene, so sources from earlier runs can still be
 * present.
 */
using System.Linq;
using Beldero.Utils;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SoundAnimationTests : EngineTest
{
    /// <summary>
    /// Run gives each event an action holds a state of the same name, so reaching "DONE" means this
    /// event was sent.
    /// </summary>
    static readonly FsmEvent Done = new FsmEvent("DONE");

    /// <summary>A blank clip of that length, for Resources.Load(path).</summary>
    static AudioClip Clip(string path, float length)
    {
        var clip = new AudioClip { name = path.Split('/').Last(), length = length };
        EngineLoop.SetAsset(path, clip);
        return clip;
    }

    /// <summary>
    /// Sources the actions play without a dedicated object are components of the AudioController
    /// instance, so this returns every one still alive.
    /// </summary>
    static AudioSource[] Sounds() => AudioController.Instance.GetComponents<AudioSource>();

    /// <summary>
    /// Each pair becomes an animation state of that name whose clip has the given length in
    /// seconds.
    /// </summary>
    static Animation Clips(GameObject go, params (string name, float length)[] clips)
    {
        var anim = go.AddComponent<Animation>();
        foreach (var c in clips) anim.AddClip(new AnimationClip { length = c.length }, c.name);
        return anim;
    }

    /// <summary>
    /// The tag makes this the camera that sound placement and the visibility test in RandomAnim
    /// look for.
    /// </summary>
    static Camera MainCamera(Vector3 position)
    {
        var cam = Make("Cam");
        cam.tag = "MainCamera";
        cam.transform.position = position;
        return cam.AddComponent<Camera>();
    }

    [Fact]
    public void PlayAudioClipWaitsOutTheClipThenSendsFinish()
    {
        Clip("Sounds/hello", 0.5f);
        // Ten frames is about 0.17 s, well inside the 0.5 s clip, so the source is still there to
        // inspect.
        var fsm = Run(New<PlayAudioClip>(x => { x.clipName = "hello"; x.finishEvent = Done; x.volume = 0.5f; x.speed = 2f; }), frames: 10);
        AudioSource s = Sounds().Single();
        Assert.Equal(("hello", 0.5f, 2f), (s.clip.name, s.volume, s.pitch));
        // After 20 frames (0.33 s) the action is still waiting, and by 40 frames (0.67 s) DONE has
        // been sent.
        Frames(10);
        Assert.Equal("State", fsm.ActiveStateName);
        Frames(20);
        Assert.Equal("DONE", fsm.ActiveStateName);
        // No clip is registered under "Sounds/none", so the action finishes without sending its
        // finish event.
        var missing = New<PlayAudioClip>(x => { x.clipName = "none"; x.finishEvent = Done; });
        Assert.Equal("State", Run(missing).ActiveStateName);
        Assert.True(missing.Finished);
    }

    [Fact]
    public void PlaySoundPlaysAtTheCameraWaitsForTheSourceIfAskedAndEndsOnAMissingClip()
    {
        MainCamera(new Vector3(1, 2, -10));
        var clip = new AudioClip { name = "boom", length = 0.25f };
        // A 0.25 s clip at pitch 2, waited out: unfinished after one frame, finished after eleven,
        // and its source is gone one frame later.
        var wait = New<RZ_PlaySound>(x => { x.clip = clip; x.volume = 0.5f; x.speed = 2f; x.waitForEnd = true; });
        Run(wait);
        AudioSource s = Sounds().Single();
        Assert.Equal((0.5f, 2f, false), (s.volume, s.pitch, s.loop));
        Assert.Equal(new Vector3(1, 2, -10), s.transform.position);
        Assert.False(wait.Finished);
        Frames(10);
        Assert.True(wait.Finished);
        Frames(1);
        Assert.True(s == null);
        // A looping sound lets the action finish at once while the source keeps playing past 60
        // frames.
        var loop = New<RZ_PlaySound>(x => { x.clip = clip; x.loop = true; });
        Run(loop, frames: 60);
        Assert.True(loop.Finished);
        Assert.True(Sounds().Single().isPlaying);
        // With no clip set and waitForEnd on, the action still finishes and logs no error.
        var missing = New<RZ_PlaySound>(x => x.waitForEnd = true);
        Run(missing, frames: 2);
        Assert.Equal((true, 0), (missing.Finished, EngineLoop.Errors.Count));
    }

    [Fact]
    public void PlaySoundByNameLoadsTheClipAndAMissingOneOnlyWarns()
    {
        MainCamera(Vector3.zero);
        Clip("Sounds/boom", 0.25f);
        // The clip name "boom" resolves to "Sounds/boom". At normal speed 0.25 s is 15 frames, so
        // the action has finished by frame 21.
        var a = New<RZ_PlaySoundByName>(x => { x.clipName = "boom"; x.waitForEnd = true; });
        Run(a);
        Assert.Equal("boom", Sounds().Single().clip.name);
        Frames(20);
        Assert.True(a.Finished);
        var missing = New<RZ_PlaySoundByName>(x => { x.clipName = "none"; x.waitForEnd = true; });
        Run(missing);
        Assert.True(missing.Finished);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void PlayClipByNameKeepsAOneShotUnderTheMigrationObjectUntilItEnds()
    {
        // With dontDestroy set, the one-shot object is created under the object held in the global
        // "Total/MigrationObject".
        var total = Make("Total");
        FsmVariables.GlobalVariables.GetFsmGameObject("Total/MigrationObject").Value = total;
        Clip("Sounds/boom", 0.5f);
        var fsm = Run(New<RZ_PlayClipByName>(x => { x.clipName = "boom"; x.dontDestroy = true; x.finishEvent = Done; }), frames: 20);
        // At 20 frames (0.33 s) the 0.5 s shot is still playing. By 40 frames DONE is sent and the
        // child has been removed.
        GameObject shot = total.transform.GetChild(0).gameObject;
        Assert.True(shot.GetComponent<AudioSource>().isPlaying);
        Assert.NotNull(shot.GetComponent<Total_DestroyOneShotAudio>());
        Assert.Equal("State", fsm.ActiveStateName);
        Frames(20);
        Assert.Equal("DONE", fsm.ActiveStateName);
        Assert.Equal(0, total.transform.childCount);
        // Without dontDestroy the sound plays on the controller's shared source and the action
        // finishes at once.
        var shared = New<RZ_PlayClipByName>(x => { x.clipName = "boom"; x.volume = 0.3f; });
        Run(shared);
        Assert.True(shared.Finished);
        Assert.Equal(0.3f, Sounds().Single().volume);
    }

    [Fact]
    public void PlayFoodNameSaysTheGrandparentsOrTheAnimalsNameInTheGameLanguage()
    {
        // The global "Total/GameLang" selects the language folder, so the clips are looked up
        // under "Sounds/ru/".
        FsmVariables.GlobalVariables.GetFsmString("Total/GameLang").Value = "ru";
        Clip("Sounds/ru/Apple", 0.5f);
        Clip("Sounds/ru/Cat", 0.5f);
        // The owner's grandparent is "Apple_2", and its name is said without the "_2" suffix.
        var food = Make("Owner", Make("Plate", Make("Apple_2")));
        var fsm = Run(New<RZ_PlayFoodName>(x => x.finishEvent = Done), food, 20);
        Assert.Equal(("Apple", "State"), (Sounds().Single().clip.name, fsm.ActiveStateName));
        Frames(20);
        Assert.Equal("DONE", fsm.ActiveStateName);
        // For PersName the name comes from the last segment of the tag on the owner's fourth
        // ancestor, Zoo, which is "Cat". Contains is used because the Apple source may still
        // exist.
        var zoo = Make("Zoo");
        zoo.tag = "_ANIMALS/Cat";
        var pers = Make("Owner", Make("C", Make("B", Make("A", zoo))));
        Run(New<RZ_PlayFoodName>(x => x.MuteType = MuteTypes.PersName), pers);
        Assert.Contains(Sounds(), s => s.clip.name == "Cat");
    }

    [Fact]
    public void PlayFoodNameByTagSaysTheOwnersNameAndSendsFinishOnceItIsSaid()
    {
        // Here the language comes from AppState.currentLang, so the 2 s clip lives under
        // "Sounds/de/".
        GlobalSingletonBehaviour<AppState>.instance.currentLang = MageAppUILang.de;
        Clip("Sounds/de/PEAR", 2f);
        // The owner "PEAR_1" gives "PEAR". The 2 s clip is 120 frames long, so the state holds at
        // 60 frames and DONE comes after 121 more.
        var fsm = Run(New<AN_COO_PlayFoodNameByTag>(x => x.finishEvent = Done), Make("PEAR_1"), 60);
        Assert.Equal(("PEAR", "State"), (Sounds().Single().clip.name, fsm.ActiveStateName));
        Frames(61);
        Assert.Equal("DONE", fsm.ActiveStateName);
    }

    [Fact]
    public void GoodBadSoundSaysALineWaitsItOutAndMuteSilencesOnlyTheLines()
    {
        // Ten "R_" lines and eight "W_" lines. The default mode said an "R_" line here and bad
        // mode a "W_" one.
        string[] lines = { "R_011", "R_022", "R_033", "R_044", "R_055", "R_066", "R_077", "R_088", "R_099", "R_100", "W_011", "W_022", "W_033", "W_044", "W_055", "W_066", "W_077", "W_088" };
        foreach (string line in lines) Clip("Sounds/en/" + line, 0.5f);
        var fsm = Run(New<RZ_GoodBadSound>(x => x.finishEvent = Done), frames: 20);
        Assert.StartsWith("R_", Sounds().Single().clip.name);
        Assert.Equal("State", fsm.ActiveStateName);
        Frames(20);
        Assert.Equal("DONE", fsm.ActiveStateName);
        // Bad mode without a finish event finishes on its first frame while its line keeps
        // playing.
        var bad = New<RZ_GoodBadSound>(x => x.mode = GoodOrBad.bad);
        Run(bad);
        Assert.True(bad.Finished);
        AudioSource said = Sounds().Single(s => s.isPlaying);
        Assert.StartsWith("W_", said.clip.name);
        // Music played through Audio.PlaySound is not one of the lines, so mute mode must leave it
        // playing while it destroys the spoken line's source.
        AudioSource music = Audio.PlaySound(new AudioClip { name = "Music", length = 9f }).source;
        Run(New<RZ_GoodBadSound>(x => x.mode = GoodOrBad.mute));
        Assert.True(said == null);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void PlayWithSoundPlaysTheAnimationAndTheTagsSoundUntilTheAnimationEnds()
    {
        // With getOwnerTag the sound name is the owner's tag followed by the animation name,
        // giving "Sounds/Catjump".
        var cat = Make("Cat");
        cat.tag = "Cat";
        Animation anim = Clips(cat, ("jump", 0.5f));
        Clip("Sounds/Catjump", 0.5f);
        var fsm = Run(New<RZ_PlayWithSound>(x => { x.animationName = "jump"; x.getOwnerTag = true; x.audioVolume = 0.5f; x.finishEvent = Done; }), cat);
        Assert.True(anim.IsPlaying("jump"));
        Assert.Equal(("Catjump", 0.5f), (Sounds().Single().clip.name, Sounds().Single().volume));
        // The 0.5 s animation is 30 frames long: the state holds at 20 frames and DONE has been
        // sent by 40.
        Frames(20);
        Assert.Equal("State", fsm.ActiveStateName);
        Frames(20);
        Assert.Equal("DONE", fsm.ActiveStateName);
    }

    [Fact]
    public void PlayWithSoundWaitsForThePlayingAnimationLoopsAndStopsOnExit()
    {
        // Without getOwnerTag the sound is looked up by the animation name alone, as
        // "Sounds/jump".
        var cat = Make("Cat");
        Animation anim = Clips(cat, ("idle", 0.25f), ("jump", 0.5f));
        anim.Play("idle");
        Clip("Sounds/jump", 0.5f);
        // With waitForEndAnim, "jump" starts only after the 0.25 s "idle" (15 frames) ends. It is
        // not playing after one frame and is playing by frame 20.
        var deferred = New<RZ_PlayWithSound>(x => { x.gameObject = Target(cat); x.animationName = "jump"; x.waitForEndAnim = true; x.finishEvent = Done; });
        var waiting = Run(deferred);
        Assert.False(anim.IsPlaying("jump"));
        Frames(20);
        Assert.True(anim.IsPlaying("jump"));
        Frames(40);
        // Once the clip has played, DONE is sent and nothing starts again.
        Assert.Equal(("DONE", true, false), (waiting.ActiveStateName, deferred.Finished, anim.isPlaying || Sounds().Any(s => s.isPlaying)));
        // In loop mode, 60 frames is beyond the 0.5 s clip, yet the animation still plays and the
        // newest source loops.
        var fsm = Run(New<RZ_PlayWithSound>(x => { x.gameObject = Target(cat); x.animationName = "jump"; x.loopMode = true; x.stopOnExit = true; x.finishEvent = Done; }), frames: 60);
        Assert.True(anim.IsPlaying("jump") && Sounds().Last().loop);
        // The extra transition gives the state a way out, so sending GO runs the action's exit
        // handling.
        fsm.Fsm.GetState("State").AddTransition("GO", "Away");
        fsm.Fsm.AddState("Away");
        fsm.SendEvent("GO");
        // Leaving the state stops "jump" and rewinds it to 0 at once. The looping source is gone
        // one frame later.
        Assert.Equal((false, 0f), (anim.IsPlaying("jump"), anim["jump"].time));
        Frames(1);
        Assert.DoesNotContain(Sounds(), s => s.loop);
    }

    [Fact]
    public void PlayWithSoundEndsQuietlyOnAMissingAnimationOrALostTarget()
    {
        var cat = Make("Cat");
        Clips(cat, ("jump", 0.5f));
        // "run" is not a state of the animation, and the second action loses its target when the
        // cat is destroyed mid-play. Both finish and nothing is logged as an error.
        var missing = New<RZ_PlayWithSound>(x => { x.gameObject = Target(cat); x.animationName = "run"; });
        Run(missing);
        var lost = New<RZ_PlayWithSound>(x => { x.gameObject = Target(cat); x.animationName = "jump"; x.finishEvent = Done; });
        Run(lost);
        Object.Destroy(cat);
        Frames(2);
        Assert.True(missing.Finished && lost.Finished);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ResetPlayingAnimationRewindsThePlayingStatesAndSilencesTheirSounds()
    {
        var cat = Make("Cat");
        // Only "walk" plays, at 0.5 s, while "idle" sits at 0.3 s without playing.
        Animation anim = Clips(cat, ("walk", 2f), ("idle", 1f));
        anim.Play("walk");
        anim["walk"].time = 0.5f;
        anim["idle"].time = 0.3f;
        // The sound named like the playing state is destroyed, and "Music" keeps playing.
        AudioSource step = Audio.PlaySound(new AudioClip { name = "walk", length = 9f }).source;
        AudioSource music = Audio.PlaySound(new AudioClip { name = "Music", length = 9f }).source;
        var a = New<RZ_ResetPlayingAnimation>(x => x.gameObject = new[] { Target(cat) });
        Run(a);
        // The playing walk rewinds to 0 and the animation stops, while the idle state keeps its
        // 0.3 s.
        Assert.Equal((false, 0f, 0.3f), (anim.isPlaying, anim["walk"].time, anim["idle"].time));
        Assert.True(step == null && music.isPlaying && a.Finished);
    }

    [Fact]
    public void SetPlayingAnimationTimePosesEveryStateOfATargetButOnlyThePlayingOnesOfTheOwner()
    {
        var cat = Make("Cat");
        Animation anim = Clips(cat, ("walk", 2f), ("idle", 1f));
        anim.Play("walk");
        // With an explicit target every state is posed at normalized 0.25: walk (2 s) at 0.5 and
        // idle (1 s) at 0.25, and playback stops.
        Run(New<RZ_SetPlayingAnimationTime>(x => { x.gameObject = Target(cat); x.animTime = 0.25f; }));
        Assert.Equal((false, 0.5f, 0.25f), (anim.isPlaying, anim["walk"].time, anim["idle"].time));
        anim.Play("walk");
        // On the owner only the playing walk moves. A raw time of 5 s ends at 2, the walk clip's
        // length, and idle stays at 0.25.
        Run(New<RZ_SetPlayingAnimationTime>(x => { x.animTime = 5f; x.normalize = false; }), cat);
        Assert.Equal((2f, 0.25f), (anim["walk"].time, anim["idle"].time));
    }

    [Fact]
    public void GetAnimClipNameCopiesTheName()
    {
        var a = New<GetAnimClipName>(x => { x.animName = "walk"; x.Store = new FsmString(); });
        Run(a);
        Assert.Equal("walk", a.Store.Value);
    }

    [Fact]
    public void GetAnimTimeStoresTheNormalizedTimeOrTheTimeAndSkipsWhatIsMissing()
    {
        var cat = Make("Cat");
        // At 0.5 s of a 2 s clip, normalized time is 0.25 and raw time 0.5. A missing "run" leaves
        // the preset -1 untouched.
        Clips(cat, ("walk", 2f))["walk"].time = 0.5f;
        float Get(string name, bool normalized)
        {
            var a = New<GetAnimTime>(x => { x.gameObject = Target(cat); x.animName = name; x.normalized = normalized; x.time = -1f; });
            Run(a);
            return a.time.Value;
        }
        Assert.Equal((0.25f, 0.5f, -1f), (Get("walk", true), Get("walk", false), Get("run", false)));
    }

    [Fact]
    public void RandomAnimPicksAVisibleChildNotAmongTheLastTwoNorTheLastThreePicks()
    {
        // Far is placed at x 20, away from the camera at the origin. Y and Z are never picked
        // either, leaving A to D.
        MainCamera(Vector3.zero).aspect = 1f;
        var owner = Make("Owner");
        foreach (string child in new[] { "A", "B", "C", "D", "Far", "Y", "Z" })
        {
            var go = Make(child, owner);
            if (child == "Far") go.transform.position = new Vector3(20, 0, 0);
            // Each candidate holds its Animation on a Face object under MASK, so the picked
            // object's grandparent is the child itself.
            Clips(Make("Face", Make("MASK", go)), ("idle", 1f), (child + "_blink", 1f));
        }
        var a = New<RZ_START_GetRandomAnim>();
        // The same action is run eight times, so its record of earlier picks carries over between
        // runs.
        var picks = Enumerable.Range(0, 8).Select(_ =>
        {
            Run(a, owner);
            Assert.Equal(a.gameObject.Value.transform.parent.parent.name + "_blink", a.name.Value);
            return a.gameObject.Value.transform.parent.parent.name;
        }).ToArray();
        Assert.All(picks, p => Assert.Contains(p, new[] { "A", "B", "C", "D" }));
        // Every window of four consecutive picks is distinct, so no pick repeats any of the three
        // before it.
        for (int i = 0; i + 4 <= picks.Length; i++) Assert.Equal(4, picks.Skip(i).Take(4).Distinct().Count());
        // Five children leave three to pick, all among the last three picks by the fourth: it still ends.
        var five = Make("Five");
        foreach (string child in new[] { "A", "B", "C", "Y", "Z" }) Clips(Make("Face", Make("MASK", Make(child, five))), ("idle", 1f));
        var b = New<RZ_START_GetRandomAnim>();
        for (int i = 0; i < 4; i++) Run(b, five);
        Assert.True(b.Finished);
    }

    [Fact]
    public void DestroyComponentsLightRemovesTheColliderFsmAndAnimationKindsBelowOrNamedOnesOnTheTarget()
    {
        var root = Make("Root");
        root.AddComponent<BoxCollider>();
        var child = Make("Child", root);
        child.AddComponent<Animation>();
        var renderer = child.AddComponent<MeshRenderer>();
        var deep = Make("Deep", child);
        deep.AddComponent<CapsuleCollider>();
        deep.AddComponent<PlayMakerFSM>();
        // The light version, with defaults, reports Recursive as true and strips colliders, the
        // FSM and the Animation from the root and everything below it, leaving only the
        // MeshRenderer.
        var light = New<RZ_DestroyComponents>(x => x.gameObject = new[] { Target(root) });
        Run(light);
        Assert.True(light.Recursive.Value);
        Assert.Equal(new Component[] { renderer }, new[] { root, child, deep }.SelectMany(g => g.GetComponents<Component>()).Where(c => !(c is Transform)));
        root.AddComponent<MeshRenderer>();
        // With LightVersion off, only the named component kinds are removed, and only from the
        // target itself.
        Run(New<RZ_DestroyComponents>(x => { x.gameObject = new[] { Target(root) }; x.LightVersion = false; x.component = new FsmString[] { "MeshRenderer" }; }));
        Assert.Null(root.GetComponent<MeshRenderer>());
        Assert.NotNull(child.GetComponent<MeshRenderer>());
    }

    [Fact]
    public void PersLoadDressesARandomNameFromItsPrefabAndMovesIt()
    {
        var prefab = Make("CatPrefab");
        prefab.tag = "_ANIMALS/Cat";
        var rig = Make("Rig", prefab);
        Make("Tail", Make("BODY_CONTROL", rig));
        var head = Make("HEAD", rig);
        var golova = Make("GOLOVA", head);
        var material = new Material((Shader)null);
        var mesh = new Mesh();
        golova.AddComponent<MeshRenderer>().sharedMaterial = material;
        golova.AddComponent<MeshFilter>().sharedMesh = mesh;
        Make("Hat", golova);
        Make("Eyes", head).transform.localPosition = new Vector3(0, 1, 0);
        // The inactive prefab is registered under "Prefabs/" plus its tag, the same path the
        // loader builds from the tag.
        prefab.SetActive(false);
        EngineLoop.SetAsset("Prefabs/_ANIMALS/Cat", prefab);
        var names = Make("Names");
        var cat = Make("Cat", names);
        var catHead = Make("HEAD", Make("PERS", cat));
        var catGolova = Make("GOLOVA", catHead);
        var built = Make("Built");
        RZ_PersLoad Load(int count) => New<RZ_PersLoad>(x => { x.NamesParent = Target(names); x.NamesCount = count; x.GameObjectsParent = Target(built); });
        // With NamesCount 2 the single name child stays put. With 1 it is moved under Built and
        // dressed from the prefab.
        Run(Load(2));
        Assert.Equal(names.transform, cat.transform.parent);
        Run(Load(1));
        Assert.Equal((built.transform, "_ANIMALS/Cat", "_ANIMALS/Cat"), (cat.transform.parent, cat.tag, catHead.tag));
        // GOLOVA takes the prefab's material, mesh and children, BODY_CONTROL is copied under
        // PERS, and Eyes follows GOLOVA under HEAD with its local position.
        Assert.Equal((material, mesh), (catGolova.GetComponent<MeshRenderer>().sharedMaterial, catGolova.GetComponent<MeshFilter>().sharedMesh));
        Assert.Equal("Hat", catGolova.transform.GetChild(0).name);
        Assert.Equal("Tail", cat.transform.Find("PERS/BODY_CONTROL/Tail").name);
        Assert.Equal(new[] { "GOLOVA", "Eyes" }, catHead.transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(new Vector3(0, 1, 0), catHead.transform.Find("Eyes").localPosition);
    }

    [Fact]
    public void WowLogoShowsAfterASecondStopsOnAClickAndLoadsTheMainSceneAfterTheEnd()
    {
        EngineLoop.SetScenes("Logo", "Main");
        var logo = Make("Logo");
        var box = logo.AddComponent<BoxCollider>();
        var art = Make("Art", logo).AddComponent<MeshRenderer>();
        var sound = logo.AddComponent<AudioSource>();
        sound.clip = new AudioClip { length = 5f };
        logo.AddComponent<WowLogoController>();
        var animator = logo.GetComponent<Animator>();
        // The animator goes from Idle to Logo on trigger "Start" and from Logo to End on "Stop".
        EngineLoop.AddAnimatorTransition(animator, "Idle", "Logo", "Start");
        EngineLoop.AddAnimatorTransition(animator, "Logo", "End", "Stop");
        // At 30 frames (0.5 s) the art, collider and sound are still off. By 70 frames they are on
        // and the animator is in Logo.
        Frames(30);
        Assert.False(art.enabled || box.enabled || sound.isPlaying);
        Frames(40);
        Assert.True(art.enabled && box.enabled && sound.isPlaying);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Logo"));
        // A click stops the sound. The scene is still Logo 30 frames later and has become Main 40
        // frames after that.
        EngineLoop.Click(logo);
        Assert.False(sound.isPlaying);
        Frames(30);
        Assert.Equal("Logo", SceneManager.GetActiveScene().name);
        Frames(40);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
    }
}
