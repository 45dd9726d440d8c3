// A small working replacement for the NGUI widgets and tweens that src/ calls (not NGUI's code).
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
	public int fontSize;
}

public class UISprite : MonoBehaviour {
	public float alpha = 1;
	public int width, height;
	// Centre and half-size of the widget, relative to itself or to another transform.
	public Bounds CalculateBounds () { return new Bounds(Vector3.zero, new Vector3(width, height, 0)); }
	public Bounds CalculateBounds (Transform relativeTo) {
		return new Bounds(relativeTo.Local(transform.position), new Vector3(width, height, 0));
	}
}

public class UIButton : MonoBehaviour {}

public class UICamera {
	public static int currentTouchID;
}

// Moves its factor toward the end of its direction over duration seconds, then disables itself.
public abstract class UITweener : MonoBehaviour {
	public float duration = 1;
	float factor, direction = 1;
	public void Play () { PlayForward(); }
	public void PlayForward () { direction = 1; enabled = true; }
	public void PlayReverse () { direction = -1; enabled = true; }
	public void ResetToBeginning () { factor = direction > 0 ? 0 : 1; }
	protected void Update () {
		factor = Mathf.Clamp(factor + direction * Time.deltaTime / duration, 0f, 1f);
		Apply(factor);
		if (factor == (direction > 0 ? 1 : 0)) enabled = false;
	}
	protected abstract void Apply (float f);
}

public class TweenPosition : UITweener {
	public Vector3 from, to;
	protected override void Apply (float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenAlpha : UITweener {
	public float from = 1, to = 1;
	protected override void Apply (float f) { GetComponent<UISprite>().alpha = from + (to - from) * f; }
}
