/*
 * Lays out ten placement points for cats across a band of the screen and tracks which ones are
 * taken. InitializeNodes must run first. It reads the camera and screen size and sets the static
 * bounds that LocationCat uses for dragging and falling.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// is not a monobehaviour script
// scripts operates between screen space and world space, with Z=0
public class LocationGrid {
	public static Vector3 UpperBound, LowerBound;
	private Vector3[] _gridNodes;
	private bool[] _freeNodes;
	public LocationGrid() {

	}
	public void InitializeNodes() {
		this._freeNodes = new bool[10];
		for(int i = 0; i < 10; i++) {
			this._freeNodes[i] = true;
		}

		this._gridNodes = new Vector3[10];
		// The bounds span 10–90% of the screen width and 25–72% of its height, turned into world
		// points with z zeroed.
		LowerBound = ServiceLocator.Instance.MainCamera.ScreenToWorldPoint (new Vector3 ((float)Screen.width * 0.1f, (float)(Screen.height / 4), 0));
		UpperBound = ServiceLocator.Instance.MainCamera.ScreenToWorldPoint (new Vector3 ((float)Screen.width * 0.9f, (float)Screen.height * 0.72f, 0));
		LowerBound.z = 0;
		UpperBound.z = 0;
		int count = 0;
		float h = (UpperBound.y - LowerBound.y) / 4;
		float w = (UpperBound.x - LowerBound.x) / 3;
		// Four rows alternate between 3 and 2 points, giving indices 0–2, 3–4, 5–7 and 8–9. Even
		// rows sit at 0.5, 1.5 and 2.5 column widths, and odd rows at 1 and 2. Each point is
		// jittered by -1, 0 or 1 tenth of a cell on each axis.
		for(int i = 0; i < 4; i++) {
			int rownums = i % 2 == 0 ? 3 : 2;
			float ws = i % 2 == 0 ? w / 2 : w;
			for(int j = 0; j < rownums; j++) {
				Vector3 position = LowerBound + new Vector3 (ws + j * w, i * h + h / 2, 0) + new Vector3 (
					UnityEngine.Random.Range (-1, 2) * w / 10, 
					UnityEngine.Random.Range (-1, 2) * h / 10, 0);
				this._gridNodes [count] = position;
				count++;
			}
		}
	}

	public void Update() {
		for (int i = 0; i < this._freeNodes.Length; i++) {
			// Debug lines show free nodes in green and taken nodes in red. Line length grows with
			// the index so nodes can be told apart.
			Debug.DrawLine (this._gridNodes [i], this._gridNodes [i] + Vector3.up * 2.0f * (1.0f + (float)i / 10), this._freeNodes [i] ? Color.green : Color.red, 0.1f);						
		}
	}

	/// <summary>
	/// The flags are rebuilt from the cats' node indices, which overrides earlier OccupyNode or
	/// LeaveNode calls. With 1–2 cats the pick is 4 or 5, with 3 cats it is 0–5, and with 4 or more
	/// it is 0–9.
	/// </summary>
	public int GetFreeNode(List<LocationCat> cats) {
		for(int i = 0; i < this._freeNodes.Length; i++) {
			this._freeNodes[i] = true;
		}
		for(int i = 0; i < cats.Count; i++) {
			int nodeIndex = cats[i].GetNodeIndex();
			if(nodeIndex == -1) {
				continue;
			}
			this._freeNodes[nodeIndex] = false;
		}

		int nodeUpperBound = this._gridNodes.Length - (cats.Count < 4 ? 4 : 0);
		int nodeLowerBound = cats.Count <= 2 ? 4 : 0;

		int randomNodeIndex = UnityEngine.Random.Range(nodeLowerBound, nodeUpperBound);
		int foundedIndex = -1;
		if(this._freeNodes[randomNodeIndex]) {
			foundedIndex = randomNodeIndex;
		} else {
			// If the random node is taken, the search scans forward and wraps over all ten nodes,
			// ignoring the range above. It returns -1 when every node is taken.
			for(int i =0; i < this._freeNodes.Length; i++) {
				randomNodeIndex = (randomNodeIndex + 1) % this._freeNodes.Length;
				if(this._freeNodes[randomNodeIndex]) {
					foundedIndex = randomNodeIndex;
					break;
				}
			}
		}
		return foundedIndex;
	}

	public void LeaveNode(int gridIndex) {
		if(gridIndex != -1) {
			this._freeNodes[gridIndex] = true;
		}
	}

	public void OccupyNode(int gridIndex) {
		if(gridIndex >=0 && gridIndex < this._freeNodes.Length) {
			this._freeNodes[gridIndex] = false;
		}
	}

	public Vector3 GetNode(int gridIndex) {
		if(gridIndex >=0 && gridIndex < this._freeNodes.Length) {
			return this._gridNodes[gridIndex];
		}
		// An out-of-range index, including -1, yields a random node instead.
		return this._gridNodes[UnityEngine.Random.Range(0, this._gridNodes.Length)];
	}
}
