/*
 * Plays game audio through the manager's own AudioSource, through sources under a given transform,
 * or through pooled one-shot and looping player objects. Clips are cached by their SoundClipEnum
 * value and loaded on first request, from Resources/Sounds for values up to 100 and from
 * TankTextureManager.bgmClips above 100. Looping players come from EffectManager, survive scene
 * loads, and are found by name to stop them or to reapply volumes. Volumes are kept on a 0 to 10
 * scale and divided by 10 before they reach an AudioSource. All static entry points go through the
 * instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* 
 * *************************README***************************
 * 
 *Every sound effect must be stored in a Resources/Sounds folder,
 *and filenames are the same as SoundClipEnum enumerator
 * 
 * ************************************************************
 */
public class SoundManager : MonoBehaviour
{
    const string loopPlayerPrefab = "Prefabs/AudioSource";
    const string oneShotPlayerPrefab = "Prefabs/AudioSourceOneShot";

    /// <summary>
    /// Last instance to run Awake; every static method dereferences it.
    /// </summary>
    private static SoundManager staticScript;
    /// <summary>
    /// Counts IEPlayClip calls that currently hold their own volume on the shared source. Only the
    /// first saves restoreVolume and only the last restores it.
    /// </summary>
    private int activeVolumeOverrides = 0;
    private float restoreVolume;
    /// <summary>
    /// Indexed by the integer value of SoundClipEnum, so every enum value used must be below 200.
    /// </summary>
    private AudioClip[] audioClips = new AudioClip[200];

    //List of GameObject that contains AudioSource to play looping sounds
    
    private List<GameObject> audioLoopPlayerObj = new List<GameObject>();

    //List of AudioSource to be played, contain more AudioSource with different State
    private List<Transform> loopClipPlayers = new List<Transform>();
    /// <summary>
    /// Loop players started through PlaySFXLoop. UpdateVolume gives them the sfx volume instead of
    /// the bgm volume.
    /// </summary>
    private List<Transform> sfxLoopClipPlayers = new List<Transform>();
    /// <summary>
    /// Looping music players started through PlayBGM.
    /// </summary>
    private List<Transform> bgmClipPlayers = new List<Transform>();
    
    //List of GameObject that contains AudioSource to play sound one shot (no loop)
    private List<GameObject> oneShotPlayerObj = new List<GameObject>();

    /// <summary>
    /// On the 0 to 10 scale, so 5 becomes 0.5 on an AudioSource.
    /// </summary>
    public static float sfxVolume = 5.0f;
    public static float bgmVolume = 10.0f;
    
    //Event functions (Unity)

    void Awake()
    {
        staticScript = this;
    }
    
    void Start()
    {
        // Saved values replace the defaults only when their keys exist.
        if (PlayerPrefs.HasKey("sfxSoundVolume"))
            sfxVolume = PlayerPrefs.GetFloat("sfxSoundVolume");
        if (PlayerPrefs.HasKey("bgmSoundVolume"))
            bgmVolume = PlayerPrefs.GetFloat("bgmSoundVolume");

        audio.Play();
    }

    IEnumerator CreateSoundPool()
    {
        // Loads clips one per frame so that the loads spread across frames.
        for (int loopingTime = 0; loopingTime < 5; loopingTime++)
        {
            GetClip(SoundClipEnum.PickedCoinEcho);
            yield return new WaitForEndOfFrame();
        }
        GetClip(SoundClipEnum.lap_sung);
        yield return new WaitForEndOfFrame();
        GetClip(SoundClipEnum.lap_sung);
        yield return new WaitForEndOfFrame();
        GetClip(SoundClipEnum.sung_may);
    }

    public static void ClearSoundFX()
    {
        // Clears slots 1 through 99, so slot 0 and every music slot from 100 up keep their clips.
        // Cleared clips reload on the next GetClip.
        for (int i = 1; i < 100; i++)
            staticScript.audioClips[i] = null;
    }
    
    public static void PlayClip(AudioClip audioClip, float delay)
    {
        staticScript.StartCoroutine(staticScript.IEPlayClip(audioClip, delay));
    }

