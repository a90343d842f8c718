using UnityEngine;

/*
 * The spinning indicator shown while the game waits for content from the server.
 */
public class NetContentLoadAnimation : MonoBehaviour
{
	public float rotationSpeed = 200f;

	public void ShowIfHidden()
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
	}

	public void HideIfVisible()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		transform.Rotate(0f, 0f, -rotationSpeed * Time.deltaTime);
	}
}
