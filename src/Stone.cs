/*
 * A Unity component for one board piece on a grid of 90-by-90 cells. It holds the piece's normal
 * or special symbol, its grid cell and a state machine that Update advances each frame. Move,
 * Shake, Restore, Drop, Apear, Bomb, Cross and Remove set start values and a state. Update
 * animates toward the target and, on arrival, returns to IDLE, snaps to the cell and reports to
 * StoneManager or to the EndCallback it was given. Removal adds score, updates weapon life and the
 * multiplier through singletons, and waits for the sound to end before destroying the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Stone : MonoBehaviour
{
	public const int SYMBOL_CNT = 6;
	public const int WIDTH = 90;
	public const int HEIGHT = 90;
	public const float move_sec = 0.1f;
	public const float apear_sec = 0.5f;
	public const float shake_sec = 0.5f;
	public const float remove_sec = 0.3f;
	public const float bomb_sec = 0.6f;
	public const float fade_in_first_speed = 800;
	public const float fade_in_accelation = 400;

	/// <summary>
	/// World position of grid cell (0,0); GetWorldPosition offsets it by WIDTH and HEIGHT per cell,
	/// so cell (2,1) lands at (-90, -180, 0).
	/// </summary>
	public readonly static Vector3 start_position = new Vector3( -270, -270, 0);
	
	private const float apear_first_speed = 4000f;
	/// <summary>
	/// Pulls upward against the downward appear speed, braking the fall; Update then caps the y
	/// speed at minmumSpeed, so the piece still descends at least 300 units per second.
	/// </summary>
	private readonly Vector3 apearAcc = Vector3.up * 12500;
	
	
	private const float drop_first_speed = 500;
	/// <summary>
	/// During DROP the falling speed starts at drop_first_speed and grows by 4000 units per second
	/// each second.
	/// </summary>
	private readonly Vector3 dropAcc = Vector3.down * 4000;
	private float minmumSpeed = -300;
	
	/// <summary>
	/// Set once Remove or Bomb starts, so later Remove or Cross calls return at once; BOMB_OUT
	/// clears it just before calling Remove itself.
	/// </summary>
	private bool removeLock = false;
	
	private float crossFadeInTime = 0;

	/// <summary>
	/// Shared by all stones; counts each Remove call that gets past the lock until ResetRemoveCnt
	/// sets it back to zero.
	/// </summary>
	private static int removeCnt = 0;
	
	public enum R_TYPE : int
	{
		NORMAL,
		SPECIAL,
		CROSS,
		BOMB
	}

	public enum SYMBOL : int
	{
		a,
		b,
		c,
		d,
		e,
		f,
		NOTHGING
	}

	public enum S_SYMBOL : int
	{
		NOTHING,
		STAR,
		CROSS,
		BOMB,
		WEAPON
	}
	
	/// <summary>
	/// Row 0 is indexed by the SYMBOL value of a normal stone; rows 1 to 3 are indexed by the
	/// S_SYMBOL value (STAR, CROSS, BOMB) and hold one sprite each.
	/// </summary>
	public readonly static string[][] symbol_sprite_name = {
	                                                        	new string []{"play_stone_01","play_stone_02","play_stone_03","play_stone_04","play_stone_05","play_stone_06"},
	                                                        	new string []{"play_stone_09"},
	                                                        	new string []{"play_stone_07"},
	                                                        	new string []{"play_stone_08"}
	                                                        };

	public enum STATE : int
	{
		IDLE,
		SELECT,
		MOVE,
		RESTORE,
		REMOVE,
		DROP,
		DESTROY,
		DEATH,
		APEAR,
		BOMB_IN,
		BOMB_OUT,
		CROSS_REMOVE
	}
	
	public UISprite bgSprite;
	public UISpriteAnimation boomAnimation;
	public UISprite effectSprite;
	public UILabel label;

	public bool removeMark = false;
	
	private bool isSpecial = false;
	private bool shakeMode = false;
	
	
	/// <summary>
	/// Length of the current bomb leg; BOMB_IN and BOMB_OUT end once the stone is this far from
	/// moveStartVec.
	/// </summary>
	private float distance;
	
	private Vector3 moveStartVec;

	private SYMBOL symbol;
	private S_SYMBOL sSymbol;
	
	private STATE state;

	private Position position;
	private Position origin;
	private Position target;
	private Vector3 targetPosition;
	private Vector3 moveVec;
	
	private float timeCheck;

	private bool isSelected;
	/// <summary>
	/// Sprite depth captured in Awake, written back after moves that raised it.
	/// </summary>
	private int depth;
	
	private int score;

	/// <summary>
	/// A pending multiplier shown on the label; MultiplyCheck applies it when the stone turns
	/// special or is removed.
	/// </summary>
	private bool isMultiply;
	private int multiply;
	
	private Vector3 dropSpeed;
	private Vector3 dropPosition;

	public delegate void EndCallback( Stone stone );
	private EndCallback endCallback;


	//Direction
	public int up;
	public int down;
	public int left;
	public int right;

	public static bool isMute = false;
	
	//초기화
	void Awake()
	{
		this.removeLock = false;
		
		this.depth = this.bgSprite.depth;
		
		this.GetComponent<AudioSource>().mute = isMute;
	}
	
	// Update is called once per frame
	void Update ()
	{

		// Moves at the constant moveVec set by Restore for move_sec, then snaps to the target cell
		// so frame-time error does not leave the stone off the grid.
		if( this.state == STATE.RESTORE )
		{
			this.timeCheck += Time.deltaTime;
			
			this.transform.localPosition += moveVec * Time.deltaTime;
			
			if( this.timeCheck >= move_sec )
			{
				this.state = STATE.IDLE;
				
				this.SetPosition( target );
				
				this.bgSprite.depth = this.depth;
				
				StoneManager.GetInstance().RestoreComplete( this );
			}
		}
		else if( this.state == STATE.MOVE )
		{
			this.timeCheck += Time.deltaTime;

			this.transform.localPosition += this.moveVec * Time.deltaTime;


			// Shake reuses the MOVE state with a longer duration and reports ShakeComplete instead
			// of MoveComplete.
			float endTime = this.shakeMode ? shake_sec : move_sec;

			if( this.timeCheck >= endTime )
			{
				this.state = STATE.IDLE;
				
				this.SetPosition( target );

				this.bgSprite.depth = this.depth;


				if( shakeMode )
				{
					shakeMode = false;
					StoneManager.GetInstance().ShakeComplete( this );
				}
				else
				{
					StoneManager.GetInstance().MoveComplete( this );
				}



			}
		}
		else if( this.state == STATE.BOMB_IN )
		{
			// Speed starts at fade_in_first_speed and grows along its own direction; the leg ends
			// by distance travelled, not by time, and then BombOut starts from the snapped point.
			this.moveVec += moveVec.normalized * fade_in_accelation * Time.deltaTime;
			
			this.transform.localPosition += this.moveVec * Time.deltaTime;

			
			if( Vector3.Distance( this.moveStartVec, this.transform.localPosition ) >= this.distance )
			{
				this.state = STATE.IDLE;

				this.transform.localPosition = targetPosition;

				this.BombOut();
			}
		}
		else if( this.state == STATE.BOMB_OUT )
		{
			this.moveVec += moveVec.normalized * fade_in_accelation * Time.deltaTime;
			
			this.transform.localPosition += this.moveVec * Time.deltaTime;
			
			if( Vector3.Distance( this.moveStartVec, this.transform.localPosition ) >= this.distance )
			{
				this.state = STATE.IDLE;
				
				this.transform.localPosition = targetPosition;
				
				// Bomb set the lock; without clearing it here, Remove would return immediately.
				this.removeLock = false;
				this.Remove( this.endCallback );
			}
		}
		else if( this.state == STATE.DROP )
		{
			this.dropSpeed += this.dropAcc * Time.deltaTime;

			this.transform.localPosition += this.dropSpeed * Time.deltaTime;

			// The drop ends once y reaches or passes the landing height; DropComplete then snaps
			// the stone onto the grid.
			if( this.transform.localPosition.y <= this.dropPosition.y )
			{
				DropComplete();
			}
		}
		else if( this.state == STATE.APEAR )
		{
			this.dropSpeed += this.apearAcc * Time.deltaTime;
			
			if( this.dropSpeed.y > minmumSpeed )
			{
				this.dropSpeed.y = minmumSpeed;
			}
			
			
			this.transform.localPosition += this.dropSpeed * Time.deltaTime;

			
			if( this.transform.localPosition.y <= this.dropPosition.y )
			{				
				this.state = STATE.IDLE;
				
				this.SetPosition( target );

				this.GetComponent<Animation>().Play( "Landed" );

				// Apear's callback is called here directly rather than through StoneManager.
				this.endCallback( this );
			}
		}
		else if( this.state == STATE.REMOVE )
		{
			this.timeCheck += Time.deltaTime;
			
			// Waits remove_sec for the boom animation, reports completion, then enters DESTROY.
			if( this.timeCheck >= remove_sec )
			{
				RemoveComplete();
				this.Destroy();
			}
		}
		else if( this.state == STATE.DESTROY )
		{			
			// Checks the audio source each frame and destroys the GameObject only after the
			// removal sound stops; DEATH keeps every branch from matching again.
			if( !this.GetComponent<AudioSource>().isPlaying )
			{
				this.state = STATE.DEATH;
				
				Destroy( this.gameObject );
			}
		}
		else if( this.state == STATE.CROSS_REMOVE )
		{
			this.timeCheck += Time.deltaTime;
			
			// Alpha rises linearly from 0 to 1 over crossFadeInTime, so stones farther from the
			// cross center are removed later; for the center stone the time is 0 and removal
			// happens on the first frame.
			this.effectSprite.alpha = this.timeCheck / this.crossFadeInTime;
			
			if( this.timeCheck >= this.crossFadeInTime )
			{
				this.state = STATE.IDLE;
				this.effectSprite.alpha = 1;
				this.effectSprite.gameObject.SetActive( false );
				
				this.Remove( this.endCallback );
			}
		}

		// Runs every frame in every state, keeping the background sprite centred on the stone.
		this.bgSprite.transform.localPosition = Vector3.zero;
	}
	
	
	
	public SYMBOL GetSymbol()
	{
		return this.symbol;
	}
	
	public S_SYMBOL GetSpecialSymbol()
	{
		return this.sSymbol;
	}
	
	public Position GetPosition()
	{
		return this.position.Clone();
	}
	
	public void SetPosition( Position position )
	{
		this.position = position;
		
		this.transform.localPosition = GetWorldPosition( position );
	}
	
	public void SetSymbol( SYMBOL _symbol )
	{
		this.symbol = _symbol;

		// An enum's GetHashCode yields its integer value, so this picks row 0 by symbol index.
		this.bgSprite.spriteName = symbol_sprite_name[0][_symbol.GetHashCode()];
	}

	public bool IsSpecial()
	{
		return isSpecial;
	}

	public void SetIsSpecial( bool isSpecial )
	{
		this.isSpecial = isSpecial;
	}
	
	public void SetSpecialSymbol( S_SYMBOL _sSymbol )
	{
		// Applies any pending multiplier before the stone turns special.
		MultiplyCheck();
		
		this.isSpecial = true;
		
		// Special stones carry NOTHGING as their normal symbol, so Remove skips the weapon-life
		// update for them.
		this.symbol = SYMBOL.NOTHGING;
		
		this.sSymbol = _sSymbol;
		
		this.bgSprite.spriteName = symbol_sprite_name[this.sSymbol.GetHashCode()][0];
	}
	
	public void MakeStar()
	{
		this.SetSpecialSymbol( S_SYMBOL.STAR );
	}
	
	public void MakeCross()
	{
		this.SetSpecialSymbol( S_SYMBOL.CROSS );
		
		this.GetComponent<AudioSource>().clip = Resources.Load( "Audio/plus" ) as AudioClip;
	}
	
	public void MakeBomb()
	{
		this.SetSpecialSymbol( S_SYMBOL.BOMB );
		
		this.GetComponent<AudioSource>().clip = Resources.Load( "Audio/bomb" ) as AudioClip;
	}

	private void MultiplyCheck()
	{
		if( this.isMultiply )
		{
			this.isMultiply = false;
			// The GUI multiplier takes the stone's value if that is larger, otherwise rises by
			// one; e.g. GUI 3 with a stone at x2 gives 4, and GUI 1 with x5 gives 5.
			if( GUIManager.GetInstance().Multiply < this.multiply )
			{
				GUIManager.GetInstance().Multiply = this.multiply;
			}
			else
			{
				GUIManager.GetInstance().Multiply++;
			}

			StoneManager.GetInstance().MultiplyStoneRemove();

			this.label.gameObject.SetActive( false );
		}
	}

	public bool IsMultiply()
	{
		return this.isMultiply;
	}
	
	public void MakeMultiPly( int mNum )
	{
		// A value of 1 only hides the label and leaves isMultiply unchanged; any other value marks
		// the multiplier pending and shows it as "x" plus the number.
		switch( mNum )
		{
		case 1:
			this.label.gameObject.SetActive( false );
			return;
		}
			
		this.isMultiply = true;
		
		this.multiply = mNum;
		
		this.SetLabel( "x" + mNum );
	}

	public void InitSymbol()
	{
		SetSymbol( (Stone.SYMBOL)UnityEngine.Random.Range ( 0, Stone.SYMBOL_CNT ) );
	}
	
	public void Toggle()
	{
		if( this.isSelected )
		{
			this.Deselect();
		}
		else
		{
			this.Select();
		}
	}
	
	public void Select()
	{
		this.isSelected = true;
		this.effectSprite.gameObject.SetActive( true );
	}
	
	public void Deselect()
	{		
		this.isSelected = false;
		this.effectSprite.gameObject.SetActive( false );
	}

	public void Hint()
	{
		this.GetComponent<Animation>().Play( "Hint" );
		this.effectSprite.gameObject.SetActive( true );
	}

	public void Nomal()
	{
		this.GetComponent<Animation>().Stop();
		this.transform.localScale = Vector3.one;
		this.effectSprite.gameObject.SetActive( false );
	}

	public bool IsSelected()
	{
		return this.isSelected;
	}
	
	/// <summary>
	/// Y grows upward, matching GetWorldPosition, where a higher Y gives a higher local y.
	/// </summary>
	public Position GetAdjoinPosition( STONE_DIR dir )
	{
		Position p = this.position.Clone();
		
		switch( dir )
		{
		case STONE_DIR.DOWN:
			p.Y --;
			break;
		case STONE_DIR.UP:
			p.Y ++;
			break;
		case STONE_DIR.LEFT:
			p.X --;
			break;
		case STONE_DIR.RIGHT:
			p.X ++;
			break;
		}
		
		return p;
	}
	
	public bool IsAdjoin( Position target )
	{
		int wDist = Mathf.Abs( this.position.X - target.X );
		int hDist = Mathf.Abs( this.position.Y - target.Y );
		
		// Manhattan distance must be exactly 1, so diagonal cells and the stone's own cell do not
		// count.
		return ( wDist + hDist == 1 );
	}
	
	public void Shake( Position position )
	{
		this.shakeMode = true;
		this.Move( position, false, Stone.shake_sec );
	}
	
	public void Move( Position position, bool isUp = false, float endTime = Stone.move_sec )
	{
		this.origin = GetPosition().Clone();
		this.target = position;
		
		Vector3 targetPosition = GetWorldPosition( this.target );

		// The velocity is chosen so that constant speed reaches the target after endTime, the same
		// time Update uses to end the move; it starts from the current transform, not from the
		// cell.
		this.moveVec = (targetPosition - this.transform.localPosition ) / endTime;
		
		if( isUp )
		{
			// Raises the drawing order by one so the stone shows above the piece it crosses;
			// Update restores depth when the move ends.
			this.bgSprite.depth ++;
		}
		
		this.timeCheck = 0;
		
		this.state = STATE.MOVE;
	}
	
	public void Drop( int height )
	{
		this.origin = GetPosition().Clone();
		
		this.target = this.origin.Clone();
		// The target lies height cells below; e.g. a stone at (3,5) with height 2 lands on (3,3),
		// world y -0.
		this.target.Y -= height;
		
		dropPosition = GetWorldPosition( this.target );

		dropSpeed = Vector3.down * drop_first_speed;
		
		this.state = STATE.DROP;
	}
	
	
	public Position Restore( )
	{
		// Goes back to the cell saved by the last Move or Drop and clears origin; returns that
		// cell.
		target = origin;
		origin = null;
		
		Vector3 targetPosition = GetWorldPosition( this.target );

		this.moveVec = (targetPosition - this.transform.localPosition ) / Stone.move_sec;
		
		this.timeCheck = 0;
		
		this.state = STATE.RESTORE;

		this.enabled = true;
		
		return target;
	}
	
	private void DropComplete()
	{							
				
		this.GetComponent<Animation>().Play( "Landed" );

		this.state = STATE.IDLE;
		
		this.SetPosition( target );
		
		this.bgSprite.depth = this.depth;

		
		StoneManager.GetInstance().DropComplete( this );
	}
	
	public void Koong()
	{
		this.GetComponent<Animation>().Play( "Koong" );
	}
	
	public void Remove( EndCallback callback = null )
	{
		// Only the first call acts; Bomb also sets the lock so that the explosion sequence
		// finishes first.
		if( this.removeLock ) return;
		
		this.removeLock = true;
		
		this.GetComponent<AudioSource>().mute = isMute;
		this.label.gameObject.SetActive( false );
		
		
		Stone.removeCnt ++;
		
		this.endCallback = callback;
		
		if( this.symbol != SYMBOL.NOTHGING )
		{
			SpecialWeapons.GetInstance().UpdateLife( this.symbol );
		}
		
		this.MultiplyCheck();
		
		GUIManager gui = GUIManager.GetInstance();

		gui.Score += this.score;
		
		this.RemoveEffect();
		
		this.AttackEffect();
		
		
		// The boom sprite and animation replace the stone's image while REMOVE counts down.
		this.bgSprite.spriteName = "play_stone_boom_01";
		this.boomAnimation.enabled = true;
		this.timeCheck = 0;
		this.state = STATE.REMOVE;
		
		// Makes sure Update runs for the removal even if the component was disabled.
		this.enabled = true;
	}
	
	public void Cross( Position crossPosition, EndCallback callback )
	{
		if( this.removeLock )
		{
			return;
		}
		this.endCallback = callback;
		
		int wDist = Mathf.Abs( crossPosition.X - position.X );
		int hDist = Mathf.Abs( crossPosition.Y - position.Y );
		
		// The delay is the larger axis distance times move_sec; e.g. a stone 3 cells from the
		// cross center is removed after 0.3 seconds.
		int dist = Mathf.Max( wDist, hDist ); 
		
		crossFadeInTime = dist * Stone.move_sec;
		
		timeCheck = 0;
		
		effectSprite.spriteName = "play_stone_effect";
		effectSprite.depth = 6;
		effectSprite.alpha = 0;
		
		effectSprite.gameObject.SetActive( true );
		
		state = STATE.CROSS_REMOVE;
	}
	
	private void RemoveEffect()
	{
		GUIManager.GetInstance().ShowStoneScore( this.position, this.score );
		
		this.GetComponent<AudioSource>().Play();
	}
	
	private void AttackEffect()
	{
		GUIManager.GetInstance().WeaponAttack( this.gameObject.transform.localPosition );
	}
	
	public void Destroy()
	{		
		// Update destroys the object once the removal sound has finished.
		this.state = STATE.DESTROY;
		
		this.GetComponent<Collider>().enabled = false;
	}
	
	private void RemoveComplete()
	{
		// A callback from Remove, Bomb or Cross takes the completion report; otherwise
		// StoneManager gets it.
		if( this.endCallback != null )
		{
			this.endCallback( this );
		}
		else
		{
			StoneManager.GetInstance().RemoveComplete( this );
		}
	}
	
	public int GetColNum()
	{
		// Doubles X and adds 1 on even rows; e.g. (2,4) gives 5 and (2,3) gives 4.
		int col = this.position.X * 2;
		int line = this.position.Y;
		
		bool isEven = ( line % 2 == 0 );
		
		return isEven ? col + 1 : col;
	}
	
	public string GetHashKey()
	{
		// Key built as X_Y, e.g. "3_5" for cell (3,5).
		return String.Format("{0}_{1}", position.X, position.Y);
	}
	
	private void SetLabel( string str )
	{
		this.label.gameObject.SetActive( true );
		this.label.text = str;
	}
	
	public void SetScore( int score )
	{
		this.score = score;
	}
	
	/// <summary>
	/// The first leg moves 70% of the way toward the center at rising speed, then BombOut returns
	/// to the start, and only then Remove runs; a stone 180 units from the center travels 126 in
	/// and 126 back.
	/// </summary>
	public void Bomb( Position center, EndCallback callback )
	{
		this.removeLock = true;
		
		this.endCallback = callback;
		
		this.target = center;
		
		this.targetPosition = GetWorldPosition( center );
		
		this.moveStartVec = this.transform.localPosition;
			
		this.origin = this.position;
			
		this.moveVec = this.targetPosition - this.moveStartVec;
		
		this.distance = Vector3.Distance( Vector3.zero, this.moveVec ) * 0.7f;
		
		this.targetPosition = moveStartVec + moveVec.normalized * this.distance;
			
		this.moveVec = this.moveVec.normalized * fade_in_first_speed;
				
		this.state = STATE.BOMB_IN;
	}
	
	
	public void BombOut()
	{
		
		this.target = this.origin;
				
		this.targetPosition = this.moveStartVec;
		
		this.moveStartVec = this.transform.localPosition;
		
		this.moveVec = this.targetPosition - this.moveStartVec;
		
		this.distance = Vector3.Distance( Vector3.zero, this.moveVec );
		
		this.moveVec = this.moveVec.normalized * fade_in_first_speed;
		
		this.state = STATE.BOMB_OUT;
	}
	
	public static Vector3 GetWorldPosition( Position position )
	{
		// A null position maps to cell (0,0)'s world position.
		if( position == null )
		{
			return start_position;
		}
		return new Vector3( Stone.WIDTH * position.X + start_position.x, Stone.HEIGHT * position.Y + start_position.y, start_position.z) ;
	}
	
	public static int GetRemoveCnt()
	{
		return Stone.removeCnt;
	}
	
	public static void ResetRemoveCnt()
	{
		Stone.removeCnt = 0;
	}
	
	/// <summary>
	/// Starts from the current transform and falls until it reaches the target cell's world y.
	/// </summary>
	public void Apear( Position position, EndCallback callback )
	{
		this.target = position;
		this.endCallback = callback;
		
		dropSpeed = Vector3.down * apear_first_speed;
		
		this.dropPosition = GetWorldPosition( this.target );
		
		this.timeCheck = 0;
		
		this.state = STATE.APEAR;
	}
}
