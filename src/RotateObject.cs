using UnityEngine;


[AddComponentMenu("Jalvovik/Misc/RotateObject")]
/// <summary>
/// Example script showing how to make an object rotate.
/// </summary>

public class RotateObject : MonoBehaviour
{
	Transform myTransform;
	public float speed = 12f;

	void Awake ()
	{
		myTransform = transform;
	}
	
	void Start(){
		if(speed > 0.0f){
			//default
			speed = 12f;
		}else{
			speed = -4f;
		}
	}

	void Update ()
	{
		myTransform.Rotate (myTransform.forward * Time.deltaTime * speed);
	}
}
