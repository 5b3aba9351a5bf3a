// Stand-in for the Energy Bar Toolkit asset: the game only keeps references to these bars.
using UnityEngine;

namespace EnergyBarToolkit
{
    public class FilledRendererUGUI : MonoBehaviour
    {
    }
}
