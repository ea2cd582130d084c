// The start: does the engine's part for one class of the game, as DESIGN.md sets it.
//   dotnet run --project example -- <ClassName> [field=value ...]
//       [--object A/B[:Component[.member=value]] ...] [--tag A/B=Tag ...]
//       [--asset path=seconds|A/B ...] [--anim A/B=name:seconds[:play] ...]
//       [--transition from:trigger|seconds:to ...] [--scenes a|b] [--global name=value|@A/B ...]
//       [--installed app|app] [--push body;key=value;...]
//       [--pref key=value ...] [--screen WxH] [--scene Name] [--mouse x,y] [--tap Key]
//       [--message Name[=A/B:Component;...]] [--frames N]
// A PlayMaker action runs in a PlayMakerFSM on a GameObject "Owner", in a state "State" whose
// transitions lead each event named on the command line to a state of that name; a MonoBehaviour
// is added to "Owner". A path A/B names objects made in the scene ("Owner" in it is the owner);
// --object makes one, with a component if named (and sets a member of it, or of the GameObject);
// --tag tags one; --asset registers a blank clip of that length, or the object at A/B (its root
// put aside, inactive) as a prefab, for Resources.Load(path); --anim gives A/B's Animation a clip,
// playing if asked; --transition gives the owner's Animator a transition on a trigger or after seconds;
// --scenes names the build's scenes; --global sets a PlayMaker global of the value's kind (bool,
// whole number, number, text), or a GameObject (@A/B);
// --installed installs other apps on the device, by URL scheme; --push opens a push notification
// with that body and extra data (handed to the app when its push service starts);
// --pref stores a PlayerPrefs value first; --screen, --scene and --mouse set what the engine holds;
// --tap holds a key (or Mouse0) for the first frame; each --message sends the owner's scripts a
// message (with objects' components, in order), or calls their method of that name, the first after the
// first frame, a second after the second frame, ..., as the engine does for triggers and clicks.
// A field given None is left a None variable. --object :Class.Method=a;b calls a public static
// member of any class of the game and prints what it returned and the objects it was handed.
// Frames run until the action finishes or N frames pass, and the FSM leaves its state; then each
// public field, the state it ended in, the scene, the analytics events and push tags sent and the
// Debug output (printed as it comes) tell the result.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

static class Program
{
    static GameObject owner;
    /// <summary>The methods --object calls once the objects are awake.</summary>
    static readonly System.Collections.Generic.List<Action> awakeCalls = new System.Collections.Generic.List<Action>();

