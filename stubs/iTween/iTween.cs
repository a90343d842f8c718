// Stands in for iTween: ScaleTo, MoveTo (to a position or along a path), ColorTo and ShakePosition
// add an iTween to the object; the player loop's Update moves the value from where it was at the
// tween's start to the target over "time" with the ease (a shake jolts the position by up to
// "amount", less and less, and ends where it began), then the iTween removes itself and sends
// "oncomplete" (with "oncompleteparams") to "oncompletetarget", or to its own object.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[NoPlaceholder]
public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, easeInOutQuad, linear }

	string kind;
	Hashtable args;
	float elapsed;
	Vector3 fromVector;
	Color[] fromColors;
	Renderer[] renderers;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ColorTo(GameObject target, Color color, float time) { Launch(target, "color", Hash("color", color, "time", time)); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, "shake", Hash("amount", amount, "time", time, "easetype", EaseType.linear)); }

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
	}

	bool Flag(string key) { return args[key] is bool b && b; }

	void Start()
	{
		if (kind == "scale") fromVector = transform.localScale;
		else if (kind == "move") fromVector = Flag("islocal") ? transform.localPosition : transform.position;
		else if (kind == "shake") fromVector = transform.localPosition;
		else
		{
			renderers = GetComponentsInChildren<Renderer>(true);
			fromColors = renderers.Select(r => r.material.color).ToArray();
		}
	}

	void Update()
	{
		float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(Ease(t));
		if (t < 1f) return;
		Destroy(this);
		string oncomplete = args["oncomplete"] as string;
		if (!string.IsNullOrEmpty(oncomplete))
		{
			GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
			receiver.SendMessage(oncomplete, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	float Ease(float t)
	{
		object e = args["easetype"];
		EaseType ease = e is EaseType et ? et : e is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : EaseType.easeOutExpo;
		switch (ease)
		{
			case EaseType.linear: return t;
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	void Apply(float e)
	{
		if (kind == "scale")
			transform.localScale = fromVector + ((Vector3)args["scale"] - fromVector) * e;
		else if (kind == "shake")
		{
			Vector3 a = (Vector3)args["amount"] * (1f - e);
			transform.localPosition = fromVector + new Vector3(Random.Range(-a.x, a.x), Random.Range(-a.y, a.y), Random.Range(-a.z, a.z));
		}
		else if (kind == "color")
			for (int i = 0; i < renderers.Length; ++i) renderers[i].material.color = Color.Lerp(fromColors[i], (Color)args["color"], e);
		else if (args["path"] is Vector3[] path)
		{
			transform.position = PathPoint(path, e);
			if (Flag("orienttopath") && e < 1f) transform.LookAt(PathPoint(path, Mathf.Min(1f, e + 0.01f)));
		}
		else
		{
			Vector3 p = fromVector + ((Vector3)args["position"] - fromVector) * e;
			if (Flag("islocal")) transform.localPosition = p;
			else transform.position = p;
		}
	}

	// A Catmull-Rom curve through the path's points, the ends extended by mirrored control points.
	static Vector3 PathPoint(Vector3[] path, float t)
	{
		int n = path.Length;
		if (n == 1) return path[0];
		int seg = Mathf.Min((int)(t * (n - 1)), n - 2);
		float u = t * (n - 1) - seg;
		Vector3 p0 = seg > 0 ? path[seg - 1] : 2f * path[0] - path[1];
		Vector3 p3 = seg + 2 < n ? path[seg + 2] : 2f * path[n - 1] - path[n - 2];
		Vector3 p1 = path[seg], p2 = path[seg + 1];
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u * u + (3f * p1 - p0 - 3f * p2 + p3) * u * u * u);
	}
}
