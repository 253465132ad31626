using UnityEngine;

/// <summary>
/// Base of the ship's active abilities (flight actions), a child object of the Starship that the
/// ship drives from the flight action button. The plain base only shows its object while active,
/// which is all a power without weapons (such as the phase shift) needs.
/// </summary>
public class StarshipPower : MonoBehaviour {
	public FiringMechanism[] firingMechanisms;
	public string fireSound = string.Empty;
	// While this power runs the ship takes no damage from what it hits.
	public bool damageImmune;

	/// <summary>
	/// canFire tells whether the ship has fuel to spend; rof is the time between volleys.
	/// </summary>
	public virtual void Activate(bool canFire, float rof) {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// One volley now, for a press too short to reach the first automatic one.
	/// </summary>
	public virtual void SemiautoFire() {
	}

	public virtual void Deactivate() {
		gameObject.SetActive(false);
	}
}
