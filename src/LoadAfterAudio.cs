/*
 * Loads the named scene once the attached clip has played to its end or the player presses Return.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LoadAfterAudio : MonoBehaviour {
    public string SceneName;
    AudioSource audioSrc;
	// Use this for initialization
	void Start () {
        audioSrc = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
        if (!audioSrc.isPlaying || Input.GetKeyDown(KeyCode.Return))
            SceneManager.LoadScene(SceneName);
	}
}