    /// <summary>A name that is not found is refused in one line.</summary>
    static int Main(string[] args)
    {
        try
        {
            return Start(args);
        }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message);
            return 2;
        }
    }

    static int Start(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: <ClassName> [field=value ...] [--object A/B[:Component[.member=value]] ...] [--pref key=value ...] [--screen WxH] [--scene Name] [--mouse x,y] [--tap Key] [--message Name[=A/B:Component;...]] [--frames N]");
            return 2;
        }
        Type type = typeof(RZExtensions).Assembly.GetTypes().FirstOrDefault(t => t.Name == args[0] || t.FullName == args[0]);
        if (type == null || !typeof(FsmStateAction).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
        {
            Console.Error.WriteLine((type == null ? "no class " : "neither an action nor a component: ") + args[0]);
            return 2;
        }
        int frames = 100;
        string tap = null;
        var messages = new System.Collections.Generic.List<string>();
        owner = new GameObject("Owner");
        owner.SetActive(false);
        object target;
        PlayMakerFSM fsm = null;
        FsmState state = null;
        if (typeof(FsmStateAction).IsAssignableFrom(type))
        {
            var action = (FsmStateAction)Activator.CreateInstance(type);
            action.Reset();
            // The editor's Reset sets the saved (public) fields; the game loads them into a new
            // action, whose other fields keep their first values.
            var loaded = (FsmStateAction)Activator.CreateInstance(type);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) f.SetValue(loaded, f.GetValue(action));
            action = loaded;
            target = action;
            fsm = owner.AddComponent<PlayMakerFSM>();
            state = fsm.Fsm.AddState("State", action);
        }
        else target = owner.AddComponent(type);
        // Variable fields left unset are bound to FSM variables of their own names, as the scene
        // would bind them, so that what the action stores shows; a field given on the command line
        // (None included) replaces its binding.
        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            if (typeof(NamedVariable).IsAssignableFrom(f.FieldType) && f.IsDefined(typeof(UIHintAttribute))
                && !(f.GetValue(target) is NamedVariable { IsNone: false }))
            {
                var v = (NamedVariable)Activator.CreateInstance(f.FieldType);
                v.Name = f.Name;
                v.UseVariable = true;
                f.SetValue(target, v);
            }
        for (int i = 1; i < args.Length; i++)
        {
            if (args[i] == "--frames")
            {
                frames = int.Parse(args[++i]);
                continue;
            }
            if (args[i] == "--object")
            {
                string[] made = args[++i].Split(':', 2);
                if (made.Length > 1) Made(made[0].Length == 0 ? null : Path(made[0]), made[1]);
                else Path(made[0]);
                continue;
            }
            if (args[i] == "--screen")
            {
                string[] size = args[++i].Split('x');
                EngineLoop.SetScreen(int.Parse(size[0]), int.Parse(size[1]));
                continue;
            }
            if (args[i] == "--scene" || args[i] == "--mouse" || args[i] == "--tap" || args[i] == "--message")
            {
                string given = args[++i];
                if (args[i - 1] == "--scene") EngineLoop.SetScenes(given);
                else if (args[i - 1] == "--mouse") EngineLoop.MousePosition = (Vector2)Parse(typeof(Vector2), given, null);
                else if (args[i - 1] == "--tap") EngineLoop.SetKey(Enum.Parse<KeyCode>(tap = given), true);
                else messages.Add(given);
                continue;
            }
            if (args[i] == "--tag")
            {
                string[] tagged = args[++i].Split('=', 2);
                Path(tagged[0]).tag = tagged[1];
                continue;
            }
            if (args[i] == "--asset")
            {
                string[] asset = args[++i].Split('=', 2);
                if (float.TryParse(asset[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    EngineLoop.SetAsset(asset[0], new AudioClip { name = asset[0].Split('/').Last(), length = seconds });
                else
                {
                    // The path's root is put aside, so that a prefab under it stays active as
                    // Unity's are, and only its copies run.
                    GameObject prefab = Path(asset[1]);
                    prefab.transform.root.gameObject.SetActive(false);
                    EngineLoop.SetAsset(asset[0], prefab);
                }
                continue;
            }
            if (args[i] == "--anim")
            {
                string[] anim = args[++i].Split('=', 2), clip = anim[1].Split(':');
                GameObject go = Path(anim[0]);
                Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
                animation.AddClip(new AnimationClip { name = clip[0], length = float.Parse(clip[1], CultureInfo.InvariantCulture) }, clip[0]);
                if (clip.Length > 2) animation.Play(clip[0]);
                continue;
            }
            if (args[i] == "--transition")
            {
                string[] t = args[++i].Split(':');
                bool timed = float.TryParse(t[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds);
                EngineLoop.AddAnimatorTransition(owner.GetComponent<Animator>(), t[0], t[2], timed ? null : t[1], seconds);
                continue;
            }
            if (args[i] == "--installed")
            {
                foreach (string app in args[++i].Split('|')) EngineLoop.InstallApp(app);
                continue;
            }
            if (args[i] == "--push")
            {
                string[] push = args[++i].Split(';');
                EngineLoop.OpenPush(new OSNotificationPayload
                {
                    body = push[0],
                    additionalData = push.Skip(1).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => (object)p[1]),
                });
                continue;
            }
            if (args[i] == "--scenes")
            {
                EngineLoop.SetScenes(args[++i].Split('|'));
                continue;
            }
            if (args[i] == "--global")
            {
                string[] global = args[++i].Split('=', 2);
                FsmVariables globals = FsmVariables.GlobalVariables;
                if (global[1].StartsWith("@")) globals.GetFsmGameObject(global[0]).Value = Path(global[1].Substring(1));
                else if (bool.TryParse(global[1], out bool b)) globals.GetFsmBool(global[0]).Value = b;
                else if (int.TryParse(global[1], out int n)) globals.GetFsmInt(global[0]).Value = n;
                else if (float.TryParse(global[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) globals.GetFsmFloat(global[0]).Value = f;
                else globals.GetFsmString(global[0]).Value = global[1];
                continue;
            }
            if (args[i] == "--pref")
            {
                string[] pref = args[++i].Split('=', 2);
                // What was bought is the store's to say: the start stores no purchase.
                if (pref[0].StartsWith("MgLocalPrefs/") || InAppProducts.instance.GetInAppProductIds().Contains(pref[0]))
                {
                    Console.Error.WriteLine("--pref " + pref[0] + ": a purchase is not given from the start");
                    return 2;
                }
                if (int.TryParse(pref[1], out int n)) PlayerPrefs.SetInt(pref[0], n);
                else if (float.TryParse(pref[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) PlayerPrefs.SetFloat(pref[0], f);
                else PlayerPrefs.SetString(pref[0], pref[1]);
                continue;
            }
            int eq = args[i].IndexOf('=');
            FieldInfo field = eq < 0 ? null : type.GetField(args[i].Substring(0, eq), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null)
            {
                Console.Error.WriteLine("no field " + args[i]);
                return 2;
            }
            string text = args[i].Substring(eq + 1);
            if (text == "None" && typeof(NamedVariable).IsAssignableFrom(field.FieldType))
            {
                var none = (NamedVariable)Activator.CreateInstance(field.FieldType);
                none.UseVariable = true;
                field.SetValue(target, none);
                continue;
            }
            object value = Parse(field.FieldType, text, field);
            if (value is NamedVariable v && field.IsDefined(typeof(UIHintAttribute)))
            {
                v.Name = field.Name;
                v.UseVariable = true;
            }
            if (state != null)
                foreach (FsmEvent e in value as FsmEvent[] ?? (value is FsmEvent one ? new[] { one } : new FsmEvent[0]))
                    LeadTo(state, e.Name);
            field.SetValue(target, value);
        }
        string screen = ScreenState(), scene = SceneManager.GetActiveScene().name;
        owner.SetActive(true);
        foreach (Action call in awakeCalls) call();
        int run = 0;
        while (run < frames && !(target is FsmStateAction a && a.Finished && run > 0))
        {
            EngineLoop.Frame();
            run++;
            if (run == 1 && tap != null) EngineLoop.SetKey(Enum.Parse<KeyCode>(tap), false);
            if (run <= messages.Count)
            {
                string[] sent = messages[run - 1].Split('=', 2);
                EngineLoop.SendMessage(owner, sent[0], sent.Skip(1).SelectMany(m => m.Split(';')).Select(m => Made(Path(m.Split(':')[0]), m.Split(':')[1])).ToArray());
            }
        }
        string ended = fsm?.ActiveStateName;
        if (fsm != null)
        {
            // The FSM moves on, so the state is left and its actions' OnExit runs.
            LeadTo(fsm.Fsm.ActiveState, "Exit");
            fsm.SendEvent("Exit");
        }
        Console.WriteLine(type.Name + " after " + run + " frame(s):");
        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            Console.WriteLine("  " + f.Name + " = " + Show(f.GetValue(target)));
        if (fsm != null) Console.WriteLine("  state: " + ended + (((FsmStateAction)target).Finished ? " (finished)" : ""));
        Console.WriteLine("scene:");
        foreach (GameObject go in EngineLoop.SceneObjects())
            Console.WriteLine("  " + Show(go) + " at " + go.transform.localPosition
                + (go.transform.localScale != Vector3.one ? " scale " + go.transform.localScale : "") + (go.activeSelf ? "" : " inactive")
                + (go.transform.localRotation != Quaternion.identity ? " rotated " + go.transform.localEulerAngles : "")
                + (go.layer != 0 ? " layer " + go.layer : "") + (go.tag != "Untagged" ? " tag " + go.tag : "")
                + string.Concat(go.GetComponents<TMPro.TextMeshPro>().Select(t => " text colour " + t.color + ", font colour " + t.fontMaterial.color))
                + string.Concat(go.GetComponents<PlayMakerFSM>().Where(f => f != fsm).Select(f => " fsm in " + f.ActiveStateName))
                + string.Concat(go.GetComponents<Component>().Where(c => c != target).Select(Details)));
        foreach (var pref in EngineLoop.Prefs) Console.WriteLine("PlayerPrefs " + pref.Key + " = " + Show(pref.Value));
        foreach (NamedVariable g in FsmVariables.GlobalVariables.GetAllNamedVariables()) Console.WriteLine("global " + g.Name + " = " + Show(g));
        foreach (string url in EngineLoop.OpenedUrls) Console.WriteLine("opened " + url);
        foreach (var e in EngineLoop.AnalyticsEvents) Console.WriteLine("analytics " + e.name + " {" + string.Join(", ", e.data.Select(d => d.Key + " = " + Show(d.Value))) + "}");
        foreach (var tag in EngineLoop.PushTags) Console.WriteLine("push tag " + tag.Key + " = " + tag.Value);
        if (ScreenState() != screen) Console.WriteLine("screen " + ScreenState());
        if (SceneManager.GetActiveScene().name != scene) Console.WriteLine("loaded scene " + SceneManager.GetActiveScene().name);
        return 0;
    }

    /// <summary>Numbers, strings, bools, enums, x,y[,z] vectors, r,g,b[,a] colours, a|b|c
    /// arrays and lists, a plain class's fields a,b; a GameObject (or an event target) is a path
    /// A/B, made in the scene, and a component is that object's; an FSM template is the names of its
    /// states, a|b; a material is named after its shader (its ": " is the name's), with a colour
    /// and a blank WxH main texture after ':' if it has them; a mesh is a w,h quad round the origin;
    /// a callback is none.</summary>
    static object Parse(Type type, string text, FieldInfo field)
    {
        if (type.IsArray)
        {
            string[] parts = text.Length == 0 ? new string[0] : text.Split('|');
            Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
            for (int i = 0; i < parts.Length; i++) array.SetValue(Parse(type.GetElementType(), parts[i], field), i);
            return array;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
            return Activator.CreateInstance(type, Parse(type.GetGenericArguments()[0].MakeArrayType(), text, field));
        if (type == typeof(FsmEvent)) return new FsmEvent(text);
        if (type == typeof(FsmOwnerDefault))
            return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = Path(text) } };
        if (type == typeof(FsmEventTarget)) return new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObject, gameObject = (FsmOwnerDefault)Parse(typeof(FsmOwnerDefault), text, field) };
        if (type == typeof(FsmTemplate))
        {
            var template = ScriptableObject.CreateInstance<FsmTemplate>();
            foreach (string name in text.Split('|')) template.fsm.AddState(name);
            template.name = text;
            return template;
        }
        if (type == typeof(FsmArray))
        {
            VariableType element = field.GetCustomAttribute<ArrayEditorAttribute>()?.variableType ?? VariableType.String;
            Type elementType = element == VariableType.Int ? typeof(int) : element == VariableType.Float ? typeof(float)
                : element == VariableType.GameObject ? typeof(GameObject) : element == VariableType.Vector3 ? typeof(Vector3) : typeof(string);
            var values = text.Length == 0 ? new object[0] : text.Split('|').Select(p => Parse(elementType, p, field)).ToArray();
            return new FsmArray { Values = values, ElementType = element };
        }
        if (typeof(NamedVariable).IsAssignableFrom(type))
        {
            var v = (NamedVariable)Activator.CreateInstance(type);
            v.RawValue = Parse(type.GetProperty("Value").PropertyType, text, field);
            return v;
        }
        if (type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            // A plain class of settings takes its public fields in order, a,b.
            object made = Activator.CreateInstance(type);
            FieldInfo[] fields = type.GetFields();
            string[] parts = text.Split(',');
            for (int i = 0; i < parts.Length; i++) fields[i].SetValue(made, Parse(fields[i].FieldType, parts[i], fields[i]));
            return made;
        }
        if (type == typeof(Material))
        {
            string[] parts = System.Text.RegularExpressions.Regex.Split(text, ":(?! )");
            var material = new Material(Shader.Find(parts[0])) { name = parts[0] };
            foreach (string[] size in parts.Skip(1).Select(p => p.Split('x')))
                if (size.Length == 2) material.mainTexture = new Texture { name = string.Join("x", size), width = int.Parse(size[0]), height = int.Parse(size[1]) };
                else material.color = (Color)Parse(typeof(Color), size[0], field);
            return material;
        }
        if (type == typeof(Mesh))
        {
            float[] size = text.Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture) / 2).ToArray();
            return new Mesh
            {
                name = "Quad " + text,
                vertices = new[] { new Vector3(-size[0], -size[1]), new Vector3(-size[0], size[1]), new Vector3(size[0], size[1]), new Vector3(size[0], -size[1]) },
                uv = new[] { Vector2.zero, Vector2.up, Vector2.one, Vector2.right },
                triangles = new[] { 0, 1, 2, 2, 3, 0 },
            };
        }
        if (type == typeof(GameObject)) return Path(text);
        if (typeof(Component).IsAssignableFrom(type)) return Path(text).GetComponent(type);
        if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(text);
        if (typeof(Delegate).IsAssignableFrom(type)) return null;
        if (type == typeof(string)) return text;
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        float[] n = text.Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
        if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
        if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
        return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
    }

    /// <summary>What the camera, rendering and physics jobs change on a component; a game
    /// script's public fields.</summary>
    static string Details(Component c)
    {
        switch (c)
        {
            case Camera cam: return " camera size " + Show(cam.orthographicSize) + " aspect " + Show(cam.aspect) + (cam.targetTexture ? " into " + Show(cam.targetTexture) : "");
            case Renderer r: return (r.enabled ? "" : " renderer off") + (r.sharedMaterial ? " material " + Show(r.sharedMaterial) : "");
            case UnityEngine.UI.Graphic g: return " material " + Show(g.material);
            case MeshFilter f: return f.sharedMesh ? " mesh " + f.sharedMesh.name + " bounds " + f.sharedMesh.bounds : "";
            case MeshCollider m: return " mesh collider " + Show(m.sharedMesh);
            case BoxCollider b: return " box collider " + b.size;
            case PolygonCollider2D p: return " polygon " + string.Join(" ", Enumerable.Range(0, p.pathCount).Select(i => Show(p.GetPath(i))));
            case Rigidbody2D b: return " body mass " + Show(b.mass) + " gravity " + Show(b.gravityScale) + " simulated " + b.simulated + " " + b.interpolation + " " + b.collisionDetectionMode + " velocity " + b.velocity;
            case AudioSource a: return " sound " + Show(a.clip) + (a.isPlaying ? " playing" : " stopped") + " volume " + a.volume + " pitch " + a.pitch + (a.loop ? " loop" : "");
            case TextMesh t: return " text \"" + t.text.Replace("\r\n", " / ") + "\"";
            case Animation an: return " +Animation" + string.Concat(an.Cast<AnimationState>().Select(st => " " + st.name + " at " + st.time.ToString("0.00") + (st.enabled ? " playing" : "")));
        }
        if (c is Transform || c is PlayMakerFSM || c is TMPro.TextMeshPro) return "";
        if (c.GetType().Assembly != typeof(RZExtensions).Assembly) return " +" + c.GetType().Name;
        return " " + c.GetType().Name + " {" + string.Join(", ", c.GetType().GetFields().Select(f => f.Name + " = " + Show(f.GetValue(c)))) + "}";
    }

    /// <summary>The object's component of that name (added if missing), or the object itself for
    /// "GameObject", or any class of the game (with no object, its public static members), with a
    /// member set, or a method called (once the object is awake), from "Component.member=value". A
    /// PlayMakerFSM given "=E1|E2" goes from state "Idle" to a state named after each event.</summary>
    static object Made(GameObject go, string spec)
    {
        string[] set = spec.Split('=', 2), member = set[0].Split('.', 2);
        Type type = (go == null ? typeof(RZExtensions).Assembly.GetTypes() : typeof(RZExtensions).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes())
            .Where(t => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))).FirstOrDefault(t => t.Name == member[0])
            ?? throw new ArgumentException((go == null ? "no game class " : "no component ") + member[0]);
        BindingFlags kind = BindingFlags.Public | BindingFlags.Static | (go == null ? 0 : BindingFlags.Instance);
        object made = go == null ? null : type == typeof(GameObject) ? go : go.GetComponent(type) ?? go.AddComponent(type);
        if (made is PlayMakerFSM listener && set.Length > 1 && member.Length == 1)
        {
            FsmState idle = listener.Fsm.AddState("Idle");
            foreach (string e in set[1].Split('|')) LeadTo(idle, e);
        }
        else if (member.Length > 1)
        {
            PropertyInfo p = type.GetProperty(member[1], kind);
            FieldInfo f = type.GetField(member[1], kind);
            if (p != null) p.SetValue(made, Parse(p.PropertyType, set[1], f));
            else if (f != null) f.SetValue(made, Parse(f.FieldType, set[1], f));
            else
            {
                // A method takes its arguments a;b.
                string[] given = set[1].Split(';');
                MethodInfo m = type.GetMethods(kind).FirstOrDefault(x => x.Name == member[1] && x.GetParameters().Length == given.Length)
                    ?? throw new ArgumentException("no " + (go == null ? "static " : "") + "member " + member[1] + " of " + type.Name + " taking " + given.Length);
                Action call = () =>
                {
                    object[] handed = m.GetParameters().Select((x, i) => Parse(x.ParameterType, given[i], null)).ToArray();
                    object result = m.Invoke(made, handed);
                    if (go == null) Console.WriteLine(type.Name + "." + m.Name + (m.ReturnType == typeof(void) ? "" : " returned " + Shown(result))
                        + string.Concat(handed.Select(h => "\n  handed " + Shown(h))));
                };
                if (go == null || go.activeInHierarchy) call();
                else awakeCalls.Add(call);
            }
        }
        return made;
    }

    /// <summary>The event leads from the state to a state of the same name.</summary>
    static void LeadTo(FsmState from, string eventName)
    {
        from.AddTransition(eventName, eventName);
        if (from.Fsm.GetState(eventName) == null) from.Fsm.AddState(eventName);
    }

    static GameObject Path(string path)
    {
        Transform t = null;
        foreach (string name in path.Split('/'))
        {
            Transform next = name == owner.name ? owner.transform
                : t == null ? EngineLoop.SceneObjects().FirstOrDefault(o => o.transform.parent == null && o.name == name)?.transform : t.Find(name);
            if (next == null) next = new GameObject(name).transform;
            next.SetParent(t, false);
            t = next;
        }
        return t.gameObject;
    }

    /// <summary>A transform with its place, a material with its shader, properties and keywords.</summary>
    static string Shown(object value) => value is Transform t
        ? Show(t.gameObject) + " at " + t.position + " rotated " + t.eulerAngles + " scale " + t.localScale : Show(value);

    static string ScreenState() => Screen.orientation + ", autorotate to portrait " + Screen.autorotateToPortrait + "/"
        + Screen.autorotateToPortraitUpsideDown + ", to landscape " + Screen.autorotateToLandscapeLeft + "/" + Screen.autorotateToLandscapeRight;

    static string Show(object value)
    {
        switch (value)
        {
            case null: return "null";
            case FsmArray a when !a.IsNone: return string.Join("|", a.Values.Select(Show));
            case NamedVariable v: return v.IsNone ? "None" : Show(v.RawValue);
            case FsmOwnerDefault od: return od.OwnerOption == OwnerDefaultOption.UseOwner ? "Owner" : Show(od.GameObject);
            case FsmEventTarget et: return Show(et.gameObject);
            case GameObject go: return go ? string.Join("/", Ancestors(go.transform).Reverse()) : "null";
            case Material m: return m ? m.name + " (" + (m.shader ? m.shader.name : "no shader")
                + string.Concat(EngineLoop.MaterialProperties(m).Select(p => ", " + p.Key + " " + Show(p.Value)))
                + string.Concat(EngineLoop.MaterialKeywords(m).Select(k => ", keyword " + k)) + ")" : "null";
            case Object o: return o ? o.name : "null";
            case string s: return s;
            case IEnumerable list: return string.Join("|", list.Cast<object>().Select(Show));
            case object o when o.GetType().IsClass && o.GetType().IsSerializable && o.GetType().Assembly == typeof(RZExtensions).Assembly:
                return "{" + string.Join(", ", o.GetType().GetFields().Select(f => f.Name + " = " + Show(f.GetValue(o)))) + "}";
            default: return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    static System.Collections.Generic.IEnumerable<string> Ancestors(Transform t)
    {
        for (; t != null; t = t.parent) yield return t.name;
    }
}
