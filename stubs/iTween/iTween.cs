// Stands in for the iTween plug-in: MoveTo, MoveAdd, MoveBy, RotateTo, RotateAdd, ScaleTo and Hash. Each tween is an iTween script on
// its target, stepped linearly by its Update over the frames of the engine; time 0 is at once. A new tween of the same kind (move,
// rotate, scale) on an object ends the one running there.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	string kind;
	bool add;	// value is an amount added in the object's own space, else the end value
	Vector3 from;
	Vector3 value;
	float time;
	float elapsed;

	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) {
		Launch(target, "move", false, position, time);
	}

	public static void MoveAdd(GameObject target, Vector3 amount, float time) {
		Launch(target, "move", true, amount, time);
	}

	public static void MoveBy(GameObject target, Hashtable args) {
		Vector3 amount = new Vector3(Arg(args, "x", 0f), Arg(args, "y", 0f), Arg(args, "z", 0f));
		Launch(target, "move", true, amount, Arg(args, "time", 1f));
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time) {
		Launch(target, "rotate", false, rotation, time);
	}

	public static void RotateAdd(GameObject target, Vector3 amount, float time) {
		Launch(target, "rotate", true, amount, time);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) {
		Launch(target, "scale", false, scale, time);
	}

	static float Arg(Hashtable args, string key, float missing) {
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : missing;
	}

	static void Launch(GameObject target, string kind, bool add, Vector3 value, float time) {
		foreach (iTween running in target.GetComponents<iTween>())
			if (running.kind == kind && running.enabled) {
				running.enabled = false;
				Destroy(running);
			}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.add = add;
		tween.time = time;
		Transform t = target.transform;
		tween.from = kind == "move" ? t.position : kind == "rotate" ? t.eulerAngles : t.localScale;
		if (kind == "rotate" && !add)	// the shorter way round on each axis
			value = tween.from + new Vector3(Shortest(value.x - tween.from.x), Shortest(value.y - tween.from.y), Shortest(value.z - tween.from.z));
		tween.value = value;
		if (time <= 0f)
			tween.Advance(0f);
	}

	static float Shortest(float degrees) {
		degrees %= 360f;
		return degrees > 180f ? degrees - 360f : degrees < -180f ? degrees + 360f : degrees;
	}

	void Update() {
		Advance(Time.deltaTime);
	}

	void Advance(float deltaTime) {
		float before = time > 0f ? elapsed / time : 0f;
		elapsed += deltaTime;
		float now = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
		if (kind == "move")
			transform.position = add ? transform.position + transform.rotation * (value * (now - before)) : Vector3.Lerp(from, value, now);
		else if (kind == "rotate" && add)
			transform.localRotation = transform.localRotation * Quaternion.Euler(value * (now - before));
		else if (kind == "rotate")
			transform.eulerAngles = Vector3.Lerp(from, value, now);
		else
			transform.localScale = Vector3.Lerp(from, value, now);
		if (now >= 1f) {
			enabled = false;
			Destroy(this);
		}
	}
}
