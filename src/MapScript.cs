/*
 * Shows the level-select map. AfficherPuzzlePieces reveals the puzzle pieces for the unlocked
 * level saved in PlayerPrefs and hides the rest, and AfficherPuzzleInformations labels the chosen
 * piece's level. The unlocked level is read once in Awake, so a later change to the saved value is
 * not seen by this instance.
 */
using UnityEngine;

public class MapScript : MonoBehaviour
{
	public GameObject selectInterface;
	private int unlockedLevel;
	
	void Awake()
	{
		// Without the key, unlockedLevel is 0 and the default case applies.
		if(PlayerPrefs.HasKey("PlayerUnlockedLevel")) unlockedLevel = PlayerPrefs.GetInt("PlayerUnlockedLevel");
		else unlockedLevel = 0;
		
	}
	public void AfficherPuzzlePieces()
	{	
		selectInterface.SetActive(false);
		
		// Only 1, 2, 5, 8 and 9 have their own cases. Any other value, including 3, 4, 6 and 7,
		// shows only piece 1.
		switch (unlockedLevel)
		{	
		// Niveau 0	
	        default: 
					//	Montre la piece 1
			GameObject.Find("Piece1").SetActive(true);
			
			// GameObject.Find returns only active objects. The hiding block therefore runs only
			// while the guard piece is still active, and once a piece is hidden it can no longer
			// be found by name here.
			if (GameObject.Find("Piece2")) {
				GameObject.Find("Piece2").SetActive(false);
				GameObject.Find("Piece3").SetActive(false);
				GameObject.Find("Piece4").SetActive(false);
				GameObject.Find("Piece5").SetActive(false);
				GameObject.Find("Piece6").SetActive(false);
				GameObject.Find("Piece7").SetActive(false);
				GameObject.Find("Piece8").SetActive(false);
				GameObject.Find("Piece9").SetActive(false);
			}
			
	            break;
	            
	            
	    // Niveau 1        
	        case 1:
					//	Montre la piece 1 et la piece 2
            GameObject.Find("Piece1").SetActive(true);
            GameObject.Find("Piece2").SetActive(true);
        		
        		// Cache les autres pieces
		     if (GameObject.Find("Piece3")) {
            	// In this case piece 3 is the guard, so pieces 3 to 9 are hidden only while piece
            	// 3 is still active.
            	GameObject.Find("Piece4").SetActive(false);
        		GameObject.Find("Piece3").SetActive(false);
		        GameObject.Find("Piece5").SetActive(false);
		        GameObject.Find("Piece6").SetActive(false);
            	GameObject.Find("Piece7").SetActive(false);
		        GameObject.Find("Piece8").SetActive(false);
            	GameObject.Find("Piece9").SetActive(false);
        	}	
	            break;
		
		//	Niveau 2
			case 2:
					
					// Montre piece 1 piece 2 et piece 5
			GameObject.Find("Piece1").SetActive(true);
            GameObject.Find("Piece2").SetActive(true);
            GameObject.Find("Piece5").SetActive(true);
			
				// Cache les autres pieces
		    	if (GameObject.Find("Piece4")) {
        		// Piece 5 is shown, so the hide list skips it and the guard moves to piece 4,
        		// which every later case also hides.
        		GameObject.Find("Piece3").SetActive(false);
            	GameObject.Find("Piece4").SetActive(false);
		        GameObject.Find("Piece6").SetActive(false);
            	GameObject.Find("Piece7").SetActive(false);
		        GameObject.Find("Piece8").SetActive(false);
            	GameObject.Find("Piece9").SetActive(false);
		    }
			break;
		
		
		// Niveau 5
			case 5:
					// Montre piece 1 piece 2 piece 5 piece 6 et piece 8
			GameObject.Find("Piece1").SetActive(true);
            GameObject.Find("Piece2").SetActive(true);
            GameObject.Find("Piece5").SetActive(true);
			GameObject.Find("Piece6").SetActive(true);			
            GameObject.Find("Piece8").SetActive(true);
			
				// Cache les autres pieces
		    if (GameObject.Find("Piece4")) {
        		GameObject.Find("Piece3").SetActive(false);
            	GameObject.Find("Piece4").SetActive(false);
		        GameObject.Find("Piece7").SetActive(false);
            	GameObject.Find("Piece9").SetActive(false);
		    }
		    break;
			
			
		// Niveau 8
			case 8:
					// Montre piece1 piece 2 piece 5 piece 6 piece 9 piece 8
			GameObject.Find("Piece1").SetActive(true);
            GameObject.Find("Piece2").SetActive(true);
            GameObject.Find("Piece5").SetActive(true);
		    GameObject.Find("Piece6").SetActive(true);
			GameObject.Find("Piece9").SetActive(true);
			GameObject.Find("Piece8").SetActive(true);

				// Cache les autres pieces
		    if (GameObject.Find("Piece4")) {
        		GameObject.Find("Piece3").SetActive(false);
            	GameObject.Find("Piece4").SetActive(false);
            	GameObject.Find("Piece7").SetActive(false);
			}
			
			break;
		// Level 9 shows and hides the same pieces as level 8.
		case 9:
					// Montre piece1 piece 2 piece 5 piece 6 piece 9 piece 8
			GameObject.Find("Piece1").SetActive(true);
            GameObject.Find("Piece2").SetActive(true);
            GameObject.Find("Piece5").SetActive(true);
		    GameObject.Find("Piece6").SetActive(true);
			GameObject.Find("Piece9").SetActive(true);
			GameObject.Find("Piece8").SetActive(true);
				
				// Cache les autres pieces
		    if (GameObject.Find("Piece4")) {
        		GameObject.Find("Piece3").SetActive(false);
            	GameObject.Find("Piece4").SetActive(false);
            	GameObject.Find("Piece7").SetActive(false);
			}
			
			break;


        }

	}
	
	public void AfficherPuzzleInformations(GameObject piece)
	{
		// The info panel is shown here and hidden again by AfficherPuzzlePieces.
		selectInterface.SetActive(true);
		
		int numero = piece.GetComponent<PieceScript>().numero;
		
		// Numbers 1, 2, 5, 8 and 9 show tower levels 1 to 5, while 3, 4, 6 and 7 show Infinite,
		// Challenge, Boss and Special. Any other number leaves the label unchanged.
		if (numero == 1)
		{
			GameObject.Find("LevelTower/Level").GetComponent<tk2dTextMesh>().text = "1";
		} else if (numero == 2)
		{
			GameObject.Find("LevelTower/Level").GetComponent<tk2dTextMesh>().text = "2";
		} else if (numero == 3)
		{
			GameObject.Find("LevelTower/Level").GetComponent<tk2dTextMesh>().text = "Infinite";
		} else if (numero == 4)
		{
			GameObject.Find("LevelTower/Level").GetComponent<tk2dTextMesh>().text = "Challenge";
		} else if (numero == 5)
		{
			GameObject.Find("LevelTower/Level").GetComponent<tk2dTextMesh>().text = "3";
		} else if (numero == 6)
		{
			GameObject.Find("LevelTower/Level").GetComponent<tk2dTextMesh>().text = "Boss";
		} else if (numero == 7)
		{
			GameObject.Find("LevelTower/Level").GetComponent<tk2dTextMesh>().text = "Special";
		} else if (numero == 8)
		{
			GameObject.Find("LevelTower/Level").GetComponent<tk2dTextMesh>().text = "4";
		} else if (numero == 9)
		{
			GameObject.Find("LevelTower/Level").GetComponent<tk2dTextMesh>().text = "5";
		}
				
	}
	
}
