/*
 * Turns a list of lightning segments into a flat, filled mesh on this GameObject. DoMesh builds an
 * outline polygon from the segment start points, shifted half a thickness below and above in y. It
 * triangulates that outline with Triangulator and replaces any existing MeshFilter and
 * MeshRenderer with new ones that hold the mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class PolygonTester : MonoBehaviour 
{
	/// <summary>
	/// Full height of the strip in y; the outline sits 0.1 below and 0.1 above each point.
	/// </summary>
	private float thickness = 0.2f;

	/// <summary>
	/// Mesh made by the last call to DoMesh, destroyed when the next one replaces it.
	/// </summary>
	private Mesh builtMesh;

	void Start () 
	{
		Vector2[] points = new Vector2[4] 
		{
			new Vector2(0,0),
			new Vector2(0,50),
			new Vector2(50,100),
			new Vector2(50,50)
		};
	}

	public void DoMesh(List<LightningBolt.Segment> lightningBolt) 
	{
		// Existing components are destroyed immediately rather than at the end of the frame, so
		// the ones added below are the only ones.
		if (gameObject.GetComponent<MeshFilter>())
		{
			DestroyImmediate(gameObject.GetComponent<MeshFilter>());
		}
		if (gameObject.GetComponent<MeshRenderer>())
		{
			DestroyImmediate(gameObject.GetComponent<MeshRenderer>());
		}

		// The outline runs along the lower edge forward, across the last end point, then back
		// along the upper edge, giving 2n+2 points; e.g. 3 segments give 8. The list must hold at
		// least one segment, because the last one is read.
		Vector2[] points = new Vector2[(lightningBolt.Count * 2) + 2];
		for (int i=0; i<lightningBolt.Count; i++)
		{
			points[i] = new Vector2(lightningBolt[i].startPoint.x, lightningBolt[i].startPoint.y - (thickness * 0.5f));
		}

		points[lightningBolt.Count] = new Vector2(lightningBolt[lightningBolt.Count-1].endPoint.x, lightningBolt[lightningBolt.Count-1].endPoint.y - (thickness * 0.5f));
		points[lightningBolt.Count+1] = new Vector2(lightningBolt[lightningBolt.Count-1].endPoint.x, lightningBolt[lightningBolt.Count-1].endPoint.y + (thickness * 0.5f));

		int pos = lightningBolt.Count - 1;
		// Fills slots n+2 to 2n+1 with start points n-1 down to 0.
		for (int i=(lightningBolt.Count + 2); i<points.Length; i++)
		{
			points[i] = new Vector2(lightningBolt[pos].startPoint.x, lightningBolt[pos].startPoint.y + (thickness * 0.5f));
			pos--;
		}

		Triangulator tr = new Triangulator(points);
		int[] indices = tr.Triangulate();
		Vector3[] vertices = new Vector3[points.Length];
		for (int i=0; i<vertices.Length; i++) 
		{
			// All vertices lie in the z = 0 plane.
			vertices[i] = new Vector3(points[i].x, points[i].y, 0);
		}

		if (builtMesh != null)
		{
			Destroy(builtMesh);
		}
		Mesh lightningMesh = new Mesh();
		builtMesh = lightningMesh;
		lightningMesh.vertices = vertices;
		lightningMesh.triangles = indices;
		lightningMesh.RecalculateNormals();
		lightningMesh.RecalculateBounds();

		gameObject.AddComponent(typeof(MeshRenderer));
		MeshFilter filter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;

		if (filter != null) 
		{
			filter.mesh = lightningMesh;
		}
	}
}
