using UnityEngine;

public class DisableOnTrigger : MonoBehaviour 
{
	/// <summary>
	/// Any object entering the trigger is deactivated, whatever it is.
	/// </summary>
	void OnTriggerEnter (Collider other) {
	// désactive le GameObject qui entre dans le trigger
    other.gameObject.SetActive(false);
}
}