    public static void PlayClip(AudioClip audioClip, float delay, float newVolume)
    {
        staticScript.StartCoroutine(staticScript.IEPlayClip(audioClip, delay, newVolume, null));
    }

    public static void PlayClip(AudioClip audioClip, float delay, Transform parent)
    {
        staticScript.StartCoroutine(staticScript.IEPlayClip(audioClip, delay, sfxVolume / 10f, parent));
    }

    public static void PlayClip(AudioClip audioClip, float delay, Transform parent, float newVolume)
    {
        staticScript.StartCoroutine(staticScript.IEPlayClip(audioClip, delay, newVolume, parent));
    }

    private IEnumerator IEPlayClip(AudioClip audioClip, float delay)
    {
        yield return new WaitForSeconds(delay);
        // This overload ignores both volume settings and plays at the source's current volume.
        audio.PlayOneShot(audioClip);
    }

    private IEnumerator IEPlayClip(AudioClip audioClip, float delay, float newVolume, Transform parent)
    {
        // Restores the shared source's volume after the clip's length, once no other call
        // still holds its own volume on it.
        yield return new WaitForSeconds(delay);
        // Example with the source at 0.5: the first of two overlapping calls saves 0.5 and raises
        // the count to 1, and the second raises it to 2 without saving. Only when the last of them
        // finishes does the count return to 0 and the volume go back to 0.5.
        if (activeVolumeOverrides++ == 0)
            restoreVolume = audio.volume;
        audio.volume = newVolume;

        if (parent == null)
        {
            audio.PlayOneShot(audioClip, newVolume);
        }
        else
        {
            // Reuses any AudioSource already on the parent or its children; otherwise a pooled
            // one-shot player is attached at the parent's origin.
            AudioSource audioSource = parent.GetComponentInChildren<AudioSource>();
            if (audioSource != null)
            {
                audioSource.PlayOneShot(audioClip, newVolume);
            }
            else
            {
                GameObject clipPlayer = staticScript.GetPlayer(false);
                clipPlayer.name = audioClip.name + "_Player";
                clipPlayer.transform.parent = parent;
                clipPlayer.transform.localPosition = Vector3.zero;
                AudioSource aSource = clipPlayer.audio;
                aSource.PlayOneShot(audioClip, newVolume);
            }
        }

        // Waits for the clip's length, or no time for a null clip, before releasing the volume
        // override.
        yield return new WaitForSeconds(audioClip != null ? audioClip.length : 0f);
        if (--activeVolumeOverrides == 0)
            audio.volume = restoreVolume;
    }

    public static void PlayClipEnum(SoundClipEnum enumClip)
    {
        PlayClip(staticScript.GetClip(enumClip), 0);
    }

    public static void PlayClipEnum(SoundClipEnum enumClip, float delay)
    {
        PlayClip(staticScript.GetClip(enumClip), delay);
    }

    public static void PlayClipEnum(SoundClipEnum enumClip, float delay, float newVolume)
    {
        // Scales the caller's volume by the sfx setting, so 1.0 with sfxVolume 5 plays at 0.5.
        newVolume *= (sfxVolume/10);
        PlayClip(staticScript.GetClip(enumClip), delay, newVolume);
    }

    public static void PlayClipEnum(SoundClipEnum enumClip, float delay, Transform parent)
    {
        PlayClip(staticScript.GetClip(enumClip), delay, parent);
    }

    public static void PlayClipEnum(SoundClipEnum enumClip, float delay, Transform parent, float newVolume)
    {
        int intClip = (int)enumClip;
        // Clip values 49 to 99 are skipped when GameManager.CurrentVersion is 102 or lower; all
        // other values play.
        if (GameManager.CurrentVersion <= 102 && intClip >= 49 && intClip < 100)
        {
            return;
        }

        newVolume *= (sfxVolume/10);
        PlayClip(staticScript.GetClip(enumClip), delay, parent, newVolume);
    }

    // Tank country sound effect
    #region TankContrySFX

