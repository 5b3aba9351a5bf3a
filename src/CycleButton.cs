/*
 * Steps a label through a fixed list of option strings. Cycle advances and wraps around, and
 * SetChoice jumps to a named option.
 */
using UnityEngine;

public class CycleButton : MonoBehaviour {
	public string[] options;
	public int currentOptionIndex;
	public UILabel label;
	
	public CycleButton() {}
	
	public void Start() {
		// Falls back to a UILabel on the same object when none is assigned.
		if(label == null)
			label = GetComponent<UILabel>();
	}
	
	public string CurrentChoice() {
		return options[currentOptionIndex];
	}
	
	public void SetChoice(string choice) {
        Debug.Log("Set choice: " + choice);
		for(int i = 0; i < options.Length; i++) {
			// The match ignores case. With no match, the index and label stay unchanged.
			if(options[i].ToLower() == choice.ToLower()) {
				currentOptionIndex = i;
				label.text = options[currentOptionIndex];
				break;
			}
		}
	}
	
	public void Cycle() {
        Debug.Log("Cycle");
		currentOptionIndex++;
		// Wraps around: with 3 options, index 2 advances to 0.
		if(currentOptionIndex >= options.Length) {
			currentOptionIndex = 0;
		}
		label.text = options[currentOptionIndex];
	}
}
