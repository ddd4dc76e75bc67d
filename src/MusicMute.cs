/*
 * Saves the music and sound-effect mute choices in PlayerPrefs as MuteOn or MuteOff strings, and
 * applies music changes to one AudioSource. Start finds that source; each public method then
 * writes its key and checks the active scene's name to decide whether to change the source.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicMute : MonoBehaviour
{
    public GameObject musicPlayIcon;
    public GameObject musicMuteIcon;
    public AudioSource musicSource;
    Scene sceneName;
    
    // Start is called before the first frame update
    void Start()
    {
        try{
            // If the lookup throws, for example when no object carries the Music tag, the catch
            // logs it and musicSource keeps its Inspector value.
            musicSource = GameObject.FindWithTag("Music").GetComponent<AudioSource>();
        } catch {
            Debug.Log("No music source found!");
        }
    }

    public void PlayMusic() {
        // Either branch leaves MuteMusic set to MuteOff.
        if (!PlayerPrefs.HasKey("MuteMusic")) {
            PlayerPrefs.SetString("MuteMusic", "MuteOff");
        } else {
            PlayerPrefs.SetString("MuteMusic", "MuteOff");
        }
        sceneName = SceneManager.GetActiveScene();
        // Only MainMenu and Main set volume 0.5 and call Play; other scenes change just the
        // preference.
        switch(sceneName.name){
            case "MainMenu":
                musicSource.volume = 0.5f;
                musicSource.Play();
                break;
            case "Main":
                musicSource.volume = 0.5f;
                musicSource.Play();
                break;
        }
    }

    public void PlaySFX() {
        if (!PlayerPrefs.HasKey("MuteSFX")) {
            PlayerPrefs.SetString("MuteSFX", "MuteOff");
        } else {
            PlayerPrefs.SetString("MuteSFX", "MuteOff");
        }
        sceneName = SceneManager.GetActiveScene();
        switch(sceneName.name){
            case "Main":
                break;
        }
    }
    
    public void MuteMusic() {
        if (!PlayerPrefs.HasKey("MuteMusic")) {
            PlayerPrefs.SetString("MuteMusic", "MuteOn");
        } else {
            PlayerPrefs.SetString("MuteMusic", "MuteOn");
        }
        sceneName = SceneManager.GetActiveScene();
        switch(sceneName.name){
            case "MainMenu":
                // Muting zeroes volume without stopping playback, so PlayMusic's Play restarts the
                // clip.
                musicSource.volume = 0;
                break;
            case "Main":
                musicSource.volume = 0;
                break;
        }
    }

    public void MuteSFX() {
        if (!PlayerPrefs.HasKey("MuteSFX")) {
            PlayerPrefs.SetString("MuteSFX", "MuteOn");
        } else {
            PlayerPrefs.SetString("MuteSFX", "MuteOn");
        }
        sceneName = SceneManager.GetActiveScene();
        switch(sceneName.name){
            case "MainMenu":
                break;
            case "Main":
                break;
        }
    }
}
