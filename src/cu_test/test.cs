using UnityEngine;

namespace cu_test
{
	/// <summary>
	/// Spins two transforms in opposite directions.
	/// </summary>
	public class test:MonoBehaviour
	{
		public Transform t1;
		public Transform t2;

		int x = 10;

		// Use this for initialization
		void Awake ()
		{
		}

		// Update is called once per frame
		void Update ()
		{
			// The 10-degree step is per frame, not per second, so the spin speed depends on frame
			// rate.
			x += 10;
			t1.rotation = Quaternion.Euler (x, 0, 0);
			t2.rotation = Quaternion.Euler (-x, 0, 0);
		}

		void OnMouseDown ()
		{

		}

		void OnMouseUp ()
		{
		}
	}

}
