/*
 * Turns touches on an on-screen move pad, or readings from MotionPlayLib, into a direction, an
 * angle and a unit vector, and passes them to the character singleton as move, dash or idle calls.
 * NGUI press and drag events on the pad button, hooked up in Awake, recompute the shared
 * _directionAndAngle from the touch nearest the pad, light one of four direction sprites and
 * rotate an arrow. A second press within half a second of the last single press dashes in that
 * cardinal direction instead of moving. While the press flag is set, Update keeps sending the
 * stored vector each frame, and a release sends IdleAction and clears the highlight.
 */
using UnityEngine;

/**
 * 0 ~ 360도 까지 커버하기 위해 4개의 방향이 필요함
 * UP : 45~135
 * LEFT : 135~225
 * DOWN : 225~315
 * RIGHT : 315~45
 * */
public class VirtualPadManager : MonoBehaviour {
	/// <summary>
	/// Read here only for the game type check in HighlightDirection.
	/// </summary>
	private GameInformationStorage GIS;
	
	private UIButton _moveVirtualPad;

	private GameObject _vpArrowObject;
	private UISprite _vpUpSprite;
	private UISprite _vpDownSprite;
	private UISprite _vpRightSprite;
	private UISprite _vpLeftSprite;

	/// <summary>
	/// Written by the press, drag and sensor handlers and read by Update every frame, so Update
	/// repeats the last vector until the next event replaces it.
	/// </summary>
	private DirectionAndAngle _directionAndAngle;
	/// <summary>
	/// Time.time of the last press that moved rather than dashed; reset to 0 after a dash, so the
	/// next quick press normally counts as a new single press instead of chaining another dash.
	/// </summary>
	private float _timeMovePressedPrev;
	public bool _isPressedMove;
	/// <summary>
	/// Gap in seconds between two presses under which the second one dashes.
	/// </summary>
	private float TIME_DOUBLE_CLICK = 0.5f;

	// Use this for initialization
	void Awake ( ) {
		GIS = GameInformationStorage.GetSharedInstance();

		// The component must sit on the pad button, with children named arrowObject, up, down,
		// right and left, or these lookups throw.
		_moveVirtualPad = transform.GetComponent<UIButton>();
		_vpArrowObject = transform.FindChild("arrowObject").gameObject;
		_vpUpSprite = transform.FindChild("up").GetComponent<UISprite>();
		_vpDownSprite = transform.FindChild("down").GetComponent<UISprite>();
		_vpRightSprite = transform.FindChild("right").GetComponent<UISprite>();
		_vpLeftSprite = transform.FindChild("left").GetComponent<UISprite>();

		_vpUpSprite.alpha = 0.0f;
		_vpDownSprite.alpha = 0.0f;
		_vpLeftSprite.alpha = 0.0f;
		_vpRightSprite.alpha = 0.0f;

		// onPress handles touch down and up plus double taps; onDrag recomputes the direction
		// while the finger moves.
		UIEventListener.Get(_moveVirtualPad.gameObject).onPress += ProcessPressVirtualPadButton;
		UIEventListener.Get(_moveVirtualPad.gameObject).onDrag += ProcessVirtualPadButton;
	}

	void Start ( ) {
		NL.Log("VirtualPadManager Start");
	}

	/// <summary>
	/// All four button states get the same event sprite, and MakePixelPerfect resizes the arrow and
	/// holder to the new images' native size.
	/// </summary>
	public void EventPad ( ) {
		// change pad

		_moveVirtualPad.normalSprite = "Btn_MoveBack_Event";
		_moveVirtualPad.pressedSprite = "Btn_MoveBack_Event";
		_moveVirtualPad.hoverSprite = "Btn_MoveBack_Event";
		_moveVirtualPad.disabledSprite = "Btn_MoveBack_Event";

		_vpArrowObject.transform.FindChild("arrow").GetComponent<UISprite>().spriteName = "Btn_MoveArrow_Event";
		_vpArrowObject.transform.FindChild("arrow").GetComponent<UISprite>().MakePixelPerfect();

		transform.FindChild("SpriteArrowHolder").GetComponent<UISprite>().spriteName = "Btn_MoveBack02_Event";
		transform.FindChild("SpriteArrowHolder").GetComponent<UISprite>().MakePixelPerfect();
	}

