/*
 * Mirrors the player's health, stamina and score into the HUD every frame, reading everything
 * through World.instance.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UISystem : MonoBehaviour
{
    public Image[] healthHearts;
    public Slider staminaSlider;
    public TextMeshProUGUI highscoreText;

    void Start()
    {
        if (World.instance.playerCharacter && staminaSlider)
        {
            staminaSlider.enabled = true;
            staminaSlider.maxValue = World.instance.playerCharacter.maxStaminaValue;
            staminaSlider.value = World.instance.playerCharacter.currentStamina;
        }
    }

    public void Update()
    {
        for (int i = 0; i < healthHearts.Length; i++)
        {
            // Heart i is red while i is below current health; e.g. health 2 shows the first two
            // hearts red and the rest black.
            if (i < World.instance.playerCharacter.currentHealth)
            {
                healthHearts[i].color = Color.red;
            }
            else
            {
                healthHearts[i].color = Color.black;
            }
        }

        if (staminaSlider)
        {
            // The slider is written only when the value changed.
            if (staminaSlider.value != World.instance.playerCharacter.currentStamina)
            {
                staminaSlider.value = World.instance.playerCharacter.currentStamina;
            }
        }

        if (highscoreText)
        {
            highscoreText.text = World.instance.GetScore().ToString();
        }
    }
}
