/*
 * Menu click sound: ButtonClick plays btnClickSound once on btnClickAudioSource, or logs a warning
 * if either is unset.
 */
using UnityEngine;

public class MenuSoundManager : AbstractSoundManager {
	
	public AudioSource musicAudioSource;
	public AudioSource btnClickAudioSource;
	
	public AudioClip btnClickSound;
	
	public void ButtonClick() {
		playSpecificSoundOnSource( btnClickAudioSource, btnClickSound );
	}
}
