/*
 * Moves a UI background image vertically in proportion to the main camera's height, using sizes
 * measured once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BgParallax : MonoBehaviour
{

    public float LevelHeight;

    Camera cam;
    RectTransform rectTrans;
    float imageHeight;
    float canvasHeight;

    // Use this for initialization
    void Start()
    {
        cam = Camera.main;
        rectTrans = (RectTransform)transform;
        Texture2D texture = GetComponent<Image>().sprite.texture;
        // Image height once scaled to the rect's width with aspect kept, e.g. 512x1024 texture at
        // width 400 gives 800.
        imageHeight = (float)texture.height / texture.width * rectTrans.rect.width;
        canvasHeight = (transform.parent as RectTransform).rect.height;
    }

    // Update is called once per frame
    void Update()
    {
        float ratio = cam.transform.position.y / LevelHeight;
        // Offset runs from 0 at camera y 0 down to the image's overflow past the canvas at y
        // LevelHeight.
        rectTrans.anchoredPosition = new Vector2(0f, (imageHeight - canvasHeight) * -ratio);

    }
}
