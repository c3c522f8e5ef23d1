using Cult;
using UnityEngine;

public class MembershipParticle : MonoBehaviour {
	private void Awake() {
		// Deactivates itself when membership particles are turned off in the game mechanics.
		if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.membershipParticles)
			gameObject.SetActive(false);
	}

	// Start is called before the first frame update
	void Start() {
	}
}
