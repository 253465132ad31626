/*
 * Shows the description of the active combo bonus on this object's label, or hides the label when
 * the bonus is 0; Refresh runs at Start and can be called again.
 */
using UnityEngine;

public class PizzaComboTagline : MonoBehaviour {

    private UILabel _myLabel;

	// Use this for initialization
	void Start () 
    {
        _myLabel = gameObject.GetComponent<UILabel>();
        Refresh();
	}

    public void Refresh()
    {
        if (GameManager.ActiveComboBonus != 0)
        {
            _myLabel.enabled = true;
            // If no combo id matches, the label stays enabled with its previous text.
            foreach (PizzaToppingCombos.Combos c in GameManager.PizzCombos.combos)
            {
                if (GameManager.ActiveComboBonus == c.comboId)
                {
                    _myLabel.text = c.description;
                    break;
                }
            }
        }
        else
        {
            _myLabel.enabled = false;
        }
    }
	
}
