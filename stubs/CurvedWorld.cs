// Stand-in for the Curved World shader asset, a renderer: its components keep the bend and pivot the
// game sets, and nothing is drawn.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
	public class CurvedWorld_Controller : MonoBehaviour
	{
		public float _V_CW_Bend_X, _V_CW_Bend_Y, _V_CW_Bend_Z;
		public Transform pivotPoint;
	}

	public class CurvedWorld_EagleEye : MonoBehaviour
	{
	}
}
