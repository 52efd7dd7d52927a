using UnityEngine;

public class CourtDimensions{
	public static float serviceLineDistance = 2.95f; // from net to service line
	public static float baseLineDistance = 5.8f; // from net to base line
	public static float singlesLineHalfWidth = 3.2f; // from court center to singles line, abs
	/// <summary>
	/// The 2D values are in sprite-scene units. The 3D values above them are in world units.
	/// </summary>
	public static float serviceLineDistance2D = 6.2f; // from net to service line
	public static float baseLineDistance2D = 12.2f; // from net to base line
	public static float singlesLineHalfWidth2D = 5.2f; // from court center to singles line, abs
}
