using UnityEngine;

public class MultiTest : MonoBehaviour {

  // Use this for initialization
	void Start () {
    string[, ]	array	= new string[5, 5];
    for(int i = 0; i < array.GetLength(0); i++) {
      for(int j = 0; j < array.GetLength(1); j++) {
        array[i, j] = i + " " + j;
      }
    }

    // Foreach walks the 2D array row by row: "0 0", "0 1" … "4 4", 25 lines.
    foreach(string s in array) {
      Debug.Log(s);
    }
	}

	// Update is called once per frame
	void Update () {
	
	}
}
