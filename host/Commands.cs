/*
 * Drives the engine one frame at a time through EngineLoop.Step and runs text commands between
 * frames. Run splits a line into a verb, a target and the rest. "call" invokes a public static
 * method found by reflection. "click" invokes a public instance method on a component of a found
 * object. "type" sets an InputField's text, and "dump" prints the active hierarchy. The quit flag
 * is set by the quit command or by Application.quitting, and it stops Wait and the caller's loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: runs frames and carries out the typed commands (see README) between them.
/// The tests use the same class to click and type.
/// </summary>
public class Commands
{
	private readonly TextWriter output;
	private readonly bool realTime;
	public bool quit { get; private set; }

	public Commands(TextWriter output, bool realTime)
	{
		this.output = output;
		this.realTime = realTime;
		// Loads the game's assembly up front, so FindType can see its types, since it only
		// searches assemblies that are already loaded.
		typeof(Game).Assembly.GetTypes();
		Application.quitting += () => quit = true;
	}

	public float frameTime
	{
		// A target rate of 0 or less counts as 30 fps, giving frames of about 0.0333 s; a target
		// of 60 gives about 0.0167 s.
		get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); }
	}

	public void Start()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("SplashScene");
		Frame();
	}

	/// <summary>One frame; in real time it also takes a frame's time.</summary>
	public void Frame()
	{
		float dt = frameTime;
		EngineLoop.Step(dt);
		if (realTime)
			System.Threading.Thread.Sleep((int)(dt * 1000));
	}

	public void Wait(float seconds)
	{
		// Time is counted in simulated steps, so "wait 1" at 30 fps runs about 30 frames; it stops
		// early once quit is set.
		for (float t = 0; t < seconds && !quit; t += frameTime)
			Frame();
	}

	/// <summary>Runs one typed command line; returns false for an unknown or failed command.</summary>
	public bool Run(string line)
	{
		// Splits into at most three pieces, so the last one keeps its inner spaces: "type Name
		// hello world" sets the text "hello world".
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		try
		{
			switch (words[0])
			{
				case "wait":
					Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
					return true;
				case "call":
					{
						// The last dot separates the type from the method, so "A.B.Run" gives type
						// "A.B" and method "Run".
						int dot = words[1].LastIndexOf('.');
						Type type = FindType(words[1].Substring(0, dot));
						string name = words[1].Substring(dot + 1);
						string[] args = Args(words, 2);
						// Takes the first overload that can accept this many arguments: every
						// extra parameter must have a default or be a delegate, and Convert fills
						// those with the default or null.
						MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
							.First(m => m.Name == name && m.GetParameters().Length >= args.Length
								&& m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue || typeof(Delegate).IsAssignableFrom(p.ParameterType)));
						// Exceptions thrown inside the method arrive wrapped by reflection, which
						// is why the catch reports InnerException.
						method.Invoke(null, Convert(method, args));
						return true;
					}
				case "click":
					{
						GameObject go = Find(words[1]);
						string[] rest = Args(words, 2);
						string name = rest[0];
						string[] args = rest.Skip(1).ToArray();
						// Components are tried in order; the first with a public method of that
						// name and exactly that many parameters wins.
						foreach (Component c in go.GetComponents<Component>())
						{
							MethodInfo method = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
								.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
							if (method != null)
							{
								method.Invoke(c, Convert(method, args));
								return true;
							}
						}
						output.WriteLine("no method " + name + " on " + words[1]);
						return false;
					}
				case "type":
					Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
					return true;
				case "dump":
					Dump(words.Length > 1 ? Find(words[1]) : null);
					return true;
				case "quit":
					quit = true;
					return true;
			}
		}
		catch (Exception e)
		{
			output.WriteLine("command failed: " + (e.InnerException ?? e).Message);
			return false;
		}
		output.WriteLine("unknown command: " + words[0]);
		return false;
	}

	private static string[] Args(string[] words, int index)
	{
		// The remainder is split again on spaces, so call and click arguments cannot contain
		// spaces.
		return words.Length > index ? words[index].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
	}

	private static object[] Convert(MethodInfo method, string[] args)
	{
		ParameterInfo[] ps = method.GetParameters();
		object[] values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			values[i] = i < args.Length
				? System.Convert.ChangeType(args[i], ps[i].ParameterType, CultureInfo.InvariantCulture)
				: ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
		return values;
	}

	private static Type FindType(string name)
	{
		// Matches either the full or the simple name; the first match in assembly order wins.
		return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
			.First(t => t.FullName == name || t.Name == name);
	}

	/// <summary>The first active object with that name, then the rest of a slash path below it.</summary>
	public GameObject Find(string path)
	{
		string[] parts = path.Split('/', 2);
		foreach (GameObject root in EngineLoop.roots.ToList())
		{
			Transform found = Search(root.transform, parts[0]);
			// The rest of the path is resolved below the first match with Transform.Find, e.g.
			// "Panel/Body/Ok" finds "Panel", then "Body/Ok" under it.
			if (found != null && parts.Length > 1)
				found = found.Find(parts[1]);
			if (found != null && found.gameObject.activeInHierarchy)
				return found.gameObject;
		}
		throw new ArgumentException("no active object " + path);
	}

	private static Transform Search(Transform t, string name)
	{
		// An inactive object hides its whole subtree from the search.
		if (!t.gameObject.activeSelf)
			return null;
		if (t.gameObject.name == name)
			return t;
		foreach (Transform child in t)
		{
			Transform found = Search(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	public void Dump(GameObject from)
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in from != null ? new List<GameObject> { from } : EngineLoop.roots.ToList())
			Dump(root.transform, 0, sb);
		output.Write(sb.ToString());
	}

	private static void Dump(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf)
			return;
		// Indents two spaces per level, then adds ": text" with newlines escaped, and an
		// InputField's text in brackets.
		sb.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
		Text text = t.GetComponent<Text>();
		if (text != null && !string.IsNullOrEmpty(text.text))
			sb.Append(": ").Append(text.text.Replace("\n", "\\n"));
		InputField input = t.GetComponent<InputField>();
		if (input != null)
			sb.Append(" [").Append(input.text).Append(']');
		sb.AppendLine();
		foreach (Transform child in t)
			Dump(child, depth + 1, sb);
	}
}
