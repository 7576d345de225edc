using UnityEngine;

/// <summary>
/// SwipeDetector
/// </summary>
public class SwipeDetector : MonoBehaviour
{
	public MoveCube cube;
	
	/// <summary>
	/// Your interest angle in degrees
	/// </summary>
	const float mAngleRange = 38;

	/// <summary>
	/// Defines the minimum distance for swipe
	/// </summary>
	const float mMinSwipeDist = 15f;

	/// <summary>
	/// Defines the minimum velocity for swipe
	/// </summary>
	const float mMinVelocity = 50f;

	Vector2 mStartPosition;	// touch start position
	float mSwipeStartTime; // touch start time
	private bool clickedWhileInactive = true;
	
	private readonly Vector2 mXAxis = new Vector2(1, 0);
	private readonly Vector2 mYAxis = new Vector2(0, 1);

	const int mMessageWidth = 50;
	const int mMessageHeight = 50;

	
	void Update()
	{
		if(cube.IgnoreInputCheck() && !Input.GetMouseButtonDown(0))
			return;		
		
		if (Input.GetMouseButtonDown(0))
		{	
			if(cube.IgnoreInputCheck()){
				clickedWhileInactive = true;
			} else {
				clickedWhileInactive = false;
			}
			mStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			mSwipeStartTime =  Time.time;
		}

		if (Input.GetMouseButtonUp(0))
		{
			if(clickedWhileInactive){
				return;
			}
			
			if(GridLoader.Instance.gameUI.CheckPaused()){
				return;	
			}
			
			bool isSwipe = false;
			float swipeTime = Time.time -  mSwipeStartTime;
			Vector2 endPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

			// make a current touch position vector.
			Vector2 swipeVector = endPos - mStartPosition;

			//at this point swipeVector holds the current distance we moved, we'll now use a couple of vector functions
			//to workout if its a valid swipe
			//first get the velocity by dividing the distance over the time taken
			float velocity = swipeVector.magnitude / swipeTime;

			//use the velocity and the amount we've travelled to determine we had a valid swipe
			//the velocity comes into play when we consider how far we've swiped
			//a high velocity over our allowance will still register as a swipe
			//a slow swipe that is still over our allowed travel distance will register as a swipe
			//a slow swipe that doesn't go over our travel distance will be ignored (therefore avoiding small accidental swipes)
			//this works nicely cross platform using the mouse too!

			if (velocity > mMinVelocity &&
			    swipeVector.magnitude > mMinSwipeDist)
			{
				//normalize to get the direction
				swipeVector.Normalize();

				//use our base axes and do a dot product comparison. (Basically how much of one vector is in another)
				//we're looking to see if the swipe was made in the up, left or right direction.
				//first do a right swipe comparison
				float angleOfSwipe = Vector2.Dot(swipeVector, mXAxis);
				angleOfSwipe = Mathf.Acos(angleOfSwipe) * 180 / Mathf.PI;

				if (angleOfSwipe < mAngleRange)
				{
					OnSwipeRight();
					isSwipe = true;
				}
				else if ((180.0f - angleOfSwipe) < mAngleRange)
				{
					OnSwipeLeft();
					isSwipe = true;
				}
				else
				{
					//do a top swipe comparison
					angleOfSwipe = Vector2.Dot(swipeVector, mYAxis);
					angleOfSwipe = Mathf.Acos(angleOfSwipe) * 180 / Mathf.PI;

					if (angleOfSwipe < mAngleRange)
					{
						OnSwipeTop();
						isSwipe = true;
					}

				}

			}
			
			if(!isSwipe){
				OnSwipeTop();
				cube.ProcessJump();
			}
		}
	}
	
	void OnSwipeLeft()
	{
		cube.PressMoveCube(1);
	}

	void OnSwipeRight()
	{
		cube.PressMoveCube(0);
	}

	void OnSwipeTop()
	{
		cube.PressMoveCube(2);
	}

	void OnSwipeBottom()
	{
	}
}
