/*
 * Once spatial partitioning finishes, replaces the grid points in a square around this object with
 * one of two reference grid points, chosen by whether each point's ground value is zero.
 */
using UnityEngine;
using System;
using Rewired;


public class RespawnDenyArea : MonoBehaviour {

	private int halfSizeInGridSpacings = 12;

	void Awake () {
		SpatialPartitioner.onPartitioningFinished += setNoSpawnArea;
	}

	private void setNoSpawnArea() {
		int[] gridCoords = new int[2];
		Vector3 storagePos = transform.position;
		SpatialPartitioner.queryGridIndex(storagePos.x, storagePos.z, ref gridCoords);

		// With 12, the square spans 25 by 25 cells; any exception, such as an index past the grid
		// edge, just skips that cell.
		for(int i = -halfSizeInGridSpacings; i <= halfSizeInGridSpacings; i++) {
			for(int j = -halfSizeInGridSpacings; j <= halfSizeInGridSpacings; j++) {
				try {
					if (SpatialPartitioner.gridPoints[gridCoords[0] + i, gridCoords[1] + j].ground == 0) {
						SpatialPartitioner.gridPoints[gridCoords[0] + i, gridCoords[1] + j] = SpatialPartitioner.referenceGridPoints[8, 0];
					} else {
						SpatialPartitioner.gridPoints[gridCoords[0] + i, gridCoords[1] + j] = SpatialPartitioner.referenceGridPoints[8, 1];
					}
				} catch (Exception) {}
			}
		}
	}
}
