/*
 * Picks the card back sprite and stretch margins for an Image every frame, in edit mode too, from
 * a fixed or position-derived orientation. The pool of three back sprites is created lazily and
 * shared by all instances.
 */
using UnityEngine;
using TorsaRen;
using UnityEngine.UI;

//This class is setting style of left and right gameCard
[ExecuteInEditMode]
public class CardBackSetter : SGBehaviour 
{
	#region NESTED TYPES
	public enum Orientation{Left, Center, Right, Auto};
	#endregion

	//Static Column, Row, Singleton
	private static SpritePool spritePool;

	//Members
	[SerializeField] Orientation orientation;
	Image cardBack;

	//Methods
	protected override void Awake() 
	{
		base.Awake();
	    
	}

	void Update()
	{
		if(spritePool == null){
			spritePool = new SpritePool ("Sprites/Cards/", new string[]{"CardBackCenter", "CardBackLeft", "CardBackRight"});
		}

		if(cardBack == null){
			cardBack = GetComponent<Image>();
		}

		Orientation _Orientation = orientation;
		// Auto resolves from world x: anything within 1 of zero is Center, so x = 0.5 gives Center
		// and x = -3 gives Left.
		if(orientation == Orientation.Auto){
			if(Mathf.Abs(transform.position.x) < 1)
				_Orientation = Orientation.Center;
			else if(transform.position.x < 0)
				_Orientation = Orientation.Left;
			else if(transform.position.x > 0)
				_Orientation = Orientation.Right;
		}	

		if(_Orientation == Orientation.Left){
			cardBack.rectTransform.SetStretched(-1, 7, -7, 1);
			
		}
		if(_Orientation == Orientation.Right){
			cardBack.rectTransform.SetStretched(-7, 1, -7, 1);
			
		}
		if(_Orientation == Orientation.Center){
			cardBack.rectTransform.SetStretched(-4, 4, -7, 1);	
		}

		// By this point the orientation is never Auto, so the name is one of the three pooled
		// sprites, e.g. CardBackLeft.
		cardBack.sprite = spritePool.Get("CardBack"+_Orientation);
	}
}
