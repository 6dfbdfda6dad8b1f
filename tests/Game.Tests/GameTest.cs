/*
 * Shared xUnit base for the game tests: it boots the engine on a temporary folder, resets static
 * game state by reflection, and drives play through simulated clicks, taps, key presses and
 * touches, each followed by frames advanced with Run. Get, Set and Call reach private members, and
 * Dialogs, Live and Cells read what is on screen. Press, Tap, PressCell and Gesture all act on the
 * top dialog if one is shown, else on the whole screen. Tests may call Restart mid-test to check
 * what was saved in the folder. The assembly attribute makes tests run one at a time, because they
 * share this static state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from a new data folder, a booted engine, the game's static state as at launch and seed 1.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Frame length in seconds, used by Run by default and for each touch frame in Gesture.
	/// </summary>
	protected const float Dt = 0.1f;
	/// <summary>
	/// Covers public and private, static and instance members, so the reflection helpers reach
	/// private fields and methods.
	/// </summary>
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
	/// <summary>
	/// A new GUID folder for each test instance; xUnit creates one instance per test, and Restart
	/// keeps the same folder so saved data survives it.
	/// </summary>
	protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	/// <summary>
	/// Collects console writes so tests can search for log lines such as the analytics and ad
	/// messages.
	/// </summary>
	protected readonly StringWriter Output = new StringWriter();
	/// <summary>
	/// Kept so Dispose can put the real console back.
	/// </summary>
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		// Clears values left by Config or FloatAndInHouseAds in an earlier test, so each test
		// starts on the defaults.
		Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", null);
		Environment.SetEnvironmentVariable("GAME_AD_OFFERS", null);
		// Purchases fail unless a test sets this to true, as ShopPurchaseAnsweredPaid does.
		Android.UnityPlayerActivity.PayPurchases = false;
		// Redirected before Restart, so output written during boot is captured as well.
		Console.SetOut(Output);
		Restart();
	}

	// A new start of the program on the same data folder.
	protected void Restart()
	{
		Engine.Boot(Dir);
		Screen.SetResolution(1080, 1920, true);
		// Seed 1 fixes the random choices of a level; SpinReward reseeds with 2 after StartLevel
		// to get a different gift.
		UnityEngine.Random.InitState(1);
		Dialog.ClearAllDialogs();
		Set(typeof(DontDestroyLoader), "isLoaded", false);
		// With these instance fields cleared, the next Instance access builds the manager again
		// from the saved prefs; RuleTests uses the same step to re-read saved hearts.
		foreach (Type t in new[] { typeof(LevelManager), typeof(WalletManager), typeof(GiftManager), typeof(ShopConfig) })
			Set(t, "instance", null);
		Set(typeof(LoadingDialog), "loadingPanel", null);
		UserStrategy.retryCountForAd = 0;
		SoundManager.isQuiet = false;
		SceneNavigator.ChapterOrder = 0;
		// Each public field of GameEvents is cast to UnityEventBase, so listeners added by one
		// test never fire in the next; any field of another type would make the cast throw.
		foreach (FieldInfo f in typeof(GameEvents).GetFields())
			((UnityEventBase)f.GetValue(null)).RemoveAllListeners();
		((IDictionary)Get(Reg.EventDispatcher, "listeners")).Clear();
		// For each type in the game assembly, a static Instance declared on it, or a
		// DefaultCenter, is cleared when its type is a MonoBehaviour; open generic types are
		// skipped because their static members cannot be set.
		foreach (Type t in typeof(Dialog).Assembly.GetTypes())
		{
			PropertyInfo p = t.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
				?? t.GetProperty("DefaultCenter", BindingFlags.Public | BindingFlags.Static);
			if (p != null && !t.ContainsGenericParameters && typeof(MonoBehaviour).IsAssignableFrom(p.PropertyType))
				p.SetValue(null, null);
			// Subclasses of MonoSingleton<> also have the Instance of their closed base type
			// cleared, which the loop above misses because that property is not declared on the
			// subclass.
			if (t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(MonoSingleton<>))
				t.BaseType.GetProperty("Instance").SetValue(null, null);
		}
	}

	public void Dispose()
	{
		// The engine's exceptions are copied first and asserted last, so the console, environment
		// and folder are restored even when the assertion fails.
		List<Exception> thrown = Engine.Exceptions.ToList();
		Android.UnityPlayerActivity.PayPurchases = false;
		Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", null);
		Environment.SetEnvironmentVariable("GAME_AD_OFFERS", null);
		Console.SetOut(console);
		// Files still open can make the delete fail; the folder then stays behind in the temp
		// path.
		try { Directory.Delete(Dir, true); } catch (IOException) { }
		Assert.Empty(thrown);
	}

	/// <summary>
	/// Passing a Type reads a static field, anything else reads an instance field; a name that is
	/// missing gives a null FieldInfo and so a NullReferenceException, and private fields of base
	/// classes are not found.
	/// </summary>
	protected static object Get(object o, string name) =>
		(o as Type ?? o.GetType()).GetField(name, Any).GetValue(o is Type ? null : o);

	protected static void Set(object o, string name, object value) =>
		(o as Type ?? o.GetType()).GetField(name, Any).SetValue(o is Type ? null : o, value);

	/// <summary>
	/// Instance methods only; an overloaded name makes GetMethod throw AmbiguousMatchException.
	/// </summary>
	protected static object Call(object o, string name, params object[] args) =>
		o.GetType().GetMethod(name, Any).Invoke(o, args);

	/// <summary>
	/// Must run before the code under test reads its config, so tests call it before StartLevel or
	/// before querying ConfigController.
	/// </summary>
	protected void Config(string json)
	{
		string path = Path.Combine(Dir, "config.json");
		File.WriteAllText(path, json);
		Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", path);
	}

	protected static void Prefs(params (string key, int value)[] values)
	{
		foreach (var (key, value) in values) PlayerPrefs.SetInt(key, value);
	}

	protected static void Run(float seconds, float dt = Dt) => Engine.Run(seconds, dt);

	protected static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		// One second of frames lets the new scene run its start-up before the test looks at it.
		Run(1f);
	}

	protected static string Scene => SceneManager.GetActiveScene().name;

	protected static WalletManager Wallet => WalletManager.Instance;

	protected static LevelManager Levels => LevelManager.Instance;

	// The shown dialogs, top first.
	protected static List<Dialog> Dialogs() =>
		((IEnumerable<Dialog>)Get(typeof(Dialog), "dialogs")).Where(d => d != null).ToList();

	/// <summary>
	/// Null when the top dialog is of another type, even if a T is shown lower; TimeOutAndFail uses
	/// OfType to find the FailureDialog under the EnergyDialog.
	/// </summary>
	protected static T Top<T>() where T : Dialog => Dialogs().FirstOrDefault() as T;

	protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();

	static bool Under(Transform t, Transform root)
	{
		// True when t is root itself or any ancestor of it; a null t gives false.
		for (; t != null; t = t.parent) if (t == root) return true;
		return false;
	}

	// Active components of the top dialog, else of the whole screen, in hierarchy order.
	protected static List<T> Live<T>()
	{
		Dialog top = Dialogs().FirstOrDefault();
		// Filters by activeInHierarchy, so objects under an inactive parent are left out.
		return Engine.LiveObjects().Where(g => g.activeInHierarchy && (top == null || Under(g.transform, top.transform)))
			.SelectMany(g => g.GetComponents<T>()).ToList();
	}

	protected static List<string> Texts() => Live<Text>().Select(t => t.text).ToList();

	/// <summary>
	/// Compares the method and arg of each persistent listener on the button's onClick; arg is
	/// compared as a string, and a null arg matches only a listener whose arg is null.
	/// </summary>
	static bool Wired(Button b, string method, object arg) => ((IEnumerable)Get(b.onClick, "persistent")).Cast<object>()
		.Any(p => (string)Get(p, "method") == method && (string)Get(p, "arg") == arg?.ToString());

	// The Button named `name` or wired to the handler `name` on the top dialog (else the screen), else that
	// public handler itself; then some frames.
	protected static void Press(string name, object arg = null, float seconds = 1f)
	{
		// A match by object name wins over a match by wiring, and a click the engine refuses fails
		// the test with the button's name.
		Button b = Live<Button>().FirstOrDefault(x => x.name == name) ?? Live<Button>().FirstOrDefault(x => Wired(x, name, arg));
		if (b != null) Assert.True(Engine.Click(b.gameObject), name + " is not interactable");
		else
		{
			// The fallback searches public methods only, with no parameters when arg is null and
			// one otherwise, and takes the first match in hierarchy order; calling it directly
			// skips any interactable check.
			var hit = Live<MonoBehaviour>().SelectMany(mb => mb.GetType().GetMethods()
				.Where(m => m.Name == name && m.GetParameters().Length == (arg == null ? 0 : 1)).Select(m => (mb, m))).FirstOrDefault();
			Assert.True(hit.m != null, "no button or handler " + name);
			hit.m.Invoke(hit.mb, arg == null ? null : new[] { arg });
		}
		Run(seconds);
	}

	protected static List<MonoBehaviour> Cells() => Live<MonoBehaviour>().Where(c => c.GetType().Name.EndsWith("Cell")).ToList();

	protected static bool Unlocked(MonoBehaviour cell) => ((Button)Get(cell, "cellButton")).interactable;

	protected static void PressCell(int index)
	{
		// Indexes the cells as they are now and, unlike Press, does not check the result of the
		// click.
		Engine.Click(((Button)Get(Cells()[index], "cellButton")).gameObject);
		Run(1f);
	}

	protected static void Back(float seconds = 1f)
	{
		Input.InjectKeyDown(KeyCode.Escape);
		Run(seconds);
	}

	/// <summary>
	/// true picks the upper picture and false the lower one.
	/// </summary>
	protected static PictureArea Picture(bool top) => (PictureArea)Get(Find<GameArea>(), top ? "upArea" : "downArea");

	// The screen point over a picture point given from its centre, as the differences are placed.
	protected static Vector2 ToScreen(PictureArea p, Vector2 local)
	{
		RectTransform rt = ((RawImage)Get(p, "rawImage")).rectTransform;
		// Turns a centre-based point into one based on the pivot: with pivot (0,0) and size
		// 1000x800 it adds (500,400), so (0,0) still lands on the centre.
		local -= Vector2.Scale(rt.pivot - new Vector2(0.5f, 0.5f), rt.rect.size);
		// A null camera suits a screen-space overlay canvas.
		return RectTransformUtility.WorldToScreenPoint(null, rt.TransformPoint(local));
	}

	// A tap that reaches the picture, as the player's: nothing else lies over it there.
	protected static void Tap(bool top, Vector2 local, float seconds = 0.5f)
	{
		Vector2 screen = ToScreen(Picture(top), local);
		// Fails when the topmost object under the point is not part of this picture, for example a
		// dialog lying over it.
		Assert.True(Under(Engine.HitTest(screen)?.transform, Picture(top).transform), "the tap is blocked");
		// Press and release at the same point, so the picture gets a plain tap with no movement.
		Picture(top).OnPointerClick(new PointerEventData(null) { position = screen, pressPosition = screen });
		Run(seconds);
	}

	// Fingers go down at `from`, move by `move` (a second finger moves the other way by `spread`) over
	// eight frames and lift; then the picture gets the click that the event system sends on release.
	protected static void Gesture(PictureArea p, Vector2[] from, Vector2 move, float spread)
	{
		// The first finger moves spread to the left and the others spread to the right; with
		// fingers at c±100 and spread 60 they end at c-160 and c+160, a pinch out from 200 to 320
		// apart.
		Vector2[] to = from.Select((f, i) => f + move + new Vector2(i == 0 ? -spread : spread, 0)).ToArray();
		// Frame 0 is Began, frames 1 to 8 are Moved by an eighth each, and frame 9 is Ended at the
		// end point, since Min holds k at 8.
		for (int k = 0; k <= 9; k++)
		{
			Input.InjectTouches(from.Select((f, i) => new Touch
			{
				fingerId = i, tapCount = 1, position = Vector2.Lerp(f, to[i], Math.Min(k, 8) / 8f),
				deltaPosition = k == 0 || k > 8 ? Vector2.zero : (to[i] - f) / 8,
				phase = k == 0 ? TouchPhase.Began : k > 8 ? TouchPhase.Ended : TouchPhase.Moved
			}).ToArray());
			Engine.Step(Dt);
		}
		// The press is at from[0] and the release at to[0], so after a drag the two differ;
		// ZoomAndPan checks that such a release neither matches nor counts as wrong.
		p.OnPointerClick(new PointerEventData(null) { position = to[0], pressPosition = from[0] });
		Run(0.5f);
	}

	protected static Vector2[] Differences() =>
		Picture(true).diffItems.Select(d => d.GetComponent<RectTransform>().anchoredPosition).ToArray();

	// A picture point at least 150 units from every difference.
	protected static Vector2 Nowhere()
	{
		Vector2[] diffs = Differences();
		// A 10 by 10 grid, x from -450 to 450 in steps of 100 and y from -315 to 315 in steps of
		// 70; i = 23 gives (-150, -175). First throws if every point is within 150 of a
		// difference.
		return Enumerable.Range(0, 100).Select(i => new Vector2(i % 10 * 100 - 450, i / 10 * 70 - 315))
			.First(p => diffs.All(d => Vector2.Distance(p, d) > 150));
	}

	protected static void StartLevel(int chapter, int level)
	{
		// Sets the passed pair one behind the target; StartLevel(1, 2) saves passed chapter 0 and
		// passed level 1.
		Prefs(("current_chapter", chapter), ("current_lvl", level), ("passed_chapter", chapter - 1), ("passed_lvl", level - 1));
		Load("Game");
	}

	protected static string Clock => ((Text)Get(Find<BottomBar>(), "digitTime")).text;

	/// <summary>
	/// Expects the MM:SS form: "02:55" gives 2 * 60 + 55 = 175.
	/// </summary>
	protected static int Seconds => int.Parse(Clock.Substring(0, 2)) * 60 + int.Parse(Clock.Substring(3));
}
