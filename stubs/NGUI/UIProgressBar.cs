// Stands in for NGUI's UIProgressBar: a bar the game fills through its own sprites.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
}
