/*
 * Shows a letter texture centred on screen and sized by screen height until any key is pressed.
 * Every show or hide restarts a 0.2 s cooldown, so the key press that opened the letter cannot
 * close it at once.
 */
using UnityEngine;


public class Letter : MonoBehaviour
{

    public Texture2D letter;
    public float letterHeight;
    public float letterAspect;

    private float clickCooldown;
    private float clickCooldownCounter;


    public bool ShowingLetter
    {
        get;
        set;
    }

    private void Start() {
        ShowingLetter = false;
        clickCooldown = 0.2f;
        clickCooldownCounter = 0f;
    }


    private void Update() {
        if (ShowingLetter && Input.anyKey && clickCooldownCounter <= 0) {
            HideLetter();
        }

        if (clickCooldownCounter > 0) {
            clickCooldownCounter -= Time.deltaTime;
        }
    }

    public void ShowLetter() {
        if (clickCooldownCounter <= 0) {
            clickCooldownCounter = clickCooldown;
            ShowingLetter = true;
        }
    }

    public void HideLetter() {
        if (clickCooldownCounter <= 0) {
            clickCooldownCounter = clickCooldown;
            ShowingLetter = false;
        }
    }


    private void OnGUI() {
        if (ShowingLetter) {
            // For example, with height 1080, letterHeight 0.8 and aspect 0.7, the letter is 864
            // tall and 604.8 wide, and its left edge sits 302.4 left of the screen centre.
            GUI.DrawTexture(new Rect(Screen.width*0.5f - Screen.height*letterHeight*letterAspect*0.5f, Screen.height*0.5f - Screen.height*letterHeight*0.5f, Screen.height*letterHeight*letterAspect, Screen.height*letterHeight), letter);
        }
    }
}
