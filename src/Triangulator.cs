/*
 * Triangulates a simple 2D polygon by ear clipping and returns vertex indices in groups of three.
 * Area picks the winding so that the working index ring V always runs counter-clockwise.
 * Triangulate walks V looking for ears, which Snip confirms are convex and contain no other vertex
 * (checked with InsideTriangle). It records each ear and removes its middle vertex until only
 * three remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class Triangulator 
{
	private List<Vector2> m_points = new List<Vector2>();
	
	public Triangulator (Vector2[] points) 
	{
		m_points = new List<Vector2>(points);
	}
	
	public int[] Triangulate() 
	{
		List<int> indices = new List<int>();
		
		int n = m_points.Count;
		if (n < 3)
			return indices.ToArray();
		
		int[] V = new int[n];
		// A positive signed area means counter-clockwise input; otherwise V is reversed, so the
		// convexity test in Snip always sees counter-clockwise order.
		if (Area() > 0) 
		{
			for (int v = 0; v < n; v++)
				V[v] = v;
		}
		else 
		{
			for (int v = 0; v < n; v++)
				V[v] = (n - 1) - v;
		}

		int nv = n;
		// count caps how many candidates may fail in a row; after 2*nv misses, e.g. on a
		// self-intersecting outline, the triangles found so far are returned without the final
		// reverse.
		int count = 2 * nv;
		int m = 0;
		for (int v=nv - 1; nv>2;) 
		{
			if ((count--) <= 0)
			{
				return indices.ToArray();
			}
			
			int u =	v;
			if (nv <= u)
			{
				u = 0;
			}
			
			v = u + 1;
			if (nv <= v)
			{
				v = 0;
			}
			
			int w = v + 1;
			if (nv <= w)
			{
				w = 0;
			}
			
			if (Snip(u,v,w,nv,V)) 
			{
				int a,b,c,s,t;
				a = V[u];
				b = V[v];
				c = V[w];
				indices.Add(a);
				indices.Add(b);
				indices.Add(c);
				m++;
				// Shifting the tail down drops V[v] while keeping the ring in order; v now names
				// the next vertex, so the search continues from there.
				for (s=v,t=v+1;t<nv;s++,t++)
				{
					V[s] = V[t];
				}
				nv--;
				count = 2 * nv;
			}
		}

		// Reversing the list flips the winding of every triangle in the output.
		indices.Reverse();
		return indices.ToArray();
	}
	
	private float Area () 
	{
		int n = m_points.Count;
		float A = 0.0f;
		// Shoelace formula, with p trailing q around the ring; the unit square
		// (0,0),(1,0),(1,1),(0,1) gives 1.
		for(int p = n - 1, q = 0; q < n; p = q++) 
		{
			Vector2 pval = m_points[p];
			Vector2 qval = m_points[q];
			A += pval.x * qval.y - qval.x * pval.y;
		}
		return (A * 0.5f);
	}
	
	private bool Snip (int u, int v, int w, int n, int[] V) 
	{
		int p;
		Vector2 A = m_points[V[u]];
		Vector2 B = m_points[V[v]];
		Vector2 C = m_points[V[w]];
		// The corner at v is rejected when the cross product of AB and AC is below epsilon,
		// meaning the turn is clockwise or straight.
		if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
			return false;

		// Any other remaining vertex inside or on the candidate triangle blocks the ear.
		for (p = 0; p < n; p++) 
		{
			if ((p == u) || (p == v) || (p == w))
				continue;
			Vector2 P = m_points[V[p]];
			if (InsideTriangle(A,B,C,P))
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// P counts as inside when it is left of or on all three edges of a counter-clockwise triangle,
	/// so points on an edge count as inside.
	/// </summary>
	private bool InsideTriangle (Vector2 A, Vector2 B, Vector2 C, Vector2 P) 
	{
		float ax, ay, bx, by, cx, cy;
		float apx, apy, bpx, bpy, cpx, cpy;
		float cCROSSap, bCROSScp, aCROSSbp;
		
		ax = C.x - B.x;
		ay = C.y - B.y;
		
		bx = A.x - C.x;
		by = A.y - C.y;
		
		cx = B.x - A.x;
		cy = B.y - A.y;
		
		apx = P.x - A.x;
		apy = P.y - A.y;
		
		bpx = P.x - B.x;
		bpy = P.y - B.y;
		
		cpx = P.x - C.x;
		cpy = P.y - C.y;
		
		aCROSSbp = ax * bpy - ay * bpx;
		cCROSSap = cx * apy - cy * apx;
		bCROSScp = bx * cpy - by * cpx;
		
		return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
	}
}