    public static GameObject PlaySFXLoop(SoundClipEnum enumClip, float delay, string objectID)
    {
        // The player is tracked in sfxLoopClipPlayers as well as loopClipPlayers. Its volume is
        // set after PlayClipLoop, so it plays at the sfx level rather than the bgm level.
        GameObject obj = PlayClipLoop(enumClip, delay, objectID);
        staticScript.sfxLoopClipPlayers.Add(obj.transform);
        AudioSource aSource = obj.GetComponentInChildren<AudioSource>();
        aSource.volume = sfxVolume / 10f;
        return obj;
    }
    #endregion

    // Background music
    public static GameObject PlayBGM(SoundClipEnum enumClip, float delay, string objectID, bool isLoop)
    {
        if (isLoop)
        {
            GameObject obj = PlayClipLoop(enumClip, delay, objectID);
            staticScript.bgmClipPlayers.Add(obj.transform);
            AudioSource aSource = obj.GetComponentInChildren<AudioSource>();
            aSource.volume = bgmVolume / 10f;
            return obj;
        }
        else
        {
            // Passes bgmVolume scaled to a 0-1 value.
            PlayClip(staticScript.GetClip(enumClip), delay, CameraControl.ParentCamera.transform, bgmVolume / 10f);
            // The one-shot path returns null, so callers get an object only when isLoop is true.
            return null;
        }
    }

    //Play looping clips
    //Warning: the player object is kept across scenes, will be hidden by calling StopLoopingClip
    public static GameObject PlayClipLoop(SoundClipEnum enumClip, float delay, string objectID)
    {
        GameObject audioPlayer = EffectManager.ShowEffect(GraphicalEffect.AudioLoopPlayer, staticScript.transform.position, 9999f);
        // Unity keeps only root objects with DontDestroyOnLoad, so the player is detached first.
        audioPlayer.transform.parent = null; //detach from all
        DontDestroyOnLoad(audioPlayer);
        // StopLoopingClip matches on this name and stops only the first player that has it.
        audioPlayer.name = objectID;
        AudioSource aSource = audioPlayer.GetComponentInChildren<AudioSource>();
        aSource.clip = staticScript.GetClip(enumClip);
        // Starts at the bgm level; PlaySFXLoop resets it to the sfx level afterward.
        aSource.volume = bgmVolume / 10f;
        staticScript.StartCoroutine(staticScript.IEPlayClipLoop(aSource, delay));
        staticScript.loopClipPlayers.Add(audioPlayer.transform);
        // Unmutes the manager's own source whenever a loop starts.
        staticScript.audio.mute = false;
        return audioPlayer;
    }

    private IEnumerator IEPlayClipLoop(AudioSource aSource, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Unity reports a destroyed source as null, so a player removed during the delay is
        // skipped.
        if (aSource == null)
        {
            yield break;
        }
        aSource.Play();
    }

    //Stop a looping clip
    public static void StopLoopingClip(string objectID)
    {
        // Destroyed players are pruned first, so the name check never reads a destroyed Transform.
        staticScript.ValidateClipPlayers();
        for (int i = 0; i < staticScript.loopClipPlayers.Count; i++)
        {
            if (staticScript.loopClipPlayers[i].name == objectID)
            {
                // The cache slot is released only if the clip is still cached; the player is
                // stopped and hidden either way.
                int clipIndex = System.Array.IndexOf(staticScript.audioClips, staticScript.loopClipPlayers[i].audio.clip);
                
                if (clipIndex >= 0)
                {
                    // With the slot released, GetClip loads the clip again on its next request.
                    staticScript.audioClips[clipIndex] = null; //remove references
                }
                staticScript.loopClipPlayers[i].audio.clip = null;
                EffectManager.HideImmediately(staticScript.loopClipPlayers[i].gameObject);
                staticScript.loopClipPlayers.RemoveAt(i);
                break;
            }
        }
    }

    private void ValidateClipPlayers()
    {
        // Walks backward so that RemoveAt does not shift entries still to be checked.
        for (int i = staticScript.loopClipPlayers.Count - 1; i >= 0; i--)
        {
            if (staticScript.loopClipPlayers[i] == null)
                staticScript.loopClipPlayers.RemoveAt(i);
        }
    }

