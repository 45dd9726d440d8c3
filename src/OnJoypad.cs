/*
 * Drives an NGUI joystick knob that is a child of a pad sprite. The knob moves along one axis,
 * within limits taken from the two sprites' bounds. Touch drags go through OnDrag and the keyboard
 * axes through Keyboard, and both move the knob and set dXY, the value JCar reads. On release,
 * AnimateBack tweens the knob to its start position, fades the pad back and resets dXY to 0.
 */
using UnityEngine;
 
//! A more refined version of drag on screen. Would work nicely for moving a character on screen.
//! Attach it to a much smaller collider, on a sprite for instance.
public class OnJoypad : MonoBehaviour 
{
	protected UISprite pad;
	protected TweenPosition tS;
	protected TweenAlpha tA;
	public enum JoystickAxis { Horizontal, Vertical };
    public UILabel text;
	protected Bounds bS = new Bounds();
	protected Bounds bP = new Bounds();
	public float dXY;
	public JoystickAxis axis = JoystickAxis.Vertical;
    protected bool isPressed;
    protected Vector3 center = Vector3.zero;
    protected Vector3 min = Vector3.zero;
    protected Vector3 max = Vector3.zero;
    protected int touchID = int.MinValue;
    protected Vector3 absoluteDrag = Vector3.zero;
 
	void Start () {

        UISprite btn = gameObject.GetComponent<UISprite>();
		print ("sprite captured");
        pad = transform.parent.gameObject.GetComponent<UISprite>();

        if (pad)
        {
		print ("parent captured");
            bS = btn.CalculateBounds(transform.parent);
            bP = pad.CalculateBounds();
			print(bS+", "+bP);
            center = btn.transform.localPosition;
            if (axis == JoystickAxis.Horizontal)
            {
                // The knob may move from its start position by the pad's extent less half of its
                // own extent, along the chosen axis only. The other axis stays fixed. Without a
                // pad, min and max stay zero.
                min = new Vector3(transform.localPosition.x - (bP.extents.x - bS.extents.x / 2), transform.localPosition.y, 0);
                max = new Vector3(bP.extents.x - bS.extents.x / 2 + transform.localPosition.x, transform.localPosition.y, 0);
            }
            else
            {
                min = new Vector3(transform.localPosition.x, transform.localPosition.y - (bP.extents.y - bS.extents.y / 2), 0);
                max = new Vector3(transform.localPosition.x, bP.extents.y - bS.extents.y / 2 + transform.localPosition.y, 0);
            }
		}
		tS = gameObject.AddComponent<TweenPosition>();
        tA = (pad ? pad.gameObject : gameObject).AddComponent<TweenAlpha>();
        tA.enabled = false;
        tA.from = 1f;
        // On press, the pad fades from full alpha to 75/255.
        tA.to = 75.0f / 255.0f;
    }
 
    void OnEnable()
    {
        // OnEnable runs before Start on first activation, when the tweens do not exist yet, so the
        // exception from AnimateBack is caught.
        try
        {
            AnimateBack();
        }
        catch
        {
        }
    }
 
	void Update () {
        Keyboard();
		if(text)
		text.text = touchID==int.MinValue?"No Touch":touchID+"\n"+dXY;
	}
 
    void Keyboard()
    {
        float x = Input.GetAxis("Horizontal");
        float y = Input.GetAxis("Vertical");
        Vector2 delta = new Vector2(x, y);
        // Keys move the knob by the raw axis value each frame, and they set dXY only while no
        // touch is held.
        if (((axis == JoystickAxis.Horizontal) && x != 0) || ((axis == JoystickAxis.Vertical) && y != 0))
        {
            drag(delta);
            if (!isPressed)
            {
                dXY = ((axis == JoystickAxis.Horizontal) ? x : y);
            }
        }
        else if (!tS.enabled && !isPressed)
        {
            AnimateBack();
        }
    }
    public void OnPress(bool isDown)
    {
        isPressed = isDown;
        if (isDown)
        {
            tA.enabled = true;
            tA.PlayForward();
			print(axis+" pressed");
            // touchID is shown in the debug label until release resets it.
            touchID = UICamera.currentTouchID;
        }
        else
        {
			print(axis+" released");
            AnimateBack();
        }
    }
 
    public void OnDrag(Vector2 delta)
    {
        absoluteDrag = this.transform.localPosition + new Vector3(delta.x,delta.y);
        // The clamped position, normalized, is projected onto the direction of max. For a vertical
        // knob at x 0 dragged to y 10, this gives (0,1)·(0,1) = 1, so dXY follows direction rather
        // than distance.
        dXY = Vector3.Dot(new Vector3(Mathf.Clamp(absoluteDrag.x, min.x, max.x), Mathf.Clamp(absoluteDrag.y, min.y, max.y)).normalized, max.normalized);
        drag(delta);
    }
 
    void drag(Vector2 delta)
    {
        // Disabling the position tween stops any return animation so it doesn't fight the drag.
        tS.enabled = false;
        gameObject.transform.localPosition = new Vector3(
            Mathf.Clamp(transform.localPosition.x + delta.x, min.x, max.x),
            Mathf.Clamp(transform.localPosition.y + delta.y, min.y, max.y),
            0
        );
    }
 
    void AnimateBack()
    {
        tA.enabled = true;
        tA.PlayReverse();
        dXY = 0;
        touchID = int.MinValue;
        tS.enabled = true;
        // The tween starts from wherever the knob is now, so a release mid-drag still glides back
        // to center.
        tS.from = gameObject.transform.localPosition;
        tS.to = center;
        tS.ResetToBeginning();
        tS.Play();
    }
}
