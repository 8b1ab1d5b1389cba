// The start program: does the Unity player's part around the game's scripts. It builds each scene
// from the scene table, runs frames at 40 per second and carries out typed commands from standard
// input (see Host.Execute), which tests can also call in-process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	static void Main(string[] args) {
		var lines = new BlockingCollection<string>();
		new Thread(() => {
			string l;
			while ((l = Console.ReadLine()) != null) lines.Add(l);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		Host.Start(args.Length > 0 ? args[0] : "Loading");
		while (!Engine.QuitRequested) {
			while (!Engine.QuitRequested && lines.TryTake(out var line)) Host.Execute(line);
			if (Engine.QuitRequested || lines.IsCompleted) break;
			Host.Frame();
		}
		Console.Out.Flush();
		Environment.Exit(0);
	}
}

public static class Host {
	public const float Step = 0.025f;
	public static bool Paced = true; // frames keep to real time, so replies from the servers can arrive
	static readonly Assembly GameAsm = typeof(global::Main).Assembly;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double next;

	public static void Start(string scene) {
		Engine.SceneBuilder = Build;
		Engine.PlaceholderCounts = Scenes.Counts;
		Engine.LoadScene(scene);
	}

	public static void Frame() {
		if (Paced) {
			double now = clock.Elapsed.TotalMilliseconds;
			if (next > now) Thread.Sleep((int)Math.Ceiling(next - now)); else next = now;
			next += Step * 1000;
		}
		Engine.Frame(Step);
	}

	public static void Frames(float seconds) {
		for (int i = (int)Math.Round(seconds / Step); i > 0 && !Engine.QuitRequested; i--) Frame();
	}

	// Runs one command line; prints its output and returns it.
	public static string Execute(string line) {
		var sb = new StringBuilder();
		try {
			Run(line.Trim(), sb);
		} catch (Exception e) {
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			sb.AppendLine("error: " + e);
		}
		Console.Write(sb);
		return sb.ToString();
	}

	static void Run(string line, StringBuilder sb) {
		if (line.Length == 0) return;
		string[] w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = w.Length > 1 ? w[1].Trim() : null;
		switch (w[0]) {
		case "key": Engine.KeyDown(Enum.Parse<KeyCode>(rest, true)); break;
		case "wait": Frames(float.Parse(rest, CultureInfo.InvariantCulture)); break;
		case "show": Show(rest, sb); break;
		case "set": {
			string[] s = rest.Split(' ', 2);
			var (b, name) = Target(s[0]);
			Set(b, name, s.Length > 1 ? s[1] : "");
			break;
		}
		default: Call(w[0], rest, sb); break;
		}
	}

	// "Type.member" or "Type#n.member": the n-th active (or reached), enabled behaviour of that type.
	static (MonoBehaviour, string) Target(string s) {
		int dot = s.IndexOf('.');
		if (dot < 0) throw new Exception("unknown command " + s);
		string type = s[..dot];
		int n = 1, h = type.IndexOf('#');
		if (h >= 0) {
			n = int.Parse(type[(h + 1)..]);
			type = type[..h];
		}
		var b = Behaviours().Where(x => IsA(x.GetType(), type)).ElementAtOrDefault(n - 1);
		if (b == null) throw new Exception("no active " + s[..dot]);
		return (b, s[(dot + 1)..]);
	}

	static bool IsA(Type t, string name) {
		for (; t != null; t = t.BaseType) if (t.Name == name) return true;
		return false;
	}

	// the active objects, and those holding a behaviour that a button outside them reaches (Scenes.Reached)
	static IEnumerable<GameObject> Active(Transform t) {
		if (!t.gameObject.activeSelf && !t.gameObject.GetComponents<MonoBehaviour>().Any(b => Scenes.Reached.Contains(b.GetType().Name))) yield break;
		yield return t.gameObject;
		for (int i = 0; i < t.childCount; i++)
			foreach (var g in Active(t.GetChild(i))) yield return g;
	}

	static List<MonoBehaviour> Behaviours() {
		return Engine.Roots.ToList().SelectMany(r => Active(r.transform)).ToList()
			.SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();
	}

