/*
 * When a "Car"-tagged collider enters, every gate in gates is toggled once.
 */
using UnityEngine;

public class ToggleGates : MonoBehaviour {
	public Gateentry[] gates;
	
	void OnTriggerEnter(Collider c)
	{
		if (c.gameObject.tag == "Car") {
			foreach(Gateentry gate in gates)
			{
				gate.toggleGate();
			}
		}
	}
}
