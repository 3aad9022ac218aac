using UnityEngine;

namespace cu_game04
{
    /// <summary>
    /// Has no behaviour. A click here does nothing.
    /// </summary>
    public class btn_ok04 : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            

        }
        void OnMouseDown()
        {
           

        }
    }

}
