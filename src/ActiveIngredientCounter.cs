/*
 * Shows how full one ingredient category is, as "n / max" on the UILabel on the same object. Awake
 * turns the inspector TYPE into a numeric id. Start registers this counter with MenuManager under
 * that id and draws it once. Refresh rereads the GameManager active-ingredient state each time it
 * is called.
 */
using UnityEngine;

public class ActiveIngredientCounter : MonoBehaviour
{
	public enum TYPE
	{
		crust,
		sauce,
		cheese,
		meat,
		veggie,
		questionable,
		extra
	}

	public TYPE type;
	private int typeID;

	private UILabel label;

	private void Awake()
	{
		label = GetComponent<UILabel>();
		// The id order is crust, cheese, sauce, meat, veggie, questionable, extra, so cheese and
		// sauce are swapped relative to the enum's declared order.
		switch(type)
		{
		case TYPE.crust:
			typeID = 0;
			break;
		case TYPE.cheese:
			typeID = 1;
			break;
		case TYPE.sauce:
			typeID = 2;
			break;
		case TYPE.meat:
			typeID = 3;
			break;
		case TYPE.veggie:
			typeID = 4;
			break;
		case TYPE.questionable:
			typeID = 5;
			break;
		case TYPE.extra:
			typeID = 6;
			break;
		}
	}

	private void Start()
	{
		MenuManager.AssignIngredientCounter(this, typeID);
		Refresh();
	}

	public void Refresh()
	{
		int count = 0;
		switch(type)
		{
		// Refresh writes "1 / 1" for crust every time it runs.
		case TYPE.crust:
			label.text = "1 / 1";
			break;
		case TYPE.cheese:
			if(GameManager.ActiveCheese != 0)
			{
				label.text = "1 / 1";
			}
			else
			{
				label.text = "0 / 1";
			}
			break;
		case TYPE.sauce:
			if(GameManager.ActiveSauce != 0)
			{
				label.text = "1 / 1";
			}
			else
			{
				label.text = "0 / 1";
			}
			break;
		case TYPE.extra:
			if(GameManager.ActiveExtra != 0)
			{
				label.text = "1 / 1";
			}
			else
			{
				label.text = "0 / 1";
			}
			break;
		case TYPE.meat:
			// Each slot holding a nonzero id counts, so meats {4, 0, 7} give "2 / 3". The
			// denominators are fixed text, not the array lengths.
			for(int j = 0; j < GameManager.ActiveMeats.Length; j++)
			{
				if(GameManager.ActiveMeats[j] != 0)
				{
					count++;
				}
			}
			label.text = count + " / 3";
			break;
		case TYPE.veggie:
			for(int j = 0; j < GameManager.ActiveVeggies.Length; j++)
			{
				if(GameManager.ActiveVeggies[j] != 0)
				{
					count++;
				}
			}
			label.text = count + " / 3";
			break;
		case TYPE.questionable:
			for(int j = 0; j < GameManager.ActiveQuestionables.Length; j++)
			{
				if(GameManager.ActiveQuestionables[j] != 0)
				{
					count++;
				}
			}
			label.text = count + " / 4";
			break;
		}
	}

	private void Update()
	{
		
	}
	
}
