/*
 * Holds the number that MapScript reads to label a map piece's level.
 */
using UnityEngine;

public class PieceScript : MonoBehaviour
{

	public int numero;
	
}
