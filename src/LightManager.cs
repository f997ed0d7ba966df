/*
 * Holds the light supply and drains one unit every four seconds. It shows the supply as a label
 * and as a meter scaled by value over 100, and counts down to a game over once the supply reaches
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class LightManager : MonoBehaviour
{
    public float lightVal;
    public Text lightLbl;
    public RectTransform MeterFill;
    public Text GameoverLbl;
    int counter;
    bool Gameover_detected;
    // Use this for initialization
    void Start()
    {
        InvokeRepeating("Fade", 4, 4);
        GameoverLbl.text = string.Empty;
        Gameover_detected = false;
        counter = 3;
    }

    // Update is called once per frame
    void Update()
    {
        lightLbl.text = "Light: " + (int)lightVal;
        var scale = MeterFill.localScale;
        scale.x = lightVal / 100f;
        MeterFill.localScale = scale;
        if (lightVal <= 0&&!Gameover_detected)
        {
            Gameover_detected = true;
            InvokeRepeating("gameoverCounter", 1, 1); 
        }
    }

    public void LoseLight(float lightValue)
    {
        // Only checks that light is positive before subtracting, so a single cost can take it
        // below zero.
        if (lightVal > 0)
            lightVal -= lightValue;
    }

    public void GainLight(float lightValue)
    {
        lightVal += lightValue;
    }

    void Fade()
    {
        lightVal--;
    }

    /// <summary>
    /// Runs once a second: the first three calls show 3, 2 and 1, and the fourth requests a reload
    /// of the current scene while labelling 0.
    /// </summary>
    void gameoverCounter()
    {
        if (counter == 0)
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        GameoverLbl.text = "You are out of light.\n" + counter;
        counter--;
    }
}
