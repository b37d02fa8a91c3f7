// Stand-ins for the NGUI widgets the screens use: each holds what the game sets on it. Nothing is
// drawn; a sprite's atlas entry is a blank sprite.
using UnityEngine;

public class UIAtlas
{
	public class Sprite
	{
		public Rect inner;
	}
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	public string text = string.Empty;
	public Effect effectStyle;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;

	public UIAtlas.Sprite GetAtlasSprite()
	{
		return new UIAtlas.Sprite();
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISlider : MonoBehaviour
{
	public float sliderValue;
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

// A blank atlas has no frames, so an animation is never playing.
public class UISpriteAnimation : MonoBehaviour
{
	public bool isPlaying { get { return false; } }
}

// Lays the active children out in one column, in their order.
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 100f;

	public void Reposition()
	{
		int row = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) t.localPosition = new Vector3(0, -cellHeight * row++, 0);
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	public bool disableDragIfFits;
}
