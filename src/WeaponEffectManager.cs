/*
 * Spawns weapon and missile effects as its own children and ends the game once they are done.
 * Start clears any children from the scene. Update calls GameOver once the game reaches the last
 * attack stage, no effect children remain and the player's final attack has passed its target.
 */
using UnityEngine;

public class WeaponEffectManager : MonoBehaviour {

	public void Attack(Vector3 position){
		GameObject prefab = Resources.Load( "Prefabs/Game/Weapon" ) as GameObject;
		Transform tr = Instantiate( prefab ).transform;
		tr.parent = transform;
		tr.localScale = Vector3.one;
		tr.localPosition = position;
		tr.SendMessage("Attack");
	}
	
	public void ShootMissile(Position start, Position end){
		StoneMissile.MakeMissile(transform, start, end);
	}
	
	void Start () {
		// Children are destroyed from the last index down, which keeps each remaining index valid
		// during the loop.
		for( int i = this.transform.childCount - 1 ; i >= 0 ; i-- ) {
			Destroy(this.transform.GetChild(i).gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( StoneManager.GetInstance().State >= GAME_STATE.WAIT_LAST_ATTACK && this.transform.childCount == 0 && PlayerCharacter.mStateAttack >= 2 ){
			StoneManager.GetInstance().GameOver();
			// Turning itself off makes GameOver run only once.
			this.enabled = false;
		}
	}
}
