/*
 * Start takes the UIPanel on this object. Each frame, if the panel's clip width differs from
 * ScreenWidth.Current, the width is set to it and dragPanel is reset so its content fits the new
 * clip.
 */
using UnityEngine;

public class MatchClipping : MonoBehaviour
{
    public UIDraggablePanel dragPanel;

    public UIPanel panel;
    void Start()
    {
        panel = GetComponent<UIPanel>();

    }

    void Update()
    {
        Vector4 pos = panel.clipRange;
        if (pos.z != ScreenWidth.Current)
        {
            panel.clipRange = new Vector4(pos.x, pos.y, ScreenWidth.Current, pos.w);
            dragPanel.ResetPosition();
        }
    }
}
