/*
 * Announces a new sector when the ship reaches this trigger. Start maps the Sector choice to a
 * number, with infinite as 4. On entry by the ship, or by one of its direct children other than
 * weapons and the player collision trigger, it shows the sector alert and plays the NewSector
 * sound. For sectors 2 and 3 it also passes the number to the music manager.
 */
using UnityEngine;

public class SectorTrigger : BaseTrigger {
    public enum Sector
    {
        two,
        three,
        infinite
    }
    public Sector sector;

    private int _sectorNumber;

    void Start()
    {
        switch (sector)
        {
            case Sector.two:
                _sectorNumber = 2;
                break;
            case Sector.three:
                _sectorNumber = 3;
                break;
            case Sector.infinite:
                // 4 stands for the infinite sector and is the threshold below which music is
                // updated.
                _sectorNumber = 4;
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == GameManager.StarShipObject)
        {
            GameManager.LevelManagerRef.goodAlertRef.TriggerSector(_sectorNumber);
            GameManager.PlaySound("NewSector", null, true, 1);
            // Only the numbered sectors 2 and 3 reach the music manager.
            if (_sectorNumber < 4)
            {
                GameManager.MusicManagerRef.SectorCheck(_sectorNumber);
            }
        }
        else if (other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject)
        {
            // Weapons and the player collision trigger belong to the ship but do not count as the
            // ship entering. Other child colliders do, so each one that enters repeats the alert.
            if (other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger")
            {
                GameManager.LevelManagerRef.goodAlertRef.TriggerSector(_sectorNumber);
                GameManager.PlaySound("NewSector", null, true, 1);
                if (_sectorNumber < 4)
                {
                    GameManager.MusicManagerRef.SectorCheck(_sectorNumber);
                }
            }
        }
    }
}
