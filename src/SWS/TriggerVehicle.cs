/*
 * When a "Car"-tagged collider enters, the trigger starts aicar moving and deactivates its own
 * object, so it fires once until reactivated.
 */
using UnityEngine;

namespace SWS
{
    public class TriggerVehicle : MonoBehaviour
    {

        public minimalMove aicar;
        void OnTriggerEnter(Collider obj)
        {
            if (obj.gameObject.tag == "Car")
            {
                aicar.StartMove();
                gameObject.SetActive(false);
            }
        }
    }
}
