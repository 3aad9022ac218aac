/*
 * Empty behaviour: its Start, Update and mouse-down handlers do nothing.
 */
using UnityEngine;

namespace cu_game02
{
    public class btn_ok02 : MonoBehaviour
    {
        void Start()
        {
        }
        void Update()
        {
        }

        void OnMouseDown()
        {
        }
    }
}
