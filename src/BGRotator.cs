using UnityEngine;

public class BGRotator : MonoBehaviour 
{
    public float parallaxFactor = 1;
    // Use this for initialization
    void Start()
    {
    
    }
    // Update is called once per frame
    void Update()
    {
        // Spin speed follows the ship's vertical speed, scaled per layer by parallaxFactor.
        transform.Rotate(Vector3.up * Time.deltaTime * GameManager.StarShip.VertSpeed * parallaxFactor);
    }
}
