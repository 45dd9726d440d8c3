// A small working replacement for the iTween calls that src/ makes (not iTween's code): MoveTo along a
// path or to a position, once or back and forth, optionally facing its way.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum LoopType { none, pingPong }
	Vector3[] path;
	float time = 1, elapsed;
	LoopType loopType;
	bool orient;

	public static Hashtable Hash (params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo (GameObject target, Hashtable args) {
		iTween t = target.AddComponent<iTween>();
		t.path = args.ContainsKey("path") ? (Vector3[])args["path"] : new[] { target.transform.position, (Vector3)args["position"] };
		if (args.ContainsKey("time")) t.time = (float)args["time"];
		if (args.ContainsKey("loopType")) t.loopType = (LoopType)args["loopType"];
		t.orient = args.ContainsKey("orienttopath") && (bool)args["orienttopath"];
	}

	void Update () {
		elapsed += Time.deltaTime;
		float f = elapsed / time;
		if (loopType == LoopType.pingPong) f = 1 - Mathf.Abs(Mathf.Repeat(f, 2) - 1);
		else if (f >= 1) { f = 1; enabled = false; }
		Vector3 before = transform.position;
		transform.position = PointAt(f);
		if (orient && transform.position != before) transform.rotation = Quaternion.LookRotation(transform.position - before, Vector3.up);
	}

	// The point at fraction f of the path's length.
	Vector3 PointAt (float f) {
		float left = f * Enumerable.Range(1, path.Length - 1).Sum(i => Vector3.Distance(path[i - 1], path[i]));
		for (int i = 1; i < path.Length; i++) {
			float d = Vector3.Distance(path[i - 1], path[i]);
			if (left <= d && d > 0) return Vector3.Lerp(path[i - 1], path[i], left / d);
			left -= d;
		}
		return path[path.Length - 1];
	}
}

public class iTweenPath : MonoBehaviour {
	static List<iTweenPath> all = new List<iTweenPath>();
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();
	void Awake () { all.Add(this); }
	public static Vector3[] GetPath (string requestedName) {
		iTweenPath p = all.LastOrDefault(x => x && x.pathName == requestedName);
		return p ? p.nodes.ToArray() : null;
	}
}

// A named tween on its object: Play(name) runs MoveTo with its arguments.
public class iTweenEvent : MonoBehaviour {
	public string tweenName = "";
	public Hashtable args = new Hashtable();
	public void Play (string name) {
		if (name == tweenName) iTween.MoveTo(gameObject, args);
	}
}
