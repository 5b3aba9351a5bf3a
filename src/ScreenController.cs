using UnityEngine;

// Base of screens whose pages a MainScreenButton opens by name.
public class ScreenController : MonoBehaviour
{
    public virtual void ShowScreen(string name)
    {
    }
}
