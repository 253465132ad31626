using UnityEngine;

public class PizzariaNameHandler : MonoBehaviour
{
    public UILabel pizzaBoxLabel;
    public UILabel pizzaBoxTaglineLabel;
    public UIButton submitButton;
    public GameObject submitButton_disabled;
    public UILabel[] helperMessages;

    public string[] defaultShopNames;
    public string[] tagLineList;
    private string shopName;
    private string tagLine;

    private UIInput input;

    private void Awake()
    {
	    input = GetComponent<UIInput>();
    }

    private void Update()
    {
        // While the field is selected, the real submit button is swapped for the disabled one.
        if (input.isSelected && submitButton.gameObject.activeSelf)
        {
            submitButton.gameObject.SetActive(false);
            submitButton_disabled.SetActive(true);
        }
        // Once the label holds the default text again, the real submit button returns.
        if (input.label.text == input.defaultText && !submitButton.gameObject.activeSelf)
        {
            submitButton.gameObject.SetActive(true);
            submitButton_disabled.SetActive(false);
        }
    }

    private void OnEnable()
    {
        int randNum;

        // "Generico's" and "Generic tagline" count as unset, so a random entry is chosen; both lists
        // must not be empty.
        if (GameManager.ShopName == "Generico's")
        {
            randNum = Random.Range(0, defaultShopNames.Length);
            shopName = defaultShopNames[randNum];
        }
        else
            shopName = GameManager.ShopName;

        if (GameManager.ShopTagline == "Generic tagline")
        {
            randNum = Random.Range (0, tagLineList.Length);
            tagLine = tagLineList[randNum];
        }
        else
            tagLine = GameManager.ShopTagline;

        pizzaBoxLabel.text = shopName;
        pizzaBoxTaglineLabel.text = tagLine;
    }

    // This is used as a parameter for the onSubmit event.
    public void OnTextSubmit()
    {
        foreach (UILabel label in helperMessages)
        {
            label.enabled = false;
        }

        // An empty name is replaced by the shopName shown on enable, and then goes through the
        // checks below.
        if (string.IsNullOrEmpty(pizzaBoxLabel.text))
        {
            pizzaBoxLabel.text = shopName;
        }

        else if (pizzaBoxLabel.text.Length < 3)
        {
            // A name of one or two characters shows message 1 and blocks submitting.
            helperMessages[1].enabled = true;
            submitButton.gameObject.SetActive(false);
            submitButton_disabled.SetActive(true);
            return;
        }

        // A leading space shows message 3, even when letters follow it.
        if (pizzaBoxLabel.text.StartsWith(" "))
        {
            helperMessages[3].enabled = true;
            submitButton.gameObject.SetActive(false);
            submitButton_disabled.SetActive(true);
            return;
        }

        // A name needs at least one letter or digit; for example "---" passes the length check but
        // fails here and shows message 2.
        bool hasLetterOrDigit = false;
        foreach (char c in pizzaBoxLabel.text)
        {
            if (char.IsLetter(c) || char.IsNumber(c))
            {
                hasLetterOrDigit = true;
                break;
            }
        }

        if (!hasLetterOrDigit)
        {
            helperMessages[2].enabled = true;
            submitButton.gameObject.SetActive(false);
            submitButton_disabled.SetActive(true);
            return;
        }

        // Every check has passed, so message 0 shows and submit is enabled. The messages are
        // picked by index, so the array needs at least four entries.
        helperMessages[0].enabled = true;
        submitButton.gameObject.SetActive(true);
        submitButton_disabled.SetActive(false);
    }

    public void OnButtonSubmit()
    {
        GameManager.ShopName = pizzaBoxLabel.text;
        GameManager.ShopTagline = pizzaBoxTaglineLabel.text;

        // Hides the whole parent object, which closes the naming screen.
        transform.parent.gameObject.SetActive(false);
    }
}
