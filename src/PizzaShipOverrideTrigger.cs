/*
 * Begins or ends a pizza delivery run when the ship, or one of its child colliders other than
 * weapons and the player collision trigger, enters it. A start trigger sets the flyingDelivery
 * state, sends the ship toward movementArea at speed, pings the music, may reverse delivery,
 * starts tracking and suspends EMR mode; an end trigger moves the ship away, clears
 * reverseDelivery and asks the tracker to check for a flawless run.
 */
using UnityEngine;

public class PizzaShipOverrideTrigger : BaseTrigger
{
    #region Members

    #region Public

    public bool isStart = true;
    public float speed = 300f;
    public PizzaMovementArea movementArea;
    public DeliveryTracker deliveryTracker;
    public bool reverseDeliveryDirection;

    #endregion

    #endregion

    #region MonoBehaviour Functions

    void OnTriggerEnter(Collider other)
    {
        // && binds tighter than ||, so the parent, tag and name filters apply only to children of
        // the ship.
        if(other.gameObject == GameManager.StarShipObject || other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger")
        {
            if (isStart)
            {
                GameManager.GameState = GameManager.GAMESTATES.flyingDelivery;
                GameManager.StarShip.MoveToPizza(movementArea.transform.position, movementArea.width, speed);

                GameManager.MusicManagerRef.PingMusic();

                // Set only on request; the end trigger always clears it.
                if(reverseDeliveryDirection)
                {
                    GameManager.reverseDelivery = true;
                }

                if(deliveryTracker != null)
                {
                    deliveryTracker.Tracking = true;
                }

                // While EMR mode is active, its panel fade restarts from the beginning and EMR is
                // suspended.
                if(GameManager.LevelManagerRef.EmrModeActive)
                {
                    GameManager.LevelManagerRef.emrHandler.panelAlpha.ResetToBeginning();
                    GameManager.LevelManagerRef.emrHandler.panelAlpha.PlayForward();
                    GameManager.LevelManagerRef.EmrSuspended = true;
                }
            } else
            {
                GameManager.StarShip.MoveFromPizza();
                GameManager.reverseDelivery = false;
                if(deliveryTracker != null)
                {
                    deliveryTracker.CheckFlawless();
                }
            }
        }
    }

    /// <summary>
    /// Start triggers above the ship call IncomingPizzaChunk every frame while within 1.5 view
    /// heights; for example, a view 800 units tall gives a 1200-unit window.
    /// </summary>
    void Update()
    {
        if(isStart)
        {
            if(transform.position.y > GameManager.StarShipHeight)
            {
                if(transform.position.y - GameManager.StarShipHeight < (GameManager.RealBoundsTopRight.y - GameManager.RealBoundsOrigin.y) * 1.5f)
                {
                    GameManager.LevelManagerRef.IncomingPizzaChunk();
                }
            }
        }
    }

    #endregion
}
