// Stand-in for the 2D Toolkit sprite component: the current sprite (ids from one shared table of names, where any name is valid), scale and colour as plain state.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	// Id 0 is the empty name: a sprite never set.
	static readonly List<string> spriteNames = new List<string> { "" };
	static readonly Dictionary<string, int> spriteIds = new Dictionary<string, int> { { "", 0 } };

	[SerializeField] int spriteId;

	public Vector3 scale = new Vector3(1, 1, 1);
	public Color color = Color.white;

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return new tk2dSpriteDefinition(spriteNames[spriteId]); }
	}

	/// <summary>The name's id in the shared table; a new name gets the next id.</summary>
	public int GetSpriteIdByName(string name)
	{
		int id;
		if (!spriteIds.TryGetValue(name, out id)) {
			id = spriteNames.Count;
			spriteNames.Add(name);
			spriteIds[name] = id;
		}
		return id;
	}

	public void SetSprite(string spriteName)
	{
		spriteId = GetSpriteIdByName(spriteName);
	}

	public void SetSprite(int newSpriteId)
	{
		if (newSpriteId < 0 || newSpriteId >= spriteNames.Count) {
			throw new System.ArgumentOutOfRangeException("newSpriteId", "No sprite has id " + newSpriteId + ".");
		}
		spriteId = newSpriteId;
	}
}
