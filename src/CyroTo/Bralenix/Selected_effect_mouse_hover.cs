/*
 * Highlights this object while the mouse points at it. Each frame a ray from the main camera
 * through the cursor decides hover. The result sets is_selected, writes an integer is_selected
 * property on the object's material, and plays the audio source on the object tagged
 * audio_selected whenever hover starts or ends.
 */
using UnityEngine;

namespace CyroTo.Bralenix
{
    public class Selected_effect_mouse_hover : MonoBehaviour
    {
        public bool is_selected = false;
        Material material;
        /// <summary>
        /// Uses the MeshRenderer if there is one, and otherwise expects a SkinnedMeshRenderer.
        /// Reading material gives this renderer its own instance, so only this object changes.
        /// </summary>
        void Start()
        {
            if(gameObject.GetComponent<MeshRenderer>() == null)
            {
                material = gameObject.GetComponent<SkinnedMeshRenderer>().material;
            }
            else
            {
                material = gameObject.GetComponent<MeshRenderer>().material;
            }
        }

        void Update()
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                // Compared by reference, so only a hit on this object selects it.
                if(hit.transform == transform)
                {
                    change_to_selected();
                }
                else
                {
                    change_to_not_selected();
                }
            }
            else
            {
                change_to_not_selected();
            }
        }

        void change_to_selected()
        {
            // The sound plays only on the transition, not on every hovered frame.
            if (is_selected == false)
            {
                is_selected = true;
                GameObject.FindGameObjectWithTag("audio_selected").GetComponent<AudioSource>().Play();
            }
            int number = material.GetInt("is_selected");
            // The shader value is written only when it differs.
            if (number != 1)
            {
                material.SetInt("is_selected", 1);
            }
        }

        void change_to_not_selected()
        {
            if (is_selected == true)
            {
                is_selected = false;
                GameObject.FindGameObjectWithTag("audio_selected").GetComponent<AudioSource>().Play();
            }
            int number = material.GetInt("is_selected");
            if (number != 0)
            {
                material.SetInt("is_selected", 0);            
            }
            
        }
    }
}
