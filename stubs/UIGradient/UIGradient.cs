// Stand-in for the UI gradient mesh effect (no Unity here): holds the two gradient colours its callers set and read;
// no mesh is coloured.
using UnityEngine;

public class UIGradient : MonoBehaviour
{
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;
}
