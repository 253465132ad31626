/*
 * On click, asks the tutorial manager to run event tutorialEventNum, which is -1 unless set.
 */
using UnityEngine;

public class TutorialEventButton : MonoBehaviour
{
    public int tutorialEventNum;

    public TutorialEventButton() : base()
    {
        this.tutorialEventNum = -1;
    }

    private void OnClick()
    {
        GameManager.TutorialManagerRef.RunEvent(this.tutorialEventNum);
    }
}
