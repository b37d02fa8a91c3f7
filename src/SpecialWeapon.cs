/*
 * Runs one special weapon token. The token shows a board symbol while it waits in a slot, counts
 * down a life, and once active flies to the player, spins off to the right and knocks back
 * monsters it touches. SetIndex slides it to a slot, and only slot 0 becomes active on arrival.
 * Attack then takes it through ATTACK and THROW, and any HIT pauses the THROW. Once it is off
 * screen it sends Ready to its parent and destroys itself. Update is turned off while idle and
 * turned back on by each move.
 */
using UnityEngine;

public class SpecialWeapon : MonoBehaviour {

	/// <summary>
	/// Update only acts on ATTACK, THROW, MOVE and HIT. The other states do nothing there.
	/// </summary>
	public enum STATE{
		WAIT,
		ATTACK,
		THROW,
		DESTORY,
		MOVE,
		ACTIVE,
		HIT,
	}

	private readonly static Vector3 playerPosition = new Vector3(130, -270, 0);

	/// <summary>
	/// Row 0 holds the inactive sprites and row 1 the active ones. Both are indexed by the symbol's
	/// enum value.
	/// </summary>
	private readonly string[][] symbol_sprite_name = new string[][]{
		new string[]{"play_bstone_01", "play_bstone_02", "play_bstone_03", "play_bstone_04", "play_bstone_05", "play_bstone_06"},
		Stone.symbol_sprite_name[0]
	};
	private const float r_speed = -900f;
	private const float move_sec = 0.5f;
	private const float drop_sec = 0.3f;
	private const float throw_first_speed = 700f;
	private const float throw_accelation = 2000;
	private const float hit_time = 0.5f;

	public UISprite symbolSprite;
	public UISprite weaponSprite;
	public UILabel label;

	public int Level;
	public int Damage;
	
	private int life;
	private int index;
	private Stone.SYMBOL symbol;
	private int weaponNum;

	private Animator anim;
	private Monster hitMonster;

	private STATE state = STATE.WAIT;

	private Vector3 moveVec;
	private Vector3 targetVec;	//이동 시킬 지점

	private float timeCheck;
	private bool showEffect;
	private bool isActive;

	public Stone.SYMBOL Symbol{
		set{
			symbol = value;
			// The row follows isActive, so setting Symbol after Active gives the active sprite.
			symbolSprite.spriteName = symbol_sprite_name[isActive?1:0][symbol.GetHashCode()];
			Rect rect = symbolSprite.GetAtlasSprite().inner;
			symbolSprite.transform.localScale = new Vector3(rect.width, rect.height, 1);
		}
		get {
			return symbol;
		}
	}

	public int WeaponNum{
		get{return weaponNum;}
		set{
			weaponNum = value;
			weaponSprite.spriteName = "w_" + value;
			Rect rect = weaponSprite.GetAtlasSprite().inner;

			float factor = 0.5f;
			weaponSprite.transform.localScale = new Vector3(rect.width * factor, rect.height * factor, 1);
			weaponSprite.transform.localPosition = new Vector3(0, 0, -5);
		}
	}

	public int Life{
		get{ return life; }
		set{
			life = value;
			// A life of zero or less shows an empty label instead of a number.
			if(life <= 0){
				label.text = string.Empty;
			}else{
				label.text = value.ToString(); 
			}
		}
	}


	/// <summary>
	/// RandomSymbol writes the field directly, so no sprite changes here. SetIndex or Active draws
	/// it later.
	/// </summary>
	void Start () {
		if( Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON ) {
			Life = SpecialWeapons.TUTORIAL_LIFE;
		}else{
			Life = SpecialWeapons.MAX_LIFE;
		}
		enabled = false;
		RandomSymbol();
		anim = transform.GetComponent<Animator>();
	}


	void Update () {
		switch( state ){
		case STATE.ATTACK:
			timeCheck += Time.deltaTime;
			transform.localPosition += moveVec * Time.deltaTime;
			transform.Rotate(Vector3.forward * r_speed * Time.deltaTime);
			// After drop_sec the token snaps to the exact target, since frame steps seldom add up
			// to it exactly.
			if( timeCheck >= drop_sec ){
				transform.localPosition = targetVec;
				Throw();
			}
			break;
		case STATE.THROW:
			moveVec.x += throw_accelation * Time.deltaTime;
			transform.localPosition += moveVec * Time.deltaTime;
			transform.Rotate(Vector3.forward * r_speed * Time.deltaTime);
			// The constant 700 doubles as the x limit past which the token counts as gone.
			if( transform.localPosition.x > throw_first_speed) {
				state = STATE.WAIT;
				enabled = false;
				// The parent's Ready moves the next queued weapon into place.
				transform.parent.SendMessage("Ready");
				Destroy(gameObject);

				//튜토리얼 일때 
				if( Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON ){
					StoneManager.GetInstance().mTutoState = StoneManager.eTUTORIAL_STATE.WEAPON_COMPLETE;
					// Finishing the weapon tutorial shows its last step, and closing it ends the
					// tutorial.
					Tutorial.Instance.Show(Tutorial.eSTATE.WEAPON,9,()=>{
					Tutorial.CURR_STATE = Tutorial.eSTATE.COMPLETE;
					Tutorial.Instance.Hide();
					StoneManager.GetInstance().mTutoState = StoneManager.eTUTORIAL_STATE.NONE;
					});
				}
				
			}
			break;
		case STATE.MOVE:
			timeCheck += Time.deltaTime;
			transform.localPosition += moveVec * Time.deltaTime;
			if( timeCheck >= move_sec ){
				state = STATE.WAIT;
				MoveComplete();
			}
			break;
		case STATE.HIT:
			// While hit, the token spins at a tenth of its normal speed for hit_time. It then goes
			// back to THROW with the slower speed that Hit set.
			transform.Rotate(Vector3.forward * r_speed * Time.deltaTime * 0.1f);
			timeCheck += Time.deltaTime;
			if(timeCheck >= hit_time ){
				anim.SetBool("isHit", false);
				state = STATE.THROW;
			}
			break;
		}
	}

