/*
 * Tints every vertex of the mesh on the child named SpriteChild with one color and remembers that
 * color for GetColor. Setup runs once, from Start or from an earlier SetColor call, and then
 * applies originalColor, so a SetColor call made before Start still wins.
 */
using UnityEngine;
[AddComponentMenu("Jalvovik/3DSprites/NoSprite3dBlinkHelper")]
public class NoSprite3dBlinkHelper : MonoBehaviour {
	public Color originalColor = new Color(.5f,.5f,.5f,.5f);
	private Transform myTransform;

	private Transform spriteChild;
	private Mesh mesh;
	private Vector3[] vertices;
	Color[] colors;

	private bool isStarted = false;

	private Color currentColor = Color.white;
	// Use this for initialization
	void Awake () {
		myTransform = transform;
	}
	void	Start	(){
		if (isStarted == false) {
			MyStart ();
		}
	}
	void	MyStart	(){
	
		isStarted = true;
	
		if (myTransform == null) {
			myTransform = transform;
		}

		Init ();
		SetColor (originalColor);
	}
	/// <summary>
	/// Inits this instance.
	/// </summary>
	void Init () {
		spriteChild = myTransform.FindChild ("SpriteChild");
		if (spriteChild != null) {
			mesh = spriteChild.GetComponent<MeshFilter> ().mesh;
			vertices = mesh.vertices;
			// One color per vertex; the array is reused by every SetColor call, which fills it and
			// then assigns it back to the mesh.
			colors = new Color[vertices.Length];
		}
	}
	/// <summary>
	/// Sets the color.
	/// </summary>
	/// <param name="col">Col.</param>
	public	void SetColor (Color col) {

		if (isStarted == false) {
			MyStart ();
		}

		currentColor = col;

		// Without a SpriteChild, only currentColor changes and no mesh is touched.
		if (spriteChild != null) {

			for (int i = 0; i < colors.Length; i++) {
				colors [i] = currentColor;
			}

			mesh.colors = colors;
		}
	}
	/// <summary>
	/// Gets the color.
	/// </summary>
	/// <returns>The color.</returns>
	public Color GetColor () {

		return currentColor;
	}
}
