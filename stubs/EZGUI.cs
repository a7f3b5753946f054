// Stand-in for the EZ GUI sprite toolkit: sprites and texts keep the colour and text they show, a
// panel's BringIn and Dismiss show and hide its object, and a screen placement puts its object at its
// place on the screen.
using UnityEngine;

public class SpriteRoot : MonoBehaviour {
	public Color color = Color.white;

	public void SetColor(Color c) {
		color = c;
	}
}

public class PackedSprite : SpriteRoot { }

public class UIButton : SpriteRoot { }

public class SpriteText : SpriteRoot {
	public string text = "";
	public string Text { get => text; set => text = value; }
	public Color Color { get => color; set => color = value; }
}

public class UIPanel : MonoBehaviour {
	public void BringIn() => gameObject.SetActive(true);
	public void Dismiss() => gameObject.SetActive(false);
}

public class EZScreenPlacement : MonoBehaviour {
	public Vector3 screenPos;
	public void PositionOnScreen() => transform.position = screenPos;
}
