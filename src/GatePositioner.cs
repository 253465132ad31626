/*
 * Places a gate horizontally inside the play bounds, keeping halfWidth clear of each edge. On
 * spawn it can pick a random x. Reposition instead puts the gate exactly minDist left or right of
 * a previous gate's x. It picks the side by coin toss unless one side would cross a bound.
 */
using UnityEngine;

public class GatePositioner : Obstacle
{
	public float halfWidth = 98.675F;
	public bool randomPosition = true;

	private void RandomPos()
	{
		float posX = Random.Range(GameManager.RealBoundsOrigin.x + halfWidth, GameManager.RealBoundsTopRight.x - halfWidth);
		transform.position = new Vector3(posX, transform.position.y, transform.position.z);
	}
	
	public void Reposition(float prevX, float minDist)
	{
		bool coinToss = true;
		bool moveRight = false;
		// Example: origin x 0, halfWidth 98.675, prevX 150, minDist 100 gives 50 < 98.675, so the
		// gate is forced right to 250. If both sides are too tight, this first check wins and the
		// gate moves right.
		if(prevX - minDist < GameManager.RealBoundsOrigin.x + halfWidth)
		{
			coinToss = false;
			moveRight = true;
		}
		else if(prevX + minDist > GameManager.RealBoundsTopRight.x - halfWidth)
		{
			coinToss = false;
			//force left
		}
		
		if(coinToss)
		{
			// The integer Random.Range excludes 2, so coin is 0 or 1 and each side has an even
			// chance.
			int coin = Random.Range(0, 2);
			if(coin == 0)
			{
				moveRight = true; //right
			}
		}
		
		if(moveRight)
		{
			transform.position = new Vector3(prevX + minDist, transform.position.y, transform.position.z);
		}
		else
		{
			transform.position = new Vector3(prevX - minDist, transform.position.y, transform.position.z);
		}
	}
	
	public override void OnSpawned ()
	{
		if(randomPosition)
		{
			RandomPos();
		}
		base.OnSpawned();
	}
	
	public override void ScreenClearDestroy ()
	{
		
	}
}
