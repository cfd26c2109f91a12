// stand-in for NGUI, the UI toolkit (not its code): a label's text and a sprite's name, as components
public class UILabel : UnityEngine.MonoBehaviour
{
	public string text = string.Empty;
}

public class UISprite : UnityEngine.MonoBehaviour
{
	public string spriteName = string.Empty;
}
