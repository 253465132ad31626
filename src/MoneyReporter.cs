/*
 * Shows either this run's money or the user's overall money as "$" plus the amount, polling
 * GameManager each frame and redrawing only on change.
 */
using UnityEngine;

public class MoneyReporter : MonoBehaviour
{
    public TYPE type;

    public UIPlayTween increaseTween;
    public UIPlayTween decreaseTween;
    public UILabel label;

    private int _storedMoney;

    private void Start()
    {
        if (type == TYPE.currentRun)
        {
            _storedMoney = GameManager.TrackedMoney;
        }
        else
        {
            _storedMoney = GameManager.UserMoney;
        }

        Refresh();
    }

    private void Update()
    {
        // Only the current-run mode plays a tween, increaseTween when the amount rose and
        // decreaseTween when it fell; overall mode just redraws.
        if (type == TYPE.currentRun && _storedMoney != GameManager.TrackedMoney)
        {
            if (_storedMoney < GameManager.TrackedMoney)
            {
                increaseTween.Play(true);
            }
            else
            {
                decreaseTween.Play(true);
            }
            _storedMoney = GameManager.TrackedMoney;
            Refresh();
        }
        else if (type == TYPE.overall && _storedMoney != GameManager.UserMoney)
        {
            _storedMoney = GameManager.UserMoney;
            Refresh();
        }
    }

    private void Refresh()
    {
        // No separators or decimals: 1500 shows as "$1500".
        label.text = "$" + _storedMoney;
    }

    public enum TYPE { overall, currentRun }
}
