using UnityEngine;
using UnityEngine.UI;

namespace cu_game03 {
	/// <summary>
	/// Empty button hook for this game.
	/// </summary>
	public class btn_ok03 : MonoBehaviour {

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		void OnMouseDown() {
		}
	}
}
