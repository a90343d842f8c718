/*
 * MonoBehaviour with a path string set in the inspector and an empty per-frame Update.
 */
using UnityEngine;

public class ScreenCapture : MonoBehaviour
{
	public string path;

	void Update ()
	{
	}
}
