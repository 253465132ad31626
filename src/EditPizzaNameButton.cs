/*
 * Turns a label into an inline editor for the pizza name: a click hides the label and shows the
 * input, its background and a character counter. Commit, also called when the input is deselected,
 * writes a non-empty entry to GameManager.PizzaName and restores the display. The collider is off
 * while editing, so further clicks cannot re-enter OnClick.
 */
using UnityEngine;

public class EditPizzaNameButton : MonoBehaviour
{
	public int maxStringLength = 30;
	public UILabel mainLabel;
	public UIInput editInput;
	public UISprite bgSprite;
	public UILabel charsRemainingLabel;
	public Color outofCharsColor;
	public UISprite[] greyOutLabels;
    public UISprite scanlines;
    public UIWidget scrollWidget;

    private UILabel _editLabel;
	private bool _selectedState = false;
	private Color _charRemainingDefault;
	private BoxCollider _collider;
	
	void Start ()
	{
		_collider = GetComponent<BoxCollider>();
		_editLabel = editInput.GetComponent<UILabel>();
		_charRemainingDefault = charsRemainingLabel.color;
	}
	
	void Update ()
	{
		if(_selectedState)
		{
			charsRemainingLabel.text = "" + _editLabel.text.Length.ToString() + " / " + maxStringLength.ToString();
			// With the default 30, a 30-character entry shows "30 / 30" in outofCharsColor; this
			// only colours the counter and does not trim the text.
			if(_editLabel.text.Length >= maxStringLength)
			{				
				charsRemainingLabel.color = outofCharsColor;
			}
			else
			{
				charsRemainingLabel.color = _charRemainingDefault;
			}
		}
	}

    void LateUpdate()
    {
        if(_selectedState)
        {
        }
    }
	
	void OnClick()
	{
		if(!_selectedState)
		{
            _collider.enabled = false;
			mainLabel.enabled = false;
			editInput.defaultText = string.Empty;
			editInput.enabled = true;
			_editLabel.enabled = true;
			bgSprite.enabled = true;	
            scanlines.enabled = false;
			charsRemainingLabel.enabled = true;
			editInput.isSelected = true;
			_selectedState = true;
            scrollWidget.gameObject.SetActive(false);
		}
	}
	
	public void Commit()
	{
		if(_selectedState)
		{
			// An empty entry leaves the previous name unchanged.
			if(_editLabel.text != string.Empty)
			{
                GameManager.PizzaName = _editLabel.text;
			}
            _collider.enabled = true;
			mainLabel.enabled = true;			
			editInput.enabled = false;
			_editLabel.enabled = false;
			bgSprite.enabled = false;
			charsRemainingLabel.enabled = false;
            scanlines.enabled = true;
            scrollWidget.gameObject.SetActive(true);
			_selectedState = false;
		}
	}

    void OnDeselectEvent()
    {
        Commit();
    }
}
