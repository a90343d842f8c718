/*
 * Keeps two materials on a persistent object and exposes the most recently awakened instance
 * through staticSelf.
 */
using UnityEngine;

public class AndroidMaterialHolder : MonoBehaviour {
	
	public Material level10Buildings = null;
	
	public Material level10BuildingsUI = null;
	
	public static AndroidMaterialHolder staticSelf = null;
	
	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(transform.gameObject);
		staticSelf = this;
	}
}