	/// <summary>
	/// Puts the token back at its parent's origin with no rotation or physics motion and a full
	/// life.
	/// </summary>
	public void Reset(){
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<Rigidbody2D>().angularVelocity = 0;
		transform.localEulerAngles = Vector3.zero;
		transform.localPosition = Vector3.zero;
		if( Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON ) {
			Life = SpecialWeapons.TUTORIAL_LIFE;
		}else{
			Life = SpecialWeapons.MAX_LIFE;
		}
	}

	//버텀스톤 랜던 심볼 발생
	public Stone.SYMBOL RandomSymbol () {
		// The weapon tutorial always uses symbol b so the steps are predictable.
		if( Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON ) {
			symbol = Stone.SYMBOL.b;
		}else{
			symbol = (Stone.SYMBOL)Random.Range(0, Stone.SYMBOL_CNT);
		}

		return symbol;
	}

	//공격시작
	public void Attack(){
		// Only the token at slot 0, made active on arrival, can attack.
		if(!isActive) return;
		targetVec = playerPosition;
		// Speed is set so the token covers the whole way in drop_sec. For example, 300 units away
		// gives a speed of 1000 per second.
		moveVec = (targetVec - transform.localPosition) / drop_sec;
		timeCheck = 0;
		state = STATE.ATTACK;
		enabled = true;
	}

	/// <summary>
	/// During THROW the x speed starts at 700 and rises by 2000 every second.
	/// </summary>
	private void Throw(){
		state = STATE.THROW;
		moveVec = Vector3.right * throw_first_speed;
		symbolSprite.gameObject.SetActive(false);
		weaponSprite.MakePixelPerfect();
	}

	public void Hit(Monster mon){
		// The same monster can't be hit twice in a row, and a weapon with no damage passes
		// through.
		if(mon == hitMonster || Damage <= 0)
			return;
		hitMonster = mon;
		// After a hit the throw restarts at a third of its first speed, about 233.
		moveVec = Vector3.right * throw_first_speed / 3;

		anim.SetBool("isHit", true);
		timeCheck = 0;
		state = STATE.HIT;
	}


	//스페셜 웨폰 셋팅 타겟노드에 위치시킨다.
	public void SetIndex(int index){
		this.index = index;
		NoneActiveForm();
		Move(index);
	}
	
	private void MoveComplete(){
		if( index == 0 ){
			Active();
		}
	}

	private void SetPosition(int index){
		Vector3 position = transform.localPosition;
		position.x = SpecialWeapons.X_POSITION[index];
		transform.localPosition = position;
	}

	public void Active(){
		isActive = true;
		ActiveForm();
	}

	public void NoneActive(){
		isActive = false;
		NoneActiveForm();
	}
	
	private void ActiveForm(){
		transform.localScale = Vector3.one * 0.8f;
		weaponSprite.gameObject.SetActive(true);
		label.gameObject.SetActive(true);

		symbolSprite.spriteName = symbol_sprite_name[1][symbol.GetHashCode()];
		Rect rect = symbolSprite.GetAtlasSprite().inner;
		symbolSprite.transform.localScale = new Vector3(rect.width, rect.height, 1);
	}
	
	private void NoneActiveForm(){
		transform.localScale = Vector3.one;
		weaponSprite.gameObject.SetActive(false);
		label.gameObject.SetActive(false);

		symbolSprite.spriteName = symbol_sprite_name[0][symbol.GetHashCode()];
		Rect rect = symbolSprite.GetAtlasSprite().inner;
		symbolSprite.transform.localScale = new Vector3(rect.width, rect.height, 1);
	}

	private void Move( Vector3 position ){
		// Lower slots are drawn on top. Slot 0 gets depths 14 and 17, slot 3 gets 11 and 14.
		symbolSprite.depth = 14 - index;
		weaponSprite.depth = 17 - index;

		targetVec = position;
		// Speed is set so the slide takes exactly move_sec, whatever the distance.
		moveVec = (position - transform.localPosition) / move_sec;
		timeCheck = 0;
		state = STATE.MOVE;
		enabled = true;
	}
	
	private void Move( int index ){
		Vector3 position = transform.localPosition;
		position.x = SpecialWeapons.X_POSITION[index];
		Move(position);
	}



	void OnTriggerEnter2D( Collider2D col ){
		// The monster's collider sits on a child object, so the Monster component is read from its
		// parent.
		if(col.tag == "MON"){
			Hit( col.transform.parent.GetComponent<Monster>() );
		}
	}
}
