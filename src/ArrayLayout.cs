/*
 * Serializable grid of bool flags: an array of rows, three by default.
 */
using UnityEngine;

[System.Serializable]
public class ArrayLayout
{
    [System.Serializable]
	public struct rowData
    {
		public bool[] column;
	}

    public rowData[] rows = new rowData[3];
}
