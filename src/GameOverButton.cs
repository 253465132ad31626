/*
 * Two-stage game-over button: the first release skips the manager's sequence to its end and swaps
 * the fast-forward icon for OK, and the next release exits. Every press-down plays a sound, and
 * FullReset returns the button to fast-forward.
 */
using UnityEngine;

public class GameOverButton : MonoBehaviour
{
	public UISprite fastForwardSprite;
	public UILabel okLabel;
	public GameOverManager managerRef;
	
	bool _fastForwardMode = true;
	
	void Start () 
	{
	}
	
	void Update ()
	{
	}
	
	void OnPress(bool isDown)
	{
		if (!isDown)
		{
			if(_fastForwardMode)
			{
				managerRef.SkipAllToEnd();
				MoveToOk();
			}
			else
			{
				managerRef.ExitStageRight();
			}
		}
		else
		{
			GameManager.PlaySound("RestartGameOverButton");
		}
	}
	
	public void MoveToOk()
	{
		if(_fastForwardMode)
		{
			_fastForwardMode = false;
			fastForwardSprite.enabled = false;
			okLabel.enabled = true;
		}
		else
		{
			
		}
	}
	
	public void FullReset()
	{
		fastForwardSprite.enabled = true;
		okLabel.enabled = false;
		_fastForwardMode = true;
	}
}
