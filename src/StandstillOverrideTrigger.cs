/*
 * Acts as a trigger volume: when the ship or one of its child colliders enters, it sets the ship's
 * StandstillPaused flag. A start trigger pauses and also clears the current standstill object,
 * while an end trigger resumes.
 */
using UnityEngine;

public class StandstillOverrideTrigger : BaseTrigger
{
    public bool isStart = true;

    void OnTriggerEnter(Collider other)
    {
        // Child colliders count unless they are tagged "UserWeapon" or named
        // "PlayerCollisionTrigger", so those never fire it.
        if (other.gameObject == GameManager.StarShipObject || (other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger"))
        {
            if (isStart)
            {
                GameManager.StarShip.StandstillPaused = true;
                // A standstill transform that is active but not visible goes quietly back to the
                // "Enemies" pool; otherwise an existing standstill obstacle is blown up instead.
                if (GameManager.LevelManagerRef.StandstillTransform && GameManager.LevelManagerRef.StandstillTransform.gameObject.activeSelf && GameManager.LevelManagerRef.StandstillTransform.renderer.isVisible == false)
                {
                    PathologicalGames.PoolManager.Pools["Enemies"].Despawn(GameManager.LevelManagerRef.StandstillTransform);
                }
                else if (GameManager.LevelManagerRef.StandstillObstacle)
                {
                    GameManager.LevelManagerRef.StandstillObstacle.BlowUp(false, true);
                }
            }
            else
            {
                GameManager.StarShip.StandstillPaused = false;
            }
        }
    }
}
