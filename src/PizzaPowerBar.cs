/*
 * Shows the cannon's current energy as the fill fraction of this object's UI sprite, and
 * recomputes it only when the cached energy value changes.
 */
using UnityEngine;

public class PizzaPowerBar : InterfaceElement {
    UISprite sprite;

    float energy;

    private void Awake() {
        sprite = GetComponent<UISprite>();
    }

    public override void Start() {
        energy = GameManager.Cannon.CurrentEnergy;
    }

    public override void LateUpdate() {
        if (GameManager.Cannon == null) return;
        if (energy != GameManager.Cannon.CurrentEnergy) {
            // For example, CurrentEnergy 30 against energy 60 gives a fillAmount of 0.5.
            sprite.fillAmount = GameManager.Cannon.CurrentEnergy / GameManager.Cannon.energy;
            energy = GameManager.Cannon.CurrentEnergy;
        }
    }
}
