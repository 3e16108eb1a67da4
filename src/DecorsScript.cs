/*
 * Swaps the attached tk2dSprite to a randomly numbered variant; ChoseTexture needs Start to have
 * run first.
 */
using UnityEngine;

public class DecorsScript : MonoBehaviour {
	
	public int howManyTexture;
	public string textureName;
	private tk2dSprite sprite;
	
	//changes a random sprite of an object
	void Start(){
		sprite = gameObject.GetComponent<tk2dSprite>();
	}
	
	public void ChoseTexture(){
		// Integer Random.Range excludes the max, so howManyTexture 3 yields 1 to 3.
		int r = Random.Range(1,howManyTexture+1);
		int spriteID = sprite.GetSpriteIdByName(textureName + r);
		sprite.SetSprite(spriteID);
	}
}
