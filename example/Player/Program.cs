// The engine player's part, headless: points persistentDataPath at GAME_DATA_DIR (default ./save),
// sets a 1080x1920 screen, loads the scene Home, steps frames, and turns each line of standard input
// (typed or piped) into input, then runs the frames that follow. Debug.Log lines go to standard output.
// Commands (also printed by `help`):
//   press NAME [ARG]         top dialog, else the screen: the Button named NAME, else the public
//                            method NAME (ARG as int/float/bool/string), e.g. press OnShopItemClicked fd2_coin_1
//   cell N                   press list cell N (1-based) of the top dialog, else the screen
//   tap top|bottom X Y       tap the upper/lower picture at (X,Y) in picture coordinates (0,0 = centre,
//                            as the differences are placed); an open dialog or an object over it catches it
//   drag top|bottom DX DY [X Y]    one finger from (X,Y) (default centre) moves DX,DY screen pixels
//   pinch top|bottom F [X Y]       two fingers about (X,Y) move apart (F>1) or together (F<1) by F
//   back                     the Escape key for one frame
//   wait S                   run S seconds of frames
//   show                     scene, open dialogs (top last), every active text, coins and hearts,
//                            and the buttons that press NAME can click on the top dialog, else the screen
//   help, quit               (the player also ends when the game calls Application.Quit)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
	const float Dt = 1f / 30f;
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

	static void Main()
	{
		Engine.Boot(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save"));
		Screen.SetResolution(1080, 1920, true);
		SceneManager.LoadScene("Home");
		Frames(0.5f);
		for (string line; (line = Console.ReadLine()) != null;)
		{
			string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) continue;
			if (Console.IsInputRedirected) Console.WriteLine("> " + line.Trim());
			if (a[0] == "quit") return;
			try { Do(a); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		}
	}

	static void Do(string[] a)
	{
		float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
		switch (a[0])
		{
			case "press": Press(a[1], a.Length > 2 ? string.Join(" ", a.Skip(2)) : null); Frames(0.1f); break;
			case "cell": Cell(int.Parse(a[1])); Frames(0.1f); break;
			case "back": Input.InjectKeyDown(KeyCode.Escape); Frames(0.1f); break;
			case "wait": Frames(F(1)); break;
			case "show": Show(); break;
			case "tap": case "drag": case "pinch":
				PictureArea p = Picture(a[1]);
				if (p == null) return;
				Vector2 at = a.Length > 4 ? new Vector2(F(a.Length - 2), F(a.Length - 1)) : Vector2.zero;
				if (a[0] == "tap") Gesture(p, new[] { ToScreen(p, new Vector2(F(2), F(3))) }, Vector2.zero, 0, 0, true);
				else if (a[0] == "drag") Gesture(p, new[] { ToScreen(p, at) }, new Vector2(F(2), F(3)), 0, 8, true);
				else
				{
					Vector2 c = ToScreen(p, at), d = new Vector2(100, 0);
					Gesture(p, new[] { c - d, c + d }, Vector2.zero, 100 * (F(2) - 1), 8, false);
				}
				break;
			default: Console.WriteLine(Help); break;
		}
	}

	// Runs frames for that long; ends the program once the game has called Application.Quit.
	static void Frames(float seconds)
	{
		Engine.Run(seconds);
		if (Engine.QuitRequested) { Console.WriteLine("(application quit)"); Environment.Exit(0); }
	}

	// The dialogs on screen, top first: the last one made lies over the others.
	static IEnumerable<Dialog> Dialogs() => UnityEngine.Object.FindObjectsOfType<Dialog>().Reverse();

	static bool Under(Transform t, Transform root)
	{
		for (; t != null; t = t.parent) if (t == root) return true;
		return false;
	}

	// Active components of the top dialog, or of the whole screen when no dialog is open, in hierarchy order.
	static List<T> Live<T>(Dialog top) =>
		Engine.LiveObjects().Where(g => g.activeInHierarchy && (top == null || Under(g.transform, top.transform))).SelectMany(g => g.GetComponents<T>()).ToList();

	static void Press(string name, string arg)
	{
		Dialog top = Dialogs().FirstOrDefault();
		Button b = Buttons(top).FirstOrDefault(x => x.name == name);
		if (b != null)
		{
			if (!b.interactable || !Engine.Click(b.gameObject)) Console.WriteLine(name + " is not interactable");
			return;
		}
		foreach (MonoBehaviour mb in Live<MonoBehaviour>(top))
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
				if (m.Name == name && m.DeclaringType.Assembly == typeof(Dialog).Assembly && m.GetParameters().Length == (arg == null ? 0 : 1))
				{
					m.Invoke(mb, arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
					return;
				}
		Console.WriteLine($"no button or handler {name} on {(top != null ? top.name : "the screen")}");
	}

	// The Buttons of the top dialog, and any Button of the screen that a tap reaches at its centre or at the centre of one of its quarters.
	static IEnumerable<Button> Buttons(Dialog top) => (top != null ? Live<Button>(top) : new List<Button>()).Concat(Live<Button>(null).Where(x =>
		x.transform is RectTransform rt && new[] { new Vector2(0.5f, 0.5f), new Vector2(0.25f, 0.25f), new Vector2(0.75f, 0.25f), new Vector2(0.25f, 0.75f), new Vector2(0.75f, 0.75f) }.Any(f =>
			Engine.HitTest(RectTransformUtility.WorldToScreenPoint(null, rt.TransformPoint(new Vector2(rt.rect.x, rt.rect.y) + Vector2.Scale(f, rt.rect.size)))) is GameObject g && Under(g.transform, x.transform))));

	static void Cell(int n)
	{
		Dialog top = Dialogs().FirstOrDefault();
		List<MonoBehaviour> cells = Live<MonoBehaviour>(top).Where(c => c.GetType().Name.EndsWith("Cell")).ToList();
		if (n < 1 || n > cells.Count) { Console.WriteLine($"no cell {n} ({cells.Count} cells)"); return; }
		MonoBehaviour cell = cells[n - 1];
		Button b = Live<Button>(top).FirstOrDefault(x => Under(x.transform, cell.transform));
		MethodInfo m = cell.GetType().GetMethod("OnClick", Type.EmptyTypes);
		if (b != null && !b.interactable) Console.WriteLine($"cell {n} is locked");
		else if (m != null) m.Invoke(cell, null);
		else if (b != null) Engine.Click(b.gameObject);
		else Console.WriteLine($"cell {n} has no click handler");
	}

	// GameArea holds the two pictures as upArea and downArea.
	static PictureArea Picture(string which)
	{
		GameArea area = Live<GameArea>(null).FirstOrDefault();
		if (area == null) Console.WriteLine("no pictures on this screen");
		return area == null ? null : typeof(GameArea).GetField(which == "top" ? "upArea" : "downArea", Private).GetValue(area) as PictureArea;
	}

	// A picture point (from its centre, as the differences are placed) to the screen point over it.
	static Vector2 ToScreen(PictureArea p, Vector2 local)
	{
		RectTransform rt = ((RawImage)typeof(PictureArea).GetField("rawImage", Private).GetValue(p)).rectTransform;
		local -= Vector2.Scale(rt.pivot - new Vector2(0.5f, 0.5f), rt.rect.size);
		return RectTransformUtility.WorldToScreenPoint(null, rt.TransformPoint(local));
	}

	// Fingers go down at `from`, move by `move` (`spread` pushes the two apart) over `steps` frames
	// and lift; a one-finger gesture then clicks what the press hit, as the event system does on
	// release: the picture, unless a dialog or another object lies over it there.
	static void Gesture(PictureArea p, Vector2[] from, Vector2 move, float spread, int steps, bool click)
	{
		Dialog top = Dialogs().FirstOrDefault();
		GameObject hit = Engine.HitTest(from[0]);
		string miss = top != null ? "blocked by " + top.name : hit == null ? "tapped nothing"
			: Under(hit.transform, p.transform) ? null : "blocked by " + Owner(hit.transform);
		Vector2[] to = from.Select((f, i) => f + move + new Vector2(i == 0 ? -spread : spread, 0)).ToArray();
		Input.InjectMouse(from[0], true);
		for (int k = 0; k <= steps + 1; k++)
		{
			float s = Math.Min(k, steps) / (float)Math.Max(steps, 1);
			Input.InjectTouches(from.Select((f, i) => new Touch
			{
				fingerId = i, tapCount = 1,
				position = Vector2.Lerp(f, to[i], s),
				deltaPosition = k == 0 || k > steps ? Vector2.zero : (to[i] - f) / steps,
				phase = k == 0 ? TouchPhase.Began : k > steps ? TouchPhase.Ended : TouchPhase.Moved
			}).ToArray());
			if (k > steps) Input.InjectMouse(to[0], false);
			Engine.Step(Dt);
		}
		if (click && miss != null) Console.WriteLine(miss);
		else if (click) p.OnPointerClick(new PointerEventData(null) { position = to[0], pressPosition = from[0] });
		Frames(0.1f);
	}

	// The nearest object that carries one of the game's scripts.
	static string Owner(Transform t) =>
		t.GetComponents<MonoBehaviour>().Any(m => m.GetType().Assembly == typeof(Dialog).Assembly) || t.parent == null ? t.name : Owner(t.parent);

	static void Show()
	{
		List<Dialog> open = Dialogs().Reverse().ToList();
		Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
		Console.WriteLine("dialogs: " + string.Join(", ", open.Select(d => d.name)));
		foreach (Text t in Live<Text>(null))
		{
			Dialog d = open.LastOrDefault(x => Under(t.transform, x.transform));
			Console.WriteLine($"  {(d != null ? "[" + d.name + "] " : "")}{t.name}: {t.text?.Replace("\n", "\\n")}");
		}
		WalletManager w = WalletManager.Instance;
		Console.WriteLine($"coins: {w.Coins}  hearts: {(w.IsHeartsInfinite() ? "infinite" : w.Hearts.ToString())}");
		// What Engine.Click would click: an enabled, interactable Button under no CanvasGroup that blocks it.
		IEnumerable<Button> clickable = Buttons(Dialogs().FirstOrDefault()).Where(b => b.isActiveAndEnabled && b.interactable && !Engine.Blocked(b.transform));
		Console.WriteLine("buttons: " + string.Join(", ", clickable.Select(b => b.name).Distinct()));
	}

	const string Help = @"press NAME [ARG]       top dialog, else the screen: the Button named NAME, else its public method NAME(ARG)
cell N                 press list cell N (1-based) of the top dialog, else the screen
tap top|bottom X Y     tap the upper/lower picture at (X,Y), picture coordinates (0,0 = centre)
                       (an open dialog, or an object over the picture, catches the tap)
drag top|bottom DX DY [X Y]   one finger from (X,Y) (default centre) moves DX,DY screen pixels
pinch top|bottom F [X Y]      two fingers about (X,Y) move apart (F>1) or together (F<1) by F
back                   the Escape key for one frame
wait S                 run S seconds of frames
show                   scene, open dialogs (top last), active texts, coins and hearts, buttons to press
quit";
}