	/*
	 * 	CALL : Character Move ( Update )
	 *  DESCRIPTION : GET Angle and Direction of MotionPlay
	 */
	private DirectionAndAngle GetDirectionAndAngleOfMotionplay ( ) {
		DIRECTION direction;
		float angle;
		// Y is negated and the axes swap roles below: deltaY acts as the horizontal component,
		// positive meaning right, and deltaX as the vertical one.
		float deltaY = (float)-MotionPlayLib.GetY();
		float deltaX = (float)MotionPlayLib.GetX();
		// Each axis under 0.4 in magnitude is treated as zero, a per-axis dead zone.
		float EPSILON = 0.4f;

		if ( Mathf.Abs(deltaY) < EPSILON ) {
			deltaY = 0;
		}
		if ( Mathf.Abs(deltaX) < EPSILON ) {
			deltaX = 0;
		}

		// Invalid data zeroes both axes, which yields DIRECTION_TOTAL and a zero vector.
		if ( !(MotionPlayLib.IsSensorDataValid()) ) {
			deltaY = 0;
			deltaX = 0;
		}

		NL.Log("DELTA X, Y : " + deltaY + ", " + deltaX);

		Vector2 distance;
		// Axis-aligned input skips the arctangent, which would divide by zero, and sets angle to
		// -1, so callers skip rotating the arrow and Update does not move for it.
		if ( deltaX == 0 ) {
			angle = -1;
			if ( deltaY == 0 ) {
				direction = DIRECTION.DIRECTION_TOTAL;
				distance = new Vector2(0,0);
			}
			else if ( deltaY > 0 ) {
				direction = DIRECTION.DIRECTION_RIGHT;
				distance = new Vector2(1,0);
			}
			else {
				direction = DIRECTION.DIRECTION_LEFT;
				distance = new Vector2(-1,0);
			}
		}
		else if ( deltaY == 0 ) {
			if ( deltaX > 0 ) {
				angle = -1;
				direction = DIRECTION.DIRECTION_UP;
				distance = new Vector2(0,1);
			}
			else {
				angle = -1;
				direction = DIRECTION.DIRECTION_DOWN;
				distance = new Vector2(0,-1);
			}

		}
		else {
			if ( deltaY < 0 ) {
				// Mathf.Rad2Deg (180/π) converts radians to degrees. Atan only returns -90 to 90,
				// so the +180 and +360 offsets move the result into the 0 to 360 range.
				angle = 180 + Mathf.Rad2Deg * Mathf.Atan(deltaX / deltaY );
			}
			else if ( deltaX > 0 ) {
				// Example: deltaY 1, deltaX 1 gives atan(1) = 45, not above 45, so direction stays
				// RIGHT.
				angle = Mathf.Rad2Deg * Mathf.Atan(deltaX / deltaY );
			}
			else {
				angle = 360 + Mathf.Rad2Deg * Mathf.Atan(deltaX / deltaY );
			}

			// Normalizes to length 1, e.g. (3, 4) divided by 5 gives (0.6, 0.8); scale cannot be 0
			// here because both deltas are nonzero.
			float scale = Mathf.Sqrt(deltaY * deltaY + deltaX * deltaX);
			distance = new Vector2(deltaY / scale, deltaX / scale);
			direction = DIRECTION.DIRECTION_RIGHT;
		}

		/* Set Direction */
		// Any angle from 0 to 45 leaves direction as RIGHT; the -1 axis marker keeps the direction set above.
		if ( 45f < angle ) {
			// Each boundary angle falls into the next range: exactly 135 gives LEFT, 225 DOWN and
			// 315 RIGHT.
			if ( 135f > angle ) {
				direction = DIRECTION.DIRECTION_UP;
			}
			else if ( 225f > angle ) {
				direction = DIRECTION.DIRECTION_LEFT;
			}
			else if ( 315f > angle ) {
				direction = DIRECTION.DIRECTION_DOWN;
			}
			else {
				direction = DIRECTION.DIRECTION_RIGHT;
			}
		}

		return new DirectionAndAngle { angle = angle, direction = direction, distance = distance };
		/* Set Direction End */
	}