	static void Call(string target, string rest, StringBuilder sb) {
		var (b, name) = Target(target);
		var ms = b.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name).ToList();
		if (ms.Count == 0) throw new Exception("no method " + target);
		string[] args = rest == null ? [] : rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var m = ms.FirstOrDefault(x => x.GetParameters().Length == args.Length);
		if (m == null && rest != null) {
			args = [rest];
			m = ms.FirstOrDefault(x => x.GetParameters().Length == args.Length);
		}
		if (m == null) throw new Exception("no " + target + " taking " + args.Length + " argument(s)");
		var ps = m.GetParameters();
		object r = m.Invoke(b, args.Select((a, i) => Convert(a, ps[i].ParameterType)).ToArray());
		if (m.ReturnType != typeof(void)) sb.AppendLine(r?.ToString() ?? "null");
	}

	static object Convert(string s, Type t) {
		return t.IsEnum ? Enum.Parse(t, s, true) : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	static void Set(MonoBehaviour b, string name, string value) {
		const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		var f = b.GetType().GetField(name, all);
		var p = f == null ? b.GetType().GetProperty(name, all) : null;
		if (f == null && p == null) throw new Exception("no field " + name);
		object cur = f != null ? f.GetValue(b) : p.GetValue(b);
		if (cur is InputField input) input.text = value;
		else if (cur is Toggle toggle) toggle.isOn = bool.Parse(value);
		else if (cur is Component || cur is GameObject) {
			// a plain Transform that the code reads as a Toggle or an InputField
			var go = cur as GameObject ?? ((Component)cur).gameObject;
			if (bool.TryParse(value, out bool on)) go.GetComponent<Toggle>().isOn = on;
			else go.GetComponent<InputField>().text = value;
		} else if (f != null) f.SetValue(b, Convert(value, f.FieldType));
		else p.SetValue(b, Convert(value, p.PropertyType));
	}

	static void Show(string filter, StringBuilder sb) {
		sb.AppendLine("scene: " + Engine.SceneName);
		foreach (var r in Engine.Roots.ToList()) Paths(r.transform, r.name, filter, sb);
	}

	static void Paths(Transform t, string path, string filter, StringBuilder sb) {
		if (!t.gameObject.activeSelf) return;
		if (filter == null || path.Contains(filter)) {
			var text = t.gameObject.GetComponents<Component>().OfType<Text>().FirstOrDefault();
			sb.AppendLine(text == null ? path : path + " \"" + text.text + "\"");
		}
		for (int i = 0; i < t.childCount; i++) Paths(t.GetChild(i), path + "/" + t.GetChild(i).name, filter, sb);
	}

	// Called by Engine.LoadScene, which then fills the fields still null with placeholders and wakes
	// the behaviours: so serialized fields named like a scene object are pointed at it here first.
	static void Build(string scene) {
		if (!Scenes.All.TryGetValue(scene, out var table)) {
			Console.Error.WriteLine("host: no scene " + scene);
			return;
		}
		var named = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		var behaviours = new List<Component>();
		foreach (var (obj, tag, types) in table) {
			int slash = obj.LastIndexOf('/');
			string spec = obj[(slash + 1)..];
			string[] names = spec.TrimStart('!').Split('|');
			var go = new GameObject(names[0]);
			if (tag != "") go.tag = tag;
			if (slash >= 0) go.transform.SetParent(named[obj[..slash]].transform, false);
			if (spec.StartsWith('!')) go.SetActive(false);
			foreach (var n in names) named[n] = go;
			foreach (var tn in types.Split(',', StringSplitOptions.RemoveEmptyEntries)) {
				var t = GameAsm.GetType(tn) ?? GameAsm.GetTypes().FirstOrDefault(x => x.Name == tn)
					?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(x => x.Name == tn); // an engine UI part of a prefab (Button)
				if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract) behaviours.Add(go.AddComponent(t));
			}
		}
		foreach (var b in behaviours) Wire(b, named, behaviours);
	}

	// A public field named like a scene object points at it (its transform, or its component of the
	// field's type); one of the game's behaviour types, unnamed, at the scene's only behaviour of it.
	static void Wire(Component b, Dictionary<string, GameObject> named, List<Component> behaviours) {
		foreach (var f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type ft = f.FieldType;
			object v = null;
			if (named.TryGetValue(f.Name, out var go)) {
				if (ft == typeof(GameObject)) v = go;
				else if (ft.IsInstanceOfType(go.transform)) v = go.transform;
				else if (typeof(Component).IsAssignableFrom(ft)) v = go.GetComponents<Component>().FirstOrDefault(ft.IsInstanceOfType);
			} else if (ft.Assembly == GameAsm && typeof(Component).IsAssignableFrom(ft)) {
				var only = behaviours.Where(ft.IsInstanceOfType).ToList();
				if (only.Count == 1) v = only[0];
			}
			if (v != null) f.SetValue(b, v);
		}
	}
}
