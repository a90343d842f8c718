// Stands in for NGUI's UIInput: a text field; keeps the text typed into it.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string value = "";
}
