// Stand-in for the 2D Toolkit sprite collection, named by src/tk2dRuntime/ISpriteCollectionForceBuild.cs; the names live in tk2dSprite's shared table.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
