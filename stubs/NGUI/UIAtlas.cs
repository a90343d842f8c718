// Stands in for NGUI's UIAtlas: the sprite sheet a UISprite names; keeps its material.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
}
