// Stand-in for the NGUI UI library: only the members the game's scripts call.
// Widgets hold what the screen would draw (text, colour, size); nothing is rendered.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, TopRight, Center }

    public Color color = new Color(1f, 1f, 1f, 1f);
    public Pivot pivot = Pivot.Center;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
