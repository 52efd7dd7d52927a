// Replacement for the UIToolkit sprite-UI library: toolkits keep their sprites, buttons and texts;
// positions are screen pixels, x from the left and y downward from the top, held as (x, -y, depth).
// Art is missing, so every image is a blank placeholder of one size.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIToolkit : MonoBehaviour
{
	public static float imageWidth = 128;
	public static float imageHeight = 64;
	static List<UIObject> created = new List<UIObject> ();
	static int handledFrame = -1;

	public UISprite addSprite (string image, int x, int y, int depth)
	{
		return new UISprite (this, image, x, y, depth);
	}

	internal static void add (UIObject element)
	{
		created.Add (element);
	}

	/// <summary>
	/// The visible elements of the loaded level's toolkits, in the order they were made.
	/// </summary>
	public static List<UIObject> visibleElements ()
	{
		List<UIToolkit> live = Engine.componentsOf<UIToolkit> ();
		List<UIObject> shown = new List<UIObject> ();
		created.RemoveAll (delegate (UIObject e) { return !live.Contains (e.toolkit); });
		for (int i = 0; i < created.Count; i++) {
			if (!created [i].hidden) shown.Add (created [i]);
		}
		return shown;
	}

	/// <summary>
	/// The frontmost visible button under a screen point (origin bottom left, as touches give it);
	/// a lower depth is nearer, and of equal depths the later made.
	/// </summary>
	public static UIButton buttonAt (Vector2 point)
	{
		UIButton front = null;
		foreach (UIObject e in visibleElements ()) {
			UIButton b = e as UIButton;
			if (b != null && b.contains (point.x, Screen.height - point.y) && (front == null || b.position.z <= front.position.z)) front = b;
		}
		return front;
	}

	/// <summary>
	/// Once a frame, for all toolkits: a touch that ends on a button raises its onTouchUpInside.
	/// </summary>
	void Update ()
	{
		if (handledFrame == Time.frameCount) return;
		handledFrame = Time.frameCount;
		for (int i = 0; i < Input.touchCount; i++) {
			Touch t = Input.GetTouch (i);
			if (t.phase != TouchPhase.Ended) continue;
			UIButton b = buttonAt (t.position);
			if (b != null) b.touchUpInside ();
		}
	}
}

/// <summary>
/// What sprites, texts and layouts share: a place on the screen, a size and hiding.
/// </summary>
public class UIObject
{
	internal UIToolkit toolkit;
	protected Vector3 place;
	protected bool isHidden;

	public virtual Vector3 position {
		get { return place; }
		set { place = value; }
	}

	public virtual bool hidden {
		get { return isHidden; }
		set { isHidden = value; }
	}

	public virtual float width { get { return 0; } }
	public virtual float height { get { return 0; } }

	internal bool contains (float x, float yFromTop)
	{
		return x >= position.x && x < position.x + width && yFromTop >= -position.y && yFromTop < -position.y + height;
	}

	public virtual void positionCenter ()
	{
		position = new Vector3 ((Screen.width - width) / 2, -(Screen.height - height) / 2, place.z);
	}

	public void positionFromTopLeft (float fromTop, float fromLeft)
	{
		position = new Vector3 (fromLeft * Screen.width, -fromTop * Screen.height, place.z);
	}

	public void positionFromBottomLeft (float fromBottom, float fromLeft)
	{
		position = new Vector3 (fromLeft * Screen.width, -(Screen.height * (1 - fromBottom) - height), place.z);
	}

	public void positionFromBottomRight (float fromBottom, float fromRight)
	{
		position = new Vector3 (Screen.width * (1 - fromRight) - width, -(Screen.height * (1 - fromBottom) - height), place.z);
	}
}

public class UISprite : UIObject
{
	public string image;
	public object userData;
	float spriteWidth = UIToolkit.imageWidth;
	float spriteHeight = UIToolkit.imageHeight;

	public UISprite (UIToolkit toolkit, string image, int x, int y, int depth)
	{
		this.toolkit = toolkit;
		this.image = image;
		place = new Vector3 (x, -y, depth);
		UIToolkit.add (this);
	}

	public override float width { get { return spriteWidth; } }
	public override float height { get { return spriteHeight; } }

