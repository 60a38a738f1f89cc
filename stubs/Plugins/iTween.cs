// Stand-in for iTween, the tweening library. Hash builds the argument table; each tween call adds
// an iTween component to its target, which animates in Update and destroys itself at the end.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutCubic, easeOutQuint, easeInExpo, easeOutExpo, easeInBack, easeOutBack, easeOutBounce, easeOutElastic }
	public enum LoopType { none, pingPong }

	// "move", "moveby", "scale", "rotate", "shake" (scale) or "value".
	public string type;
	public float time = 1f, delay;
	public EaseType easeType = EaseType.easeOutExpo;
	public LoopType loopType = LoopType.none;
	public bool isLocal;

	Hashtable args;
	Vector3 start, end;
	Vector3[] path;
	bool endSet, started, done, reverse;
	float elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", false); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", true); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "moveby", false); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", false); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "scale", true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", false); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, "shake", false); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", false); }

	static void Launch(GameObject target, Hashtable args, string type, bool from)
	{
		// Keys are read case-insensitively: "Time" and "time" are the same key.
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args)
			a[e.Key.ToString().ToLowerInvariant()] = e.Value;

		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = a;
		if (a.Contains("time")) tween.time = ToFloat(a["time"]);
		if (a.Contains("delay")) tween.delay = ToFloat(a["delay"]);
		if (a.Contains("easetype")) tween.easeType = (EaseType)ToEnum(typeof(EaseType), a["easetype"]);
		if (a.Contains("looptype")) tween.loopType = (LoopType)ToEnum(typeof(LoopType), a["looptype"]);
		tween.isLocal = true.Equals(a["islocal"]);

		// MoveFrom/ScaleFrom: jump to the given values now and tween back to where the object was.
		if (from)
		{
			Vector3 now = tween.Get();
			tween.Set(tween.Given(now, type == "move" ? "position" : "scale"));
			tween.end = now;
			tween.endSet = true;
		}
	}

	static float ToFloat(object o) { return System.Convert.ToSingle(o); }

	static object ToEnum(System.Type enumType, object o)
	{
		return o is string ? System.Enum.Parse(enumType, (string)o, true) : o;
	}

	Vector3 Get()
	{
		if (type == "scale" || type == "shake") return transform.localScale;
		if (type == "rotate") return isLocal ? transform.localEulerAngles : transform.eulerAngles;
		return isLocal ? transform.localPosition : transform.position;
	}

	void Set(Vector3 v)
	{
		if (type == "scale" || type == "shake") transform.localScale = v;
		else if (type == "rotate") { if (isLocal) transform.localEulerAngles = v; else transform.eulerAngles = v; }
		else if (isLocal) transform.localPosition = v;
		else transform.position = v;
	}

	// The Vector3 under key, else v with the x, y, z keys that are given.
	Vector3 Given(Vector3 v, string key)
	{
		if (args[key] is Vector3) return (Vector3)args[key];
		if (args.Contains("x")) v.x = ToFloat(args["x"]);
		if (args.Contains("y")) v.y = ToFloat(args["y"]);
		if (args.Contains("z")) v.z = ToFloat(args["z"]);
		return v;
	}

	void Begin()
	{
		started = true;
		// A newer tween of the same kind takes over from one already running on the object, unless
		// it is the same tween again (one called every frame): then the newer one gives way.
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && other.started && !other.done && other.type == type)
			{
				if (type != "value" && Same(other.args, args))
				{
					done = true;
					Destroy(this);
					return;
				}
				other.done = true;
				Destroy(other);
			}
		}
		if (type == "value") return;
		start = Get();
		path = args["path"] as Vector3[];
		if (endSet) return;
		if (type == "move") end = Given(start, "position");
		else if (type == "moveby") end = start + Given(Vector3.zero, "amount");
		else if (type == "scale") end = Given(start, "scale");
		else if (type == "shake") end = Given(Vector3.zero, "amount");
		else if (type == "rotate")
		{
			// Each angle turns the short way round.
			end = Given(start, "rotation");
			end = new Vector3(start.x + ShortAngle(end.x - start.x), start.y + ShortAngle(end.y - start.y), start.z + ShortAngle(end.z - start.z));
		}
	}

	static bool Same(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in b)
			if (!a.Contains(e.Key) || !Equals(a[e.Key], e.Value)) return false;
		return true;
	}

	static float ShortAngle(float d)
	{
		return d - 360f * (float)System.Math.Floor((d + 180f) / 360f);
	}

	void Update()
	{
		if (done) return;
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started) Begin();
		if (done) return;

		elapsed += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Step(reverse ? 1f - p : p);
		if (p < 1f) return;

		if (loopType == LoopType.none)
		{
			Complete();
			return;
		}
		elapsed = 0f;
		if (loopType == LoopType.pingPong) reverse = !reverse;
	}

	void Step(float p)
	{
		float e = Ease(easeType, p);
		if (type == "value")
		{
			if (args.Contains("onupdate"))
			{
				GameObject target = args["onupdatetarget"] as GameObject;
				if (target == null) target = gameObject;
				target.SendMessage((string)args["onupdate"], Lerp(args["from"], args["to"], e), SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (type == "shake")
		{
			float left = 1f - p;
			Set(p >= 1f ? start : start + new Vector3(Random.Range(-1f, 1f) * end.x, Random.Range(-1f, 1f) * end.y, Random.Range(-1f, 1f) * end.z) * left);
		}
		else if (path != null && path.Length > 0) Set(OnPath(path, e));
		else Set(start + (end - start) * e);
	}

	void Complete()
	{
		done = true;
		Destroy(this);
		if (!args.Contains("oncomplete")) return;
		GameObject target = args["oncompletetarget"] as GameObject;
		if (target == null) target = gameObject;
		if (args.Contains("oncompleteparams"))
			target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
	}

	static object Lerp(object a, object b, float t)
	{
		if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
		if (a is Vector2) return (Vector2)a + ((Vector2)b - (Vector2)a) * t;
		if (a is Color) return (Color)a + ((Color)b - (Color)a) * t;
		float fa = ToFloat(a);
		return fa + (ToFloat(b) - fa) * t;
	}

	// A Catmull-Rom curve through the nodes, t from 0 (first node) to 1 (last node).
	static Vector3 OnPath(Vector3[] nodes, float t)
	{
		int n = nodes.Length;
		if (n == 1) return nodes[0];
		float u = t * (n - 1);
		int i = Mathf.Clamp((int)System.Math.Floor(u), 0, n - 2);
		float f = u - i;
		Vector3 p0 = nodes[Mathf.Max(i - 1, 0)], p1 = nodes[i], p2 = nodes[i + 1], p3 = nodes[Mathf.Min(i + 2, n - 1)];
		return 0.5f * (2f * p1 + (p2 - p0) * f + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (f * f) + (3f * p1 - p0 - 3f * p2 + p3) * (f * f * f));
	}

	static float Ease(EaseType ease, float t)
	{
		const float s = 1.70158f;
		float u = 1f - t;
		switch (ease)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - u * u;
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
			case EaseType.easeOutCubic: return 1f - u * u * u;
			case EaseType.easeOutQuint: return 1f - u * u * u * u * u;
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)System.Math.Pow(2, 10 * (t - 1));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)System.Math.Pow(2, -10 * t);
			case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
			case EaseType.easeOutBack: return 1f - u * u * ((s + 1f) * u - s);
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return (float)(System.Math.Pow(2, -10 * t) * System.Math.Sin((t - 0.075) * 2 * System.Math.PI / 0.3)) + 1f;
		}
		return t;
	}
}