	/*
	 * 	CALL : Character Move ( Update )
	 *  DESCRIPTION : GET Angle and Direction of MotionPlay
	 */
	private void ProcessMotionPlay( ) {
		bool isMove = false;
		if ( MotionPlayLib.IsSensorDataValid() ) { // check是否可用
			float deltaX = (float)MotionPlayLib.GetX();
			float deltaY = (float)MotionPlayLib.GetY();

			float EPSILON = 0.4f;

			NL.Log("ProcessMotionPlay X, Y : " + deltaX + ", " + deltaY);

			// Uses the raw readings: any axis beyond 0.4 in magnitude counts as movement.
			if ( Mathf.Abs(deltaX) > EPSILON
				|| Mathf.Abs(deltaY) > EPSILON ) {
				isMove = true;
			}
		}
		else {
			NL.Log("ProcessMotionPlay INVALID SENSOR");
		}

		if ( isMove ) {
			// Direction, highlight, arrow and the double-tap check run only on the transition into
			// movement; while the tilt stays past the dead zone, the direction captured here is
			// reused.
			if ( !_isPressedMove ) {
				_isPressedMove = true;

				_directionAndAngle = GetDirectionAndAngleOfMotionplay();

				/* Highlight effect */
				HighlightDirection( _directionAndAngle.direction );

				/* Rotate arrow */
				if ( 0 < _directionAndAngle.angle ) {
					_vpArrowObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, _directionAndAngle.angle));
				}

				/*Check Right double click*/
				if ( TIME_DOUBLE_CLICK > Time.time - _timeMovePressedPrev ) {
					_timeMovePressedPrev = 0;

					if ( null != CharacterManager.GetSharedInstance() ) {
						switch ( _directionAndAngle.direction ) {
						case DIRECTION.DIRECTION_UP:
							CharacterManager.GetSharedInstance().DashCharacter(new Vector2(0,1));
							break;
						case DIRECTION.DIRECTION_DOWN:
							CharacterManager.GetSharedInstance().DashCharacter(new Vector2(0,-1));
							break;
						case DIRECTION.DIRECTION_LEFT:
							CharacterManager.GetSharedInstance().DashCharacter(new Vector2(-1,0));
							break;
						case DIRECTION.DIRECTION_RIGHT:
							CharacterManager.GetSharedInstance().DashCharacter(new Vector2(1,0));
							break;
						default:
							// DIRECTION_TOTAL leaves the whole method, skipping the per-call move
							// below.
							return;
						}
					}
				}
				else {
					_timeMovePressedPrev = Time.time;
					CharacterManager.GetSharedInstance().MoveCharacter(_directionAndAngle.distance);
				}
			}
		}
		else {
			CharacterManager.GetSharedInstance().IdleAction();
			_isPressedMove = false;

			/* Highlight effect */
			HighlightDirection( DIRECTION.DIRECTION_TOTAL );
		}

		// Runs on every call while moving, re-applying the stored highlight, arrow rotation and
		// vector.
		if ( _isPressedMove ) {
			HighlightDirection( _directionAndAngle.direction );

			if ( 0 < _directionAndAngle.angle ) {
				_vpArrowObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, _directionAndAngle.angle));
			}

			if ( null != CharacterManager.GetSharedInstance() ) {
				CharacterManager.GetSharedInstance().MoveCharacter(_directionAndAngle.distance);
			}
		}
	}

	/*
	 * 	CALL : UIButton PRESS
	 *  DESCRIPTION : GET Angle and Direction of Press Move button
	 */
	private void ProcessPressVirtualPadButton ( GameObject sender, bool isPressed ) {
		// Only events from the pad button itself, matched by name, are handled.
		if ( !sender.name.Equals(_moveVirtualPad.name) ) {
			return;	
		}
			
		if ( isPressed ) {
			_isPressedMove = true;

			_directionAndAngle = GetDirectionAndAngleOfInput( GetTouchPosition() );

			/* Highlight effect */
			HighlightDirection( _directionAndAngle.direction );

			/* Rotate arrow */
			if ( 0 < _directionAndAngle.angle ) {
				_vpArrowObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, _directionAndAngle.angle));
			}

			/** Check double click **/
			if ( TIME_DOUBLE_CLICK > Time.time - _timeMovePressedPrev ) {
				_timeMovePressedPrev = 0;

				if ( null != CharacterManager.GetSharedInstance() ) {
					switch ( _directionAndAngle.direction ) {
					case DIRECTION.DIRECTION_UP:
						CharacterManager.GetSharedInstance().DashCharacter(new Vector2(0,1));
						break;
					case DIRECTION.DIRECTION_DOWN:
						CharacterManager.GetSharedInstance().DashCharacter(new Vector2(0,-1));
						break;
					case DIRECTION.DIRECTION_LEFT:
						CharacterManager.GetSharedInstance().DashCharacter(new Vector2(-1,0));
						break;
					case DIRECTION.DIRECTION_RIGHT:
						CharacterManager.GetSharedInstance().DashCharacter(new Vector2(1,0));
						break;
					default:
						return;
					}
				}
			}
			else {
				_timeMovePressedPrev = Time.time;
				CharacterManager.GetSharedInstance().MoveCharacter(_directionAndAngle.distance);
			}
		}
		else {
			// Release stops the character, and clearing _isPressedMove stops Update from moving
			// it.
			CharacterManager.GetSharedInstance().IdleAction();
			_isPressedMove = false;

			/* Highlight effect */
			HighlightDirection( DIRECTION.DIRECTION_TOTAL );
		}
	}

	/*
	 * 	CALL : UIButton UPDATE
	 *  DESCRIPTION : GET Angle and Direction of Update Move button ( Drag )
	 */
	private void ProcessVirtualPadButton ( GameObject sender, Vector2 diff ) {
		if ( !sender.name.Equals(_moveVirtualPad.name) ) {
			return;	
		}

		// Dragging refreshes _directionAndAngle, so this call and later Update frames send the
		// same vector.
		_directionAndAngle = GetDirectionAndAngleOfInput( GetTouchPosition() );

		/* Highlight effect */
		HighlightDirection( _directionAndAngle.direction );

		/* Rotate arrow */
		if ( 0 < _directionAndAngle.angle ) {
			_vpArrowObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, _directionAndAngle.angle));
		}
		
		if ( null != CharacterManager.GetSharedInstance() ) {
			CharacterManager.GetSharedInstance().MoveCharacter(_directionAndAngle.distance);
		}
	}

	/*
	 * 	CALL : ProcessPressVirtualButton, ProcessVirtualPadButton
	 *  DESCRIPTION : GET Angle and Direction of Current Touch position
	 */
	private DirectionAndAngle GetDirectionAndAngleOfInput ( Vector3 currentPosition ) {
		// The rectangle is built in screen pixels around the collider center, sized by the
		// button's local scale.
		float halfWidth = _moveVirtualPad.transform.localScale.x / 2;
		float halfHeight = _moveVirtualPad.transform.localScale.y / 2;

		BoxCollider boxCol = _moveVirtualPad.GetComponent<BoxCollider>();
		Vector3 padCenter = _moveVirtualPad.transform.TransformPoint(boxCol.center);
		padCenter = UICamera.currentCamera.WorldToScreenPoint(padCenter);
		
		Rect moveRect = new Rect (
			padCenter.x - halfWidth,
			padCenter.y - halfHeight,
			_moveVirtualPad.transform.localScale.x,
			_moveVirtualPad.transform.localScale.y
		);
		
		DIRECTION direction;
		float angle;
		float deltaX;
		float deltaY;

		// Deltas are measured from the rectangle's x and y, its corner at the center minus half
		// the scale on each axis.
		deltaX = currentPosition.x - moveRect.x;
		deltaY = currentPosition.y - moveRect.y;

		Vector2 distance;
		// Same -1 axis marker as the sensor version, but here deltaX is horizontal and deltaY
		// vertical, as in screen coordinates.
		if ( deltaY == 0 ) {
			angle = -1;
			if ( deltaX == 0 ) {
				direction = DIRECTION.DIRECTION_TOTAL;
				distance = new Vector2(0,0);
			}
			else if ( deltaX > 0 ) {
				direction = DIRECTION.DIRECTION_RIGHT;
				distance = new Vector2(1,0);
			}
			else {
				direction = DIRECTION.DIRECTION_LEFT;
				distance = new Vector2(-1,0);
			}
		}
		else if ( deltaX == 0 ) {
			if ( deltaY > 0 ) {
				angle = -1;
				direction = DIRECTION.DIRECTION_UP;
				distance = new Vector2(0,1);
			}
			else {
				angle = -1;
				direction = DIRECTION.DIRECTION_DOWN;
				distance = new Vector2(0,-1);
			}

		}
		else {
			// Example: deltaX -3, deltaY 3 gives 180 + (-45) = 135, which is LEFT; deltaX 3,
			// deltaY 4 gives about 53.1, which is UP, with distance (0.6, 0.8).
			if ( deltaX < 0 ) {
				angle = 180 + Mathf.Rad2Deg * Mathf.Atan(deltaY / deltaX );
			}
			else if ( deltaY > 0 ) {
				angle = Mathf.Rad2Deg * Mathf.Atan(deltaY / deltaX );
			}
			else {
				angle = 360 + Mathf.Rad2Deg * Mathf.Atan(deltaY / deltaX );
			}

			float scale = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);
			distance = new Vector2(deltaX / scale, deltaY / scale);
			direction = DIRECTION.DIRECTION_RIGHT;
		}

		if ( 45f < angle ) {
			if ( 135f > angle ) {
				direction = DIRECTION.DIRECTION_UP;
			}
			else if ( 225f > angle ) {
				direction = DIRECTION.DIRECTION_LEFT;
			}
			else if ( 315f > angle ) {
				direction = DIRECTION.DIRECTION_DOWN;
			}
			else {
				direction = DIRECTION.DIRECTION_RIGHT;
			}
		}

		return new DirectionAndAngle { angle = angle, direction = direction, distance = distance };
	}

	/*
	 * 	CALL : GetDirectionAndAngleOfInput
	 *  DESCRIPTION : GET Touch Position
	 */
	private Vector3 GetTouchPosition ( ) {
		// Choosing the touch nearest the pad's screen position keeps other fingers from steering
		// it; with no touches the result is Vector3.zero.
		Vector3 padScreenPosition = UICamera.currentCamera.WorldToScreenPoint(_moveVirtualPad.transform.position);
		
		Vector3 targetPosition = Vector3.zero;
		Vector3 targetPositionPrev = Vector3.zero;
		
		for ( int i = 0; i < Input.touchCount; ++i ) {
			Touch touch = Input.GetTouch(i);
			// Later touches replace the candidate only when strictly closer, so ties keep the
			// earlier touch.
			if ( i == 0 ) {
				targetPositionPrev = (Vector3)touch.position;
				targetPosition = targetPositionPrev;
			}
			else {
				if ( i != 0 ) {
					float prevTouchDist = Vector3.Distance(padScreenPosition, targetPositionPrev);
					float currTouchDist = Vector3.Distance(padScreenPosition, (Vector3)touch.position);
					
					if ( currTouchDist < prevTouchDist ) {
						targetPositionPrev = (Vector3)touch.position;
						targetPosition = targetPositionPrev;
					}
				}
			}
		}
		
		return targetPosition;
	}

	private void HighlightDirection ( DIRECTION dir ) {
		// Returning here leaves the sprites at the alpha 0 set in Awake.
		if ( GIS.GetGameType() == Constants.GAME_TYPE.TIMEATTACK ) { // HIDE VingJoyStick when play TIMEATTACK
			return;
		}

		// Clearing all four first means at most one shows; DIRECTION_TOTAL matches no case and
		// leaves all hidden.
		_vpUpSprite.alpha = 0.0f;
		_vpDownSprite.alpha = 0.0f;
		_vpLeftSprite.alpha = 0.0f;
		_vpRightSprite.alpha = 0.0f;
		
		switch ( dir ) {
		case DIRECTION.DIRECTION_UP:
			_vpUpSprite.alpha = 1.0f;
			break;
		case DIRECTION.DIRECTION_DOWN:
			_vpDownSprite.alpha = 1.0f;
			break;
		case DIRECTION.DIRECTION_RIGHT:
			_vpRightSprite.alpha = 1.0f;
			break;
		case DIRECTION.DIRECTION_LEFT:
			_vpLeftSprite.alpha = 1.0f;
			break;
		}
	}

	// Update is called once per frame
	void Update ( ) {
		// Keeps the character moving each frame while held, even without drag events; the angle
		// check excludes the -1 axis-aligned and no-input results, so those move only on the press
		// or drag call itself.
		if ( _isPressedMove ) {
			if ( 0 < _directionAndAngle.angle ) {
				if ( null != CharacterManager.GetSharedInstance() ) {
					CharacterManager.GetSharedInstance().MoveCharacter(_directionAndAngle.distance);
				}
			}
		}
	}
}
