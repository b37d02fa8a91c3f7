/*
 * Spawns short-lived board effects under this object. These are a score label at a cell's world
 * position, a lightning effect placed at a cell, and an explosion at a local position.
 */
using UnityEngine;

public class StoneScoreEffectManager : MonoBehaviour {

	public GameObject pfStoneScore;
	public GameObject pfExplosion;
	
	public void ShowStoneScore(Position position, int score){
		Vector3 worldPosition = Stone.GetWorldPosition(position);
		ShowLabelEffect(score, worldPosition);
	}
	
	/// <summary>
	/// The prefab is loaded again on every call. Its position comes from a component on the prefab
	/// that receives SetPosition with the cell.
	/// </summary>
	public void ShowCrossEffect(Position position){
		GameObject prefab = Resources.Load( "Prefabs/Game/Lightning" ) as GameObject;
		Transform tr = Instantiate( prefab ).transform;
		tr.parent = this.transform;
		tr.localScale = Vector3.one;
		tr.SendMessage("SetPosition", position);
	}
	
	/// <summary>
	/// Scale is reset to one after parenting so the label keeps its prefab size under this object.
	/// </summary>
	private void ShowLabelEffect(int score, Vector3 position){
		GameObject go = Instantiate( pfStoneScore );
		go.transform.parent = this.transform;
		go.transform.localPosition = position;
		go.transform.localScale = Vector3.one;

		StoneScoreEffect sScore = go.GetComponent<StoneScoreEffect>();
		sScore.Score = score;
		sScore.Act();
	}
	
	/// <summary>
	/// The position given is already local to this object, not a board cell.
	/// </summary>
	private void ShowExplosionEffect(Vector3 localPosition){
		GameObject go = Instantiate( pfExplosion );
		go.transform.parent = this.transform;
		go.transform.localPosition = localPosition;
		go.transform.localScale = Vector3.one;
	}
}
