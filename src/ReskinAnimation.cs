/*
 * After animation each frame, swaps every child sprite for the same-numbered frame from another
 * sprite sheet, so one set of animations can show a different skin.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReskinAnimation : MonoBehaviour {

	public string spriteSheetName;
	

	SpriteRenderer[] sRenderer;
	
	// Hash table: Dictionary has lower iterating yet faster retrieval (for a large amount of items)
	Dictionary<string, Sprite> spriteSheetDict;
	
	
	void Start () 
	{
		
	}
	
	public void init()
	{
		
		sRenderer = GetComponentsInChildren<SpriteRenderer>();
		
		spriteSheetDict = new Dictionary<string, Sprite>();
		
		// Keys are the text after the last underscore, so a sprite named run_12 is stored under
		// 12; two sprites with the same suffix make Add throw.
		Sprite[] splitSprites = Resources.LoadAll<Sprite>("Sprites/Characters/" + spriteSheetName);
		for (int i = 0; i < splitSprites.Length; i++)
		{
			int pos = splitSprites[i].name.LastIndexOf('_');
	 		string index = splitSprites[i].name.Substring(pos + 1);
			
			spriteSheetDict.Add(index, splitSprites[i]);
		}
	}
	
	/// <summary>
	/// Runs after the Animator has set this frame's sprites; init must have run first, since it is
	/// what assigns sRenderer.
	/// </summary>
	void LateUpdate () 
	{
		foreach (SpriteRenderer child in sRenderer)
		{
			string currSpriteName = child.sprite.name;
			int pos = currSpriteName.LastIndexOf('_');
	 		string currIndex = currSpriteName.Substring(pos + 1);

			if (spriteSheetDict.ContainsKey(currIndex))
			{
				child.sprite = spriteSheetDict[currIndex];
			}
		}
	}
}
