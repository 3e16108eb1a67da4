// Stand-in for the 2D Toolkit text mesh component: text and colour as plain state; Commit has no mesh to rebuild.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	public void Commit()
	{
	}
}
