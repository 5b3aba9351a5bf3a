// Stand-in for the NGUI UI library: only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>Run by a click (the start executes it with EventDelegate.Execute).</summary>
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public Color defaultColor = new Color(1f, 1f, 1f, 1f);
    public Color hover = new Color(1f, 1f, 1f, 1f);
    public Color pressed = new Color(1f, 1f, 1f, 1f);
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    /// <summary>Gives the button's widget (on this object, else its "Background" child) the normal or disabled colour.</summary>
    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w == null)
        {
            Transform bg = transform.Find("Background");
            if (bg != null) w = bg.GetComponent<UIWidget>();
        }
        if (w != null) w.color = shouldBeEnabled ? defaultColor : disabledColor;
    }
}

public class UISlider : MonoBehaviour
{
    /// <summary>Run whenever value changes.</summary>
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public int numberOfSteps;

    float mValue = 1f;
    bool mNotifying;

    /// <summary>Clamped to 0..1 and, with more than one step, snapped to the nearest step.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            if (v == mValue) return;
            mValue = v;
            if (mNotifying) return;
            mNotifying = true;
            try { EventDelegate.Execute(onChange); }
            finally { mNotifying = false; }
        }
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    /// <summary>Set to lay the children out on the next Update.</summary>
    public bool repositionNow;

    /// <summary>Places the active children one cell apart, in child order, in a row.</summary>
    public void Reposition()
    {
        int n = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            float z = t.localPosition.z;
            t.localPosition = new Vector3(cellWidth * n, 0f, z);
            n++;
        }
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
    /// <summary>Clip area: centre x, y, width, height.</summary>
    public Vector4 clipRange;
}

public class UIDraggablePanel : MonoBehaviour
{
    /// <summary>Scrolls back to the start; nothing is drawn, so there is no scroll offset to undo.</summary>
    public void ResetPosition()
    {
    }
}

public class UITextList : MonoBehaviour
{
}

public static class NGUITools
{
    /// <summary>Detaches the object and destroys it at the end of the frame.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }
}
