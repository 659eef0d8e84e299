/*
 * Pools AudioObject components and routes sound requests, keyed by string id, to them, using Sound
 * settings built from AudioLoadList. Initialize has to run first, because it creates the pool and
 * fills the sounds dictionary that Play and the queue methods look up. Play and the array
 * PlayQueue take the first free object on each call, while the single-id PlayQueue keeps appending
 * to one reserved queue object. Every play method returns early outside the INGAME state, and
 * PlayDelayed defers requests through one coroutine per group.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : Manager<AudioManager>
{
    #region Properties

    [SerializeField]
    private bool _debugMode;
    public bool ButtonSoundsInDialogScreen;

    /// <summary>
    /// Read only by CreateObjects; with the default 11 the pool holds objects named Audio Source #0
    /// to #10, and changing it later does not resize the pool.
    /// </summary>
    public int NumberOfAudioObjects = 11;
    public int MaximumPlayingSoundEffects = 2;
    /// <summary>
    /// Cap on pending ids in the reserved queue object; with 3, a fourth single-id PlayQueue
    /// request is not added.
    /// </summary>
    public int MaximumSoundsInQueue = 3;

    /// <summary>
    /// Overwritten by each Play and array PlayQueue call, so it only reflects the latest request.
    /// </summary>
    private AudioObject freeAudioObject = null;
    /// <summary>
    /// Set by FindNewQueuedAudio and reused by later single-id PlayQueue calls; nothing in this
    /// class clears it.
    /// </summary>
    private AudioObject freeQueuedAudioObject = null;

    // Stores the audio handles
    private List<AudioObject> audioObjects = new List<AudioObject>();
    private Dictionary<string, Sound> sounds = new Dictionary<string, Sound>();

    // Used to ignore sounds by one frame
    private readonly List<string> _audioIgnoreList = new List<string>();
    public List<string> AudioIgnoreList
    {
        get { return _audioIgnoreList; }
    }

    public List<AudioLoadInfo> AudioLoadList = new List<AudioLoadInfo>();

    // Used to playback sounds delayed
    private Dictionary<string, Coroutine> delayCoroutineGroupDictionary = new Dictionary<string, Coroutine>();
    /// <summary>
    /// Ids waiting per group; only the last one is played when that group's coroutine finishes.
    /// </summary>
    private Dictionary<string, List<string>> delayPlayGroupDictionary = new Dictionary<string, List<string>>();
    /// <summary>
    /// One countdown shared by all groups; each PlayDelayed call resets it, so a new request
    /// restarts the wait of any group coroutine still running.
    /// </summary>
    private float delayToWait;

    #endregion



    #region Getters

    public Dictionary<string, Sound> Sounds
    {
        get { return sounds; }
    }

    public bool DebugMode
    {
        set { _debugMode = value; }
        get { return _debugMode; }
    }

    #endregion //Getters



    // Load data
    public override void Initialize()
    {
        base.Initialize();

        CreateObjects();
        LoadSounds();
    }

    public void CreateObjects()
    {
        // Create new GameObject to store the AudioObjects
        Transform audioObjectHolder = new GameObject("AudioObjects").transform;

        // Create some AudioHandles
        for (int i = 0; i < NumberOfAudioObjects; i++)
        {
            // Each object gets its own GameObject, is initialized, then parented under the holder
            // and stored in audioObjects, the list every lookup method searches.
            AudioObject audioObject = new GameObject("Audio Source #" + i).AddComponent<AudioObject>();
            audioObject.Initialize();
            audioObject.transform.parent = audioObjectHolder;
            audioObjects.Add(audioObject);
        }
    }

    public void LoadSounds()
    {
        foreach (AudioLoadInfo audioLoadInfo in AudioLoadList)
        {
            // For a duplicate id the first entry is kept and later ones only log a warning.
            if (!sounds.ContainsKey(audioLoadInfo.Id))
            {
                sounds.Add(audioLoadInfo.Id, new Sound(
                    audioLoadInfo.Volume,
                    audioLoadInfo.Pitch,
                    audioLoadInfo.Loop,
                    audioLoadInfo.IsSoundEffect,
                    audioLoadInfo.AudioPath));
            }
            else Debug.LogWarning("There are multiple audio ids with the name '" + audioLoadInfo.Id + "'.");
        }
    }


    // Play sound
    public void Play(string id, bool fadeIn = false, float pitch = 0.0f, bool forced = false)
    {
        if (Manager<GameManager>.Instance.CurrentGameState != GameManager.GameState.INGAME) return;
        if (DebugMode) Debug.Log("Play audio: " + id);

        if (AudioIgnoreList.Contains(id))
        {
            if (DebugMode) Debug.Log("Audio ignore: " + id);
            return;
        }

        // A free object is taken before the id is looked up, so an unknown id logs a message but
        // plays nothing.
        freeAudioObject = FindFreeAudioObject();

        if (freeAudioObject != null)
        {
            Sound sound;
            if (sounds.TryGetValue(id, out sound))
                freeAudioObject.Play(id, sound, fadeIn, pitch, forced);
            else
                Debug.Log("Could not find the audio with id: '" + id + "'");
        }
        else
        {
            Debug.Log ("Could not find a free audio source for sound id: " + id );
        }
    }

    public void PlayQueue(string id, bool fadeIn = false, bool forced = false)
    {
        if (Manager<GameManager>.Instance.CurrentGameState != GameManager.GameState.INGAME) return;
        if (DebugMode) Debug.Log("PlayQueue audio: " + id);

        if (AudioIgnoreList.Contains(id))
        {
            if (DebugMode) Debug.Log("Queue Audio ignore: " + id);
            return;
        }

        // A new queue object is only reserved when none is cached.
        if (freeQueuedAudioObject == null)
        {
            freeQueuedAudioObject = FindNewQueuedAudio();
        }


        // If no object qualifies or the queue already holds MaximumSoundsInQueue ids, the request
        // is dropped without a log.
        if (freeQueuedAudioObject != null && freeQueuedAudioObject.QueueCount < MaximumSoundsInQueue)
        {
            freeQueuedAudioObject.AddQueue(id, fadeIn, forced);
        }

    }

    //Play a queue of audio
    public void PlayQueue(string[] queue, bool fadeIn = false, bool forced = false)
    {
        if (Manager<GameManager>.Instance.CurrentGameState != GameManager.GameState.INGAME) return;

        //remove ignored audio from the queue
        for (int i = 0; i < queue.Length; i++)
        {
            if (AudioIgnoreList.Contains(queue[i]))
            {
                // Stepping i back rechecks the element that moved into this index: with A, B, C
                // and B ignored, i goes from 1 to 0, then 1 checks C.
                queue = queue.RemoveAt(i);
                i--;
            }
        }

        // When every id was ignored, no audio object is taken.
        if(queue.Length == 0)
        {
            return;
        }

        freeAudioObject = FindFreeAudioObject();

        if(freeAudioObject != null)
        {
            // The whole filtered array goes to one free object, not to the reserved queue object.
            freeAudioObject.PlayQueue(queue, fadeIn, forced);
        }
        else if(DebugMode) Debug.Log("Could not find a free audio source");

    }


    //Play audio delayed 

    public void PlayDelayed(string id, float delay = 0)
    {
        PlayDelayed(id, id, delay);
    }

    //Use groupId to play a specific track from a list (eg use "Bubble" for the prefix and call with an resultID to get Bubble/ResultID). Note that Play() will be used so the same Audio cant be played at the same time
    public void PlayDelayed(string groupId, string id, float delay = 0)
    {
        if (Manager<GameManager>.Instance.CurrentGameState != GameManager.GameState.INGAME) return; // CHANGE: Dont Play Delayed before the game starts
        if (DebugMode) Debug.Log("PlayDelayed audio: " + id);
        if (!delayPlayGroupDictionary.ContainsKey(groupId)) delayPlayGroupDictionary[groupId] = new List<string>() { id };
        else delayPlayGroupDictionary[groupId].Add(id);
        // A delay of 0 or less becomes one frame's deltaTime, so the sound still waits at least
        // one step.
        delayToWait = delay <= 0 ? Time.deltaTime : delay;
        // Only one coroutine runs per group; later calls just add ids and reset the shared
        // countdown.
        if (!delayCoroutineGroupDictionary.ContainsKey(groupId)) delayCoroutineGroupDictionary[groupId] = StartCoroutine(PlayWithDelay(groupId));
    }

    IEnumerator PlayWithDelay(string groupId)
    {
        // Counting down in deltaTime steps lets later PlayDelayed calls change delayToWait while
        // this loop runs.
        while (delayToWait > 0)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            delayToWait -= Time.deltaTime;
        }
        // Plays only the newest id through the single-id PlayQueue: calling PlayDelayed("Bubble",
        // "Bubble/1") and then PlayDelayed("Bubble", "Bubble/2") before the wait ends plays just
        // Bubble/2.
        PlayQueue(delayPlayGroupDictionary[groupId].Last(), forced: false);
        delayPlayGroupDictionary[groupId].Clear();
        // Removing the entry lets the next PlayDelayed for this group start a fresh coroutine.
        delayCoroutineGroupDictionary.Remove(groupId);
    }

    // Stop a sound
    public void Stop(string id, bool fadeOut)
    {
        // Stops every playing object with this id, so copies started by separate Play calls all
        // stop.
        audioObjects.FindAll(a => a.IsPlaying && a.ID == id)
                    .ForEach(a => { a.Stop(fadeOut); });
    }

    // Mute all sounds
    public void Mute()
    {
        // Only objects playing at this moment are muted; sounds started afterwards are untouched
        // by this call.
        audioObjects.FindAll( a => a.IsPlaying )
                    .ForEach( a => { a.Mute(); } );
    }

    // Unmute all sounds
    public void Unmute()
    {
        audioObjects.FindAll( a => a.IsPlaying )
                    .ForEach( a => { a.Unmute(); } );
    }



    // Get the audio object of the playing sound
    public AudioObject GetAudioObject(string id)
    {
        return audioObjects.Find(a => a.ID == id);
    }

    // Get the audio source of the playing sound
    public AudioSource GetAudioSource(string id)
    {
        return audioObjects.Find(a => a.ID == id).Source;
    }

    // Determines if the sound is playing
    public bool IsPlaying(string id)
    {
        // True when any pooled object's ID matches, as found by GetAudioObject.
        return GetAudioObject(id) != null;
    }

    // Finds a free audio object
    public AudioObject FindFreeAudioObject()
    {
        return audioObjects.Find( a => a.Free );
    }

    // Find a new audio object for the queue
    public AudioObject FindNewQueuedAudio()
    {
        // The object must be free, have an empty queue and not already be marked; marking it keeps
        // it from being picked again here.
        AudioObject foundObject = audioObjects.Find(a => a.Free && a.QueueCount == 0 && !a.Queued);

        if (foundObject != null)
        {
            foundObject.MarkSoundAsQueueObject();
        }

        return foundObject;
    }

    public int GetSoundEffectsPlaying()
    {
        int count = 0;
        foreach (AudioObject audioObject in audioObjects)
        {
            if (audioObject.IsPlaying)
            {
                if(audioObject.Sound.IsSoundEffect)
                {
                    count++;
                }
            }
        }

        return count;
    }

    // Ignore audio method
    public void IgnoreAudioByOneFrame(params string[] ids)
    {
        StartCoroutine(IgnoreAudioCoroutine(ids));
    }

    private IEnumerator IgnoreAudioCoroutine(params string[] ids)
    {
        // The using scope spans one yield, so AudioIgnore is disposed when the coroutine resumes
        // on the next frame.
        using (new AudioIgnore(ids))
        {
            yield return null;
        }
    }
}
