using UnityEngine;

public class waterBehavior : MonoBehaviour {
	
	// Just the water mesh must have this script attached



	
	Transform water;
	float currentPosition;
	float translationValue;
	float offset = 0.3f;
	int sign = -1;
	
	
	void Start () {
		water = transform;
	}
	
	// Update is called once per frame
	void Update () {
		translationValue = Time.deltaTime * Random.Range(0.1f, 0.3f);
		if (translationValue + currentPosition > offset) {
			// Just correct the rest of the distance
			translationValue = Mathf.Abs(offset - currentPosition);
			currentPosition = 0.0f;
			water.Translate(translationValue * sign, translationValue * -sign, 0f);
			// Flip the sign value for reversing the movement of the water
			sign = -sign;
		}
		else {
			currentPosition += translationValue;
			water.Translate(translationValue * sign, translationValue * -sign, 0f);
		}	
	}
}
