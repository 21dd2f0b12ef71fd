// Stand-in for Unity's player loop and Time: the frame steps (Start, FixedUpdate + 2D physics, Update, coroutines, Invoke,
// LateUpdate, end of frame, deferred Destroy), scenes, callbacks by name, and the API the host and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_deltaTime, s_unscaledDeltaTime, s_time, s_fixedTime, s_realtime;
		internal static bool s_inFixed;
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float time { get { return s_inFixed ? s_fixedTime : s_time; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// realtimeSinceStartup here is the sum of the unscaled dt passed to each step, not
		/// wall-clock time as in Unity, so it stands still between steps and does not track how
		/// long a step really took.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_realtime; } }
		public static int frameCount { get; internal set; }
		internal static void Reset() { s_deltaTime = s_unscaledDeltaTime = s_time = s_fixedTime = s_realtime = 0f; s_inFixed = false; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; }
	}

	public static class Player
	{
		internal class Invocation { internal MonoBehaviour m_owner; internal string m_name; internal float m_at, m_rate; }

		internal static List<Component> s_components = new List<Component>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<Invocation> s_invokes = new List<Invocation>();
		internal static List<Object> s_pendingDestroy = new List<Object>();
		internal static List<KeyValuePair<Object, float>> s_delayedDestroy = new List<KeyValuePair<Object, float>>();
		private static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		private static string s_pendingLevel;
		private static List<KeyValuePair<string, AsyncOperation>> s_pendingAdditive = new List<KeyValuePair<string, AsyncOperation>>();
		private static float s_fixedAccumulator;

		public static bool QuitRequested { get; internal set; }
		public static string LastOpenedURL { get; internal set; }
		public static List<Exception> Exceptions { get; } = new List<Exception>();
		public static Dictionary<string, int> PlaceholderSizes { get; } = new Dictionary<string, int>();
		public static Dictionary<string, string> PlaceholderLinks { get; } = new Dictionary<string, string>();
		public static Dictionary<string, string> PlaceholderLayout { get; } = new Dictionary<string, string>();
		public static Dictionary<string, string> AnimationEvents { get; } = new Dictionary<string, string>();
		// What a placeholder prefab holds beyond blanks (components, tags, children), by Resources path or folder ("dir/").
		public static Dictionary<string, Action<GameObject>> PlaceholderPrefabs { get; } = new Dictionary<string, Action<GameObject>>();
		public static Dictionary<string, object> PlaceholderValues { get; } = new Dictionary<string, object>();
		public static Dictionary<string, string> PlaceholderParts { get; } = new Dictionary<string, string>();
		public static Dictionary<string, Action<Component>> PlaceholderSetup { get; } = new Dictionary<string, Action<Component>>();
		public static event Action<LogType, string> LogMessage;
		public static bool LogToConsole { get; set; } = true;

		internal static void RaiseLog(LogType p_type, string p_message)
		{
			if (LogToConsole) Console.Out.WriteLine("[" + p_type + "] " + p_message);
			Action<LogType, string> handler = LogMessage;
			if (handler != null) handler(p_type, p_message);
		}

		internal static void ReportException(Exception p_e)
		{
			Exceptions.Add(p_e);
			Debug.LogException(p_e);
		}

		// ---- scenes ----
		// A null name registers the builder for every name that has none of its own.
		public static void RegisterScene(string p_name, Action p_build) { s_scenes[p_name ?? ""] = p_build; }
		private static Action FindScene(string p_name)
		{
			Action build;
			return s_scenes.TryGetValue(p_name ?? "", out build) || s_scenes.TryGetValue("", out build) ? build : null;
		}

		public static void LoadScene(string p_name)
		{
			Action build = FindScene(p_name);
			if (build == null)
			{
				Debug.LogError("Level '" + p_name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in AllObjects())
				if (!go.m_destroyed && go.transform.m_parent == null && !go.m_dontDestroy && !go.m_asset) go.DestroyNow();
			Guard(build);
		}

		internal static void LoadLevelAtEndOfFrame(string p_name) { s_pendingLevel = p_name; }
		internal static AsyncOperation LoadAdditiveAsync(string p_name)
		{
			AsyncOperation op = new AsyncOperation();
			s_pendingAdditive.Add(new KeyValuePair<string, AsyncOperation>(p_name, op));
			return op;
		}

		// ---- frames ----
		public static void Run(int p_frames, float p_dt = 1f / 60f) { for (int i = 0; i < p_frames; i++) Step(p_dt); }
		public static void RunSeconds(float p_seconds, float p_dt = 1f / 60f) { Run(Mathf.CeilToInt(p_seconds / p_dt - 1e-4f), p_dt); }

		public static void Step(float p_dt)
		{
			Time.frameCount++;
			Time.s_unscaledDeltaTime = p_dt;
			Time.s_deltaTime = p_dt * Time.timeScale;
			Time.s_time += Time.s_deltaTime;
			Time.s_realtime += p_dt;
			Input.BeginFrame();

			RunStarts();
			// Nothing caps the accumulator in this stub: one long step runs every fixed step that
			// fits into it, while Unity clamps the catch-up with Time.maximumDeltaTime.
			s_fixedAccumulator += Time.s_deltaTime;
			while (Time.timeScale > 0f && s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				Time.s_inFixed = true;
				Time.s_fixedTime += Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Time.s_inFixed = false;
			}
			CallAll("Update");
			ResumeCoroutines(false);
			RunInvokes();
			CallAll("LateUpdate");
			// OnGUI runs exactly once per frame here, while Unity calls it once per GUI event,
			// usually several times a frame.
			CallAll("OnGUI");
			ResumeCoroutines(true);
			EndFrame();
			Input.EndFrame();
		}

		private static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (Component c in s_components.ToArray())
				{
					if (!c.m_on || c.m_started || c.m_destroyed) continue;
					c.m_started = any = true;
					CallMessage(c, "Start", null, false);
				}
			}
		}

		// As Unity's behaviour lists: one enabled during the pass waits for the next pass; one disabled is skipped at once.
		private static void CallAll(string p_message)
		{
			foreach (Component c in s_components.FindAll(c => c.m_on && c.m_started && !c.m_destroyed))
				if (c.m_on && !c.m_destroyed) CallMessage(c, p_message, null, false);
		}

		private static void RunInvokes()
		{
			foreach (Invocation inv in s_invokes.ToArray())
			{
				if (inv.m_owner.m_destroyed) { s_invokes.Remove(inv); continue; }
				if (inv.m_at > Time.s_time || !s_invokes.Contains(inv)) continue;
				if (inv.m_rate > 0f) inv.m_at += inv.m_rate; else s_invokes.Remove(inv);
				CallMessage(inv.m_owner, inv.m_name, null, false);
			}
		}

		internal static void CancelInvokes(MonoBehaviour p_owner, string p_name)
		{
			s_invokes.RemoveAll(i => i.m_owner == p_owner && (p_name == null || i.m_name == p_name));
		}

		private static void EndFrame()
		{
			foreach (KeyValuePair<Object, float> pair in s_delayedDestroy.ToArray())
				if (pair.Value <= Time.s_time) { s_delayedDestroy.Remove(pair); Object.Destroy(pair.Key); }
			while (s_pendingDestroy.Count > 0)
			{
				Object[] list = s_pendingDestroy.ToArray();
				s_pendingDestroy.Clear();
				foreach (Object o in list) o.DestroyNow();
			}
			if (s_pendingLevel != null)
			{
				string level = s_pendingLevel;
				s_pendingLevel = null;
				LoadScene(level);
			}
			foreach (KeyValuePair<string, AsyncOperation> pair in s_pendingAdditive.ToArray())
			{
				s_pendingAdditive.Remove(pair);
				Action build = FindScene(pair.Key);
				if (build != null) Guard(build);
				else Debug.LogError("Level '" + pair.Key + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				pair.Value.m_done = true;
			}
		}

		// ---- coroutines ----
		private static void ResumeCoroutines(bool p_endOfFrame)
		{
			s_endPhase = p_endOfFrame;
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done) { s_coroutines.Remove(c); continue; }
				if (c.m_owner.m_destroyed) { c.Finish(); s_coroutines.Remove(c); continue; }
				bool atEnd = c.m_wait is WaitForEndOfFrame;
				if (atEnd != p_endOfFrame) continue;
				if (c.m_yieldFrame == Time.frameCount && (!atEnd || c.m_yieldAtEnd)) continue;
				if (!Ready(c)) continue;
				Advance(c);
			}
			s_endPhase = false;
		}

		private static bool Ready(Coroutine p_c)
		{
			object w = p_c.m_wait;
			if (w is WaitForSeconds) return Time.s_time >= p_c.m_resumeAt;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			return true;
		}

		// Runs the routine up to its next yield.
		internal static void Advance(Coroutine p_c)
		{
			while (!p_c.m_done && p_c.m_stack.Count > 0)
			{
				IEnumerator top = p_c.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { p_c.Finish(); ReportException(e); return; }
				if (p_c.m_done) return;
				if (!moved) { p_c.m_stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator) { p_c.m_stack.Push((IEnumerator)cur); continue; }
				if (cur is Coroutine && ((Coroutine)cur).m_done) continue;
				p_c.m_wait = cur;
				p_c.m_yieldFrame = Time.frameCount;
				p_c.m_yieldAtEnd = s_endPhase;
				if (cur is WaitForSeconds) p_c.m_resumeAt = Time.s_time + ((WaitForSeconds)cur).m_seconds;
				return;
			}
			p_c.Finish();
		}
		private static bool s_endPhase;

		// ---- callbacks by name ----
		private static Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo FindMethod(Type p_type, string p_name, int p_argc)
		{
			(Type, string, int) key = (p_type, p_name, p_argc);
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found)) return found;
			MethodInfo fallback = null;
			for (Type t = p_type; t != null && found == null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != p_name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == p_argc) { found = m; break; }
					if (n == 0 && fallback == null) fallback = m;
				}
			found = found ?? fallback;
			s_methods[key] = found;
			return found;
		}

		internal static object Invoke(object p_target, MethodInfo p_method, object p_arg)
		{
			try { return p_method.Invoke(p_target, p_method.GetParameters().Length == 0 ? null : new object[] { p_arg }); }
			catch (TargetInvocationException e) { ReportException(e.InnerException); }
			catch (Exception e) { ReportException(e); }
			return null;
		}

		// Calls a method by name (any access, inherited too); an IEnumerator result runs as a coroutine. True when one was found.
		internal static bool CallMessage(Component p_target, string p_name, object p_arg, bool p_hasArg)
		{
			MethodInfo m = FindMethod(p_target.GetType(), p_name, p_hasArg ? 1 : 0);
			if (m == null) return false;
			// Any message that returns an IEnumerator is started as a coroutine here, Update and
			// the like included, while Unity runs only certain messages, such as Start, as
			// coroutines.
			IEnumerator e = Invoke(p_target, m, p_arg) as IEnumerator;
			if (e != null && p_target is MonoBehaviour) ((MonoBehaviour)p_target).StartCoroutine(e);
			return true;
		}

		internal static void Guard(Action p_action)
		{
			try { p_action(); }
			catch (Exception e) { ReportException(e); }
		}

		private static Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		internal static Type FindType(string p_name)
		{
			Type found;
			if (s_types.TryGetValue(p_name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == p_name || t.FullName == p_name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			return s_types[p_name] = found;
		}

		// ---- objects ----
		internal static List<GameObject> AllObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (Component c in s_components) if (c is Transform) list.Add(c.gameObject);
			return list;
		}
		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in AllObjects()) if (go.IsLive) yield return go;
		}

		public static void SendApplicationPause(bool p_paused) { SendToAll("OnApplicationPause", p_paused, true); }
		internal static void SendToAll(string p_message, object p_arg, bool p_hasArg)
		{
			foreach (Component c in s_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed && c.gameObject.IsLive) CallMessage(c, p_message, p_arg, p_hasArg);
		}

		// Tears everything down: objects (with OnDisable/OnDestroy), time, PlayerPrefs (saved first), input, scenes, quit flag, logs of exceptions.
		public static void Reset()
		{
			foreach (GameObject go in AllObjects()) if (!go.m_destroyed && go.transform.m_parent == null) go.DestroyNow();
			PlayerPrefs.Flush();
			s_components.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_pendingDestroy.Clear();
			s_delayedDestroy.Clear();
			s_pendingAdditive.Clear();
			s_pendingLevel = null;
			s_scenes.Clear();
			s_fixedAccumulator = 0f;
			s_endPhase = false;
			Time.Reset();
			Input.Reset();
			Physics2D.Reset();
			Resources.Reset();
			Random.Reset();
			QuitRequested = false;
			LastOpenedURL = null;
			Exceptions.Clear();
		}
	}
}
