using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager current;                             //Create a global static instance of MusicManager.
    Player playerInf;

    public AudioSource aSrc;                                        //Access the level's AudioSource component.
    public AudioSource deathASRC;                                   //Access the AudioSource that plays a different sound file if the player dies.
    public AudioClip[] sessionTracks = new AudioClip[1];

    [Header("Audio")]
    public AudioClip IntroTrack;                                    //Determines stage BGM.
    public float Volume = 1.0f;                                     //Determines playback volume.
    public bool playOnAwake;                                        //Determines when the track starts playing.
    bool beginShuffle;
    int currentTrack;

    void Awake()
    {
        // Any earlier instance is replaced, so only the most recently awakened MusicManager is
        // reachable.
        current = this;
        // The death track starts silent and is raised only after the player dies.
        deathASRC.volume = 0;
    }
    void Start()
    {
        if (playOnAwake)                                            //If enabled, play track immediately.
        {
            aSrc.playOnAwake = true;
            IntroMusic();
        }
        playerInf = Player.current;
    }
    public void IntroMusic()                                        //Used if stage begins with music playing. 
    {
        aSrc.clip = IntroTrack;                                     //A function meant to bring music into the scene.
        aSrc.loop = true;                                           //Played as the source's clip, so it loops.
        aSrc.Play();
    }
    void Update()
    {
        if (playerInf.isDead)                                       //If player dies, turn off normal stage music and play death track.
        {
            // The stage music loses 0.4 volume per second, so it goes from full to silent in 2.5
            // s.
            aSrc.volume = aSrc.volume - 0.4f * Time.deltaTime;      //Music goes down when player dies, this code is here so that upon quitting, you don't still hear the music.
            if (deathASRC.volume < 1)
            {
                // The death track rises much more slowly, about 0.015 per second, so it takes over
                // a minute to reach full.
                deathASRC.volume = deathASRC.volume + 0.015f * Time.deltaTime;   //Death sound goes up.
            }
        }

        // The session playlist starts once the game session begins. The loop is turned off so
        // isPlaying goes false when a clip ends.
        if(GameManager.instance.gameSessionStarted && !beginShuffle)
        {
            aSrc.Stop();
            aSrc.loop = false;                                          // Don't allow for looping.
            aSrc.PlayOneShot(sessionTracks[currentTrack], Volume);      // Play current track.
            beginShuffle = true;
        }

        // When a clip ends, the index advances and wraps. Clearing beginShuffle makes the block
        // above play the next clip on the next frame. With 3 tracks the order is 0, 1, 2, 0.
        if(beginShuffle && !aSrc.isPlaying)
        {
            if(currentTrack >= sessionTracks.Length - 1)
            {
                currentTrack = 0;
            }
            else
            {
                currentTrack++;
            }

            beginShuffle = false;       // Prepare to Shuffle through tracks.
        }
    }
}
