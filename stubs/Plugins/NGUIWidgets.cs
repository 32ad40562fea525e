// NGUI plug-in stand-in: UIRect, UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIPanel, UIDrawCall, UIRoot, UIAnchor.
// Widgets keep their values (text, colour, size, depth); drawing is the renderer's and is not rebuilt.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
	public Transform cachedTransform { get { return transform; } }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	protected int mWidth = 100;
	protected int mHeight = 100;

	public override float alpha { get { return color.a; } set { var c = color; c.a = value; color = c; } }
	public virtual int width { get { return mWidth; } set { mWidth = Math.Max(2, value); } }
	public virtual int height { get { return mHeight; } set { mHeight = Math.Max(2, value); } }

	public Vector2 pivotOffset
	{
		get
		{
			int i = (int)pivot;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right, in local space.
	public Vector3[] localCorners
	{
		get
		{
			var po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			var c = localCorners;
			for (int i = 0; i < 4; ++i) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	public void SetDimensions(int w, int h) { width = w; height = h; }

	public void SetRect(float x, float y, float w, float h)
	{
		var po = pivotOffset;
		width = Mathf.RoundToInt(w);
		height = Mathf.RoundToInt(h);
		transform.localPosition = new Vector3(x + po.x * w, y + po.y * h, transform.localPosition.z);
	}

	/// <summary>
	/// This body is empty, so position and scale stay as they are. NGUI's widget rounds its local
	/// position to whole units and resets its scale to ±1.
	/// </summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public int fontSize = 16;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
	public int maxLineCount;
	public UnityEngine.Object ambigiousFont;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public string value { get { return text; } set { text = value; } }
	public int lineWidth { get { return width; } set { width = value; } }
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	public UIAtlas atlas;
	public string spriteName = "";
	public Type type = Type.Simple;
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, SoftClip = 3, ConstrainButDontClip = 4 }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth;
	public bool widgetsAreStatic;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	// Corners of the clip area (or the screen when not clipping), bottom-left first, clockwise.
	public Vector3[] worldCorners
	{
		get
		{
			float cx = 0f, cy = 0f, w = Screen.width, h = Screen.height;
			if (clipping != UIDrawCall.Clipping.None)
			{
				cx = baseClipRegion.x + clipOffset.x; cy = baseClipRegion.y + clipOffset.y;
				w = baseClipRegion.z; h = baseClipRegion.w;
			}
			float x0 = cx - w * 0.5f, y0 = cy - h * 0.5f, x1 = cx + w * 0.5f, y1 = cy + h * 0.5f;
			return new[] {
				transform.TransformPoint(new Vector3(x0, y0)), transform.TransformPoint(new Vector3(x0, y1)),
				transform.TransformPoint(new Vector3(x1, y1)), transform.TransformPoint(new Vector3(x1, y0)) };
		}
	}

	public void SetDirty() { }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get
		{
			// Every style but PixelPerfect gives manualHeight here, on every platform. NGUI gives
			// manualHeight for FixedSizeOnMobiles only in mobile builds; elsewhere it clamps the
			// screen height as PixelPerfect does.
			if (scalingStyle != Scaling.PixelPerfect) return manualHeight;
			return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}

	public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; } }
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;
}
