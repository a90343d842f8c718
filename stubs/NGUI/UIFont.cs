// Stands in for NGUI's UIFont: a bitmap font that a UILabel can use (no glyph data).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
