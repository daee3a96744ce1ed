/*
 * Plays one fixed track from the audio database on the given source each time the button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI; 

public class TestAudio : MonoBehaviour
{
    [SerializeField]private Button button;
    
    [SerializeField]private AudioSource aS;
    
    
    void Awake()
    { 
        button.onClick.AddListener(Play);
    }

    private void Play()
    {
          
          AudioClip ac = AudioDatabase.GetTrack("WindofChange");
          aS.clip = ac;
          aS.Play();
          

    }
    
}