	public void setSize (float width, float height)
	{
		spriteWidth = width;
		spriteHeight = height;
	}
}

public class UIButton : UISprite
{
	public event Action<UIButton> onTouchUpInside;

	UIButton (UIToolkit toolkit, string image, int x, int y, int depth) : base (toolkit, image, x, y, depth)
	{
	}

	/// <summary>
	/// The highlighted image is not drawn: a blank placeholder looks the same pressed.
	/// </summary>
	public static UIButton create (UIToolkit toolkit, string image, string highlightedImage, int x, int y, int depth)
	{
		return new UIButton (toolkit, image, x, y, depth);
	}

	public static UIButton create (UIToolkit toolkit, string image, string highlightedImage, int x, int y)
	{
		return create (toolkit, image, highlightedImage, x, y, 1);
	}

	internal void touchUpInside ()
	{
		if (onTouchUpInside != null) onTouchUpInside (this);
	}
}

/// <summary>
/// A font: its texts are 16 pixels a character wide and 32 a line high, times their scale.
/// </summary>
public class UIText
{
	UIToolkit toolkit;

	public UIText (UIToolkit toolkit, string fontName, string textureName)
	{
		this.toolkit = toolkit;
	}

	public UITextInstance addTextInstance (string text, float x, float y, float scale, int depth)
	{
		UITextInstance t = new UITextInstance ();
		t.toolkit = toolkit;
		t.text = text;
		t.scale = scale;
		t.position = new Vector3 (x, -y, depth);
		UIToolkit.add (t);
		return t;
	}

	public UITextInstance addTextInstance (string text, float x, float y)
	{
		return addTextInstance (text, x, y, 1, 1);
	}
}

public class UITextInstance : UIObject
{
	public string text;
	public float scale = 1;

	public override float width {
		get {
			int longest = 0;
			foreach (string line in text.Split ('\n')) {
				if (line.Length > longest) longest = line.Length;
			}
			return longest * 16 * scale;
		}
	}

	public override float height { get { return text.Split ('\n').Length * 32 * scale; } }
}

/// <summary>
/// Places its children from its position, left to right or top to bottom, with the spacing
/// between them; hiding it hides them all.
/// </summary>
public class UILayout : UIObject
{
	List<UISprite> children = new List<UISprite> ();
	int spacing;
	bool vertical;

	protected UILayout (int spacing, bool vertical)
	{
		this.spacing = spacing;
		this.vertical = vertical;
	}

	public void addChild (params UISprite[] sprites)
	{
		children.AddRange (sprites);
		layOut ();
	}

	public override Vector3 position {
		get { return place; }
		set {
			place = value;
			layOut ();
		}
	}

	public override bool hidden {
		set {
			isHidden = value;
			for (int i = 0; i < children.Count; i++) {
				children [i].hidden = value;
			}
		}
	}

	public override float width { get { return extent (true); } }
	public override float height { get { return extent (false); } }

	/// <summary>
	/// Puts the layout's origin at the centre of the screen.
	/// </summary>
	public override void positionCenter ()
	{
		position = new Vector3 (Screen.width / 2, -Screen.height / 2, place.z);
	}

	float extent (bool across)
	{
		float total = 0;
		for (int i = 0; i < children.Count; i++) {
			float size = across ? children [i].width : children [i].height;
			if (across != vertical) {
				total += size + (i > 0 ? spacing : 0);
			} else if (size > total) {
				total = size;
			}
		}
		return total;
	}

	void layOut ()
	{
		float along = 0;
		for (int i = 0; i < children.Count; i++) {
			UISprite c = children [i];
			if (vertical) {
				c.position = new Vector3 (place.x, place.y - along, c.position.z);
				along += c.height + spacing;
			} else {
				c.position = new Vector3 (place.x + along, place.y, c.position.z);
				along += c.width + spacing;
			}
		}
	}
}

public class UIHorizontalLayout : UILayout
{
	public UIHorizontalLayout (int spacing) : base (spacing, false)
	{
	}
}

public class UIVerticalLayout : UILayout
{
	public UIVerticalLayout (int spacing) : base (spacing, true)
	{
	}
}
