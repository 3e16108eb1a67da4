using UnityEngine;

public class EnigmeTorcheEventScript : MonoBehaviour {
	public string entrycode;
    public int code;
    [HideInInspector] public int order;
    private int[] possibilities;
    public int torcheOn;
    public GameObject coffre;

	void Awake () {
        GlobalManagerScript.gm.eManager.currentEvent = Evenements.Enigme;
        torcheOn = 0;
	}

    void Start()
    {
        TirageAuSort();
    }

    void TirageAuSort()
    {
        // All 24 orderings of the digits 1 to 4, one per torch order; Range excludes its max, so
        // every index is valid.
        possibilities = new int[] {1234, 1324, 1423, 1243, 1342, 1432, 2134,2143, 2314, 2341,2413,2431, 3124,3142,3421, 3412, 3214, 3241, 4321,4312,4231,4213,4132,4123};
        int randCode = possibilities[Random.Range (0,possibilities.Length)];
        order = randCode;
        code = randCode;
    }
}
