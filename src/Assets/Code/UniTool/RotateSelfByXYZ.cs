/*
 * Spins the object every frame about one local axis chosen by the flags, optionally starting from
 * a random X/Y tilt.
 */
using UnityEngine;

public class RotateSelfByXYZ : MonoBehaviour 
{
	public bool		mX;
	public bool		mY;
	public bool		mZ;

	public bool		isRandXY;

	public float     roateSpeed = 12;
	void Start () 
	{
		if(isRandXY)
		{
			// The integer Range excludes 160, so each tilt falls between -80 and 79 degrees.
			transform.localRotation = Quaternion.Euler(Random.Range(0,160)-80,Random.Range(0,160)-80,0);
		}
	}

	void Update () 
	{
		// Only the first set flag counts, X before Y before Z; the angle is applied per frame and
		// is not scaled by time.
		if(mX)
		{
			transform.Rotate(new Vector3(1,0,0), roateSpeed);
		}
		else if(mY)
		{
			transform.Rotate(new Vector3(0,1,0), roateSpeed);
		}
		else if(mZ)
		{
			transform.Rotate(new Vector3(0,0,1), roateSpeed);
		} 
	}

}
