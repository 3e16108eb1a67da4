// Stand-in for the 2D Toolkit sprite definition, as returned by tk2dSprite.CurrentSprite: its name only.
public class tk2dSpriteDefinition
{
	public string name;

	internal tk2dSpriteDefinition(string name)
	{
		this.name = name;
	}

	public override string ToString()
	{
		return name;
	}
}