    // Get audio clip with SoundClipEnum type from array or Resources.Load
    private AudioClip GetClip(SoundClipEnum enumClip)
    {
        if (staticScript.audioClips[(int)enumClip] == null) //if clip hasn't been loaded yet
        {
            // Values above 100 are looked up by enum name among TankTextureManager.bgmClips, while
            // 100 itself loads from Resources. When no name matches, the slot stays null, null is
            // returned, and the search runs again on the next call.
            if ((int)enumClip > 100) //Background music
            {
                for (int i = 0; i < TankTextureManager.bgmClips.Count; i++)
                {
                    if (enumClip.ToString() == TankTextureManager.bgmClips[i].name)
                    {
                        staticScript.audioClips[(int)enumClip] = TankTextureManager.bgmClips[i];
                    }
                }
            }
            else
            {
                // Resources.Load returns null for a missing file, which leaves the slot empty.
                staticScript.audioClips[(int)enumClip] = (AudioClip)Resources.Load
                    ("Sounds/" + enumClip.ToString());
            }
        }
        return staticScript.audioClips[(int)enumClip];
    }

    public static float GetClipLength(SoundClipEnum enumClip)
    {
        // GetClip loads and caches the clip, so background music above 100 comes from
        // TankTextureManager.
        return staticScript.GetClip(enumClip).length;
    }

    public static void UpdateVolume()
    {
        if (staticScript.audio != null)
        {
            // The manager's own source takes the sfx level and loop players take the bgm level.
            // Players also listed in sfxLoopClipPlayers are set back to sfx by the second pass.
            staticScript.audio.volume = sfxVolume / 10f;
        }

        // Backward loops drop destroyed entries while iterating.
        for (int i=staticScript.loopClipPlayers.Count-1;i>=0;i--)
        {
            if (staticScript.loopClipPlayers[i] != null && staticScript.loopClipPlayers[i].audio != null)
            {
                staticScript.loopClipPlayers[i].audio.volume = bgmVolume / 10f;
            }
            else
            {
                staticScript.loopClipPlayers.RemoveAt(i);
            }
        }
        
        for (int i=staticScript.sfxLoopClipPlayers.Count-1;i>=0;i--)
        {
            if (staticScript.sfxLoopClipPlayers[i] != null && staticScript.sfxLoopClipPlayers[i].audio != null)
            {
                staticScript.sfxLoopClipPlayers[i].audio.volume = sfxVolume / 10f;
            }
            else
            {
                staticScript.sfxLoopClipPlayers.RemoveAt(i);
            }
        }
    }
    
    // Create PlayerObject
    void CreateClipPlayer(bool isLoop)
    {
        if (isLoop)
        {
            GameObject obj = (GameObject) Instantiate(Resources.Load(loopPlayerPrefab));
            audioLoopPlayerObj.Add(obj);
        }
        else
        {
            GameObject obj = (GameObject) Instantiate(Resources.Load(oneShotPlayerPrefab));
            oneShotPlayerObj.Add(obj);
        }
    }

    // Get one player object
    GameObject GetPlayer(bool isLoop)
    {
        GameObject availablePlayerObject = null;
        List<GameObject> selectedObj;
        if (isLoop)
        {
            selectedObj = audioLoopPlayerObj;
        }
        else
        {
            selectedObj = oneShotPlayerObj;
        }

        // Removing an entry steps i and length back, so the next element, now at the same index,
        // is still checked.
        for (int i = 0, length = selectedObj.Count; i < length; i++)
        {
            if (selectedObj[i] == null)
            {
                selectedObj.RemoveAt(i);
                length--;
                i--;
            }
            else
            {
                // A player above y 500 counts as free, and the first one found is reused.
                if (selectedObj[i].transform.position.y > 500f)
                {
                    availablePlayerObject = selectedObj[i];
                    break;
                }
            }
        }
        if (!availablePlayerObject)
        {
            // CreateClipPlayer appends to the same list, so its last element is the new player.
            CreateClipPlayer(isLoop);
            availablePlayerObject = selectedObj[selectedObj.Count - 1];
        }
        if (availablePlayerObject)
        {
            availablePlayerObject.SetActive(true);
        }
        else
        {
            Debug.LogError("No object created");
        }
        return availablePlayerObject;
    }
}
