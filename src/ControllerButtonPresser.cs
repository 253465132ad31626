/*
 * Swaps two sprites to show a pressed look while held and, if a code checker is set, reports each
 * press-down under codeID; Reset restores the unpressed look.
 */
using UnityEngine;

public class ControllerButtonPresser : MonoBehaviour
{
	public UISprite spriteToDisable, spriteToEnable;
	public KCodeChecker codeChecker;
	public string codeID;
	
    void Start ()
    {
	
    }
	
	void OnPress(bool isDown)
	{
		if(isDown)
		{
		    if (codeChecker != null)
		    {
				codeChecker.RecordPress(codeID);
			}
			spriteToEnable.enabled = true;
			spriteToDisable.enabled = false;			
		}
		else
		{
			spriteToEnable.enabled = false;
			spriteToDisable.enabled = true;
		}
	}
	
	public void Reset()
	{
		spriteToEnable.enabled = false;
		spriteToDisable.enabled = true;
	}
}
