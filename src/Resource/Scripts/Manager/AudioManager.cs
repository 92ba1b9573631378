/*
 * Plays sound effects, UI sounds and background music from audio asset bundles that are loaded by
 * name. Clips are fetched asynchronously through a queue, and Update starts one load at a time.
 * When PlaySound or PlayMusic asks for a clip that is not loaded yet, the clip plays as soon as it
 * arrives, on the source reserved for it. Effects share a pool of 32 AudioSources, and UpdateSound
 * stops timed effects when their countdown runs out. A single music source is driven each frame by
 * UpdateMusic according to the current EMUSIC_TYPE; for scene music it walks a shuffled or ordered
 * track list with per-track repeat counts, fades and a gap between tracks. Start must run before
 * the volume setters or any play call, since it creates the sources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Engine.Utility;

/// <summary>
/// 音效素材与声音ID的映射
/// </summary>
public class AudioManager : MonoBehaviour {

	/// <summary>
	/// Size of the effect source pool. PlaySound logs and returns -1 when every slot is playing or
	/// reserved.
	/// </summary>
	public const int MAX_AUDIOSOURCE_COUNT = 32;

    public class MaterialSound
    {
        public byte materialType = 1;
        public string soundName = string.Empty;
        public float soundDuration = -1f;
    }

    /// <summary>
    /// 音效素材
    /// </summary>
    public static Dictionary<byte, MaterialSound> materialSound = new Dictionary<byte, MaterialSound>();

    /// <summary>
    /// Arguments of a deferred Load call, held in loadList until Update starts it. source is the
    /// effect slot reserved for an auto-played sound, and remain follows the same rules as in
    /// PlaySound.
    /// </summary>
    class LoadItem
    {
        public string name;
        public EAUDIO_TYPE audioType;
        public bool autoPlay;
        public float start;
        public int source;
        public float remain;

        public LoadItem(string name, EAUDIO_TYPE audioType, bool autoPlay, float start = 0, int source = 0, float remain = 0)
        {
            this.name = name;
            this.audioType = audioType;
            this.autoPlay = autoPlay;
            this.start = start;
            this.source = source;
            this.remain = remain;
        }
    }

    /// <summary>
    /// A track and how often to play it. A positive loopTimes plays it that many more times, 0
    /// means it is done and the scene picker moves on, and a negative value loops it endlessly.
    /// fadeIn and fadeOut are seconds used by MusicFadeUpdate.
    /// </summary>
    class MusicItem
    {
        public string name = string.Empty;
        public int loopTimes = 1;
        public float startTime;
        public float fadeIn;
        public float fadeOut;
        public bool starting = true;

        public MusicItem(string name, int loopTimes, float startTime = 0, float fadeIn = 0, float fadeOut = 0)
        {
            this.name = name;
            this.loopTimes = loopTimes;
            this.startTime = startTime;
            this.fadeIn = fadeIn;
            this.fadeOut = fadeOut;
        }

        /// <summary>
        /// The scene picker makes this copy on every selection, so decrementing loopTimes never
        /// changes the template in bgMusicList. startTime stays 0 and starting stays true, so each
        /// pick fades in again.
        /// </summary>
        public MusicItem(MusicItem source)
        {
            this.name = source.name;
            this.loopTimes = source.loopTimes;
            
            this.fadeIn = source.fadeIn;
            this.fadeOut = source.fadeOut;
        }
    }

    Queue<LoadItem> loadList = new Queue<LoadItem>();
    List<MusicItem> bgMusicList = new List<MusicItem>();
    /// <summary>
    /// Tracks not yet played in the current cycle. The list is refilled from bgMusicList when it
    /// empties, so each track plays once per cycle.
    /// </summary>
    List<MusicItem> bgMusicChoose = new List<MusicItem>();
    List<MusicItem> spMusicList = new List<MusicItem>();
    List<MusicItem> spMusicChoose = new List<MusicItem>();

    /// <summary>
    /// 当前背景音乐播放类型
    /// </summary>
    EMUSIC_TYPE currentMusicMode = EMUSIC_TYPE.EMUSIC_SCENE;

    public AudioSource musicSource;
    public AudioSource voiceSource;

    /// <summary>
    /// Seconds of silence between scene tracks. It is copied into stopMusicTime whenever a music
    /// clip starts playing.
    /// </summary>
    float sceneMusicDelay = 0;
    /// <summary>
    /// Time of the last PlayMusic(name) call. EMUSIC_FINISH uses it to give the jingle one second
    /// to load before treating a silent source as finished.
    /// </summary>
    float playMusicTime = 0;
    float stopMusicTime = 0;
    /// <summary>
    /// True while a music clip is being fetched. It blocks further PlayMusic(name) calls and scene
    /// picks until Load clears it.
    /// </summary>
    bool isSwitching = false;

    /// <summary>
    /// A loaded clip together with the bundle it came from, kept so the bundle can be unloaded with
    /// it. lastPlay holds the expected end time of the last play, or the negative remain for an
    /// endless loop.
    /// </summary>
    public class AudioInfo
    {
        public AudioClip audioClip;
        public AssetBundle assetBundle;
        public string name = string.Empty;
        public float lastPlay;
    }

    /// <summary>
    /// 音源
    /// </summary>
    AudioSource[] soundSources = new AudioSource[MAX_AUDIOSOURCE_COUNT];

    /// <summary>
    /// 音源占用
    /// </summary>
    bool[] sourceOccupy = new bool[MAX_AUDIOSOURCE_COUNT];

	float musicVol = 1f;
    float soundVol = 1f;

    /// <summary>
    /// Setting this applies the value to musicSource at once, so it must not be set before Start
    /// creates that source. Scene tracks then scale it by their fade factor.
    /// </summary>
    public float musicVolume
    {
        get { return musicVol; }
        set
        {
            musicVol = value;
            musicSource.volume = musicVol;
        }
    }

    /// <summary>
    /// Setting this pushes the value to every pooled source, and those slots stay null until Start
    /// fills them.
    /// </summary>
    public float soundVolume
    {
        get { return soundVol; }
        set
        {
            soundVol =  value;
            foreach (AudioSource audio in soundSources)
            {
                audio.volume = soundVol;
            }
        }
    }

    /// <summary>
    /// Chooses between random and in-order selection of the next scene track; SetSceneMusics sets
    /// it.
    /// </summary>
    EMUSIC_PLAY_MODE musicPlayMode = EMUSIC_PLAY_MODE.EMUSIC_PLAY_RANDOM;    
    
    /// <summary>
    /// Effects with a time limit, counted down by UpdateSound. removeList collects finished entries
    /// so that soundItems is not changed while it is being enumerated.
    /// </summary>
    List<SoundPlayEvent> soundItems = new List<SoundPlayEvent>();
    List<SoundPlayEvent> removeList = new List<SoundPlayEvent>();

    /// <summary>
    /// UI音效组
    /// </summary>
    private Dictionary<string, AudioInfo> uiSoundDictionary = new Dictionary<string, AudioInfo>();
    /// <summary>
    /// 音效组
    /// </summary>
    private Dictionary<string, AudioInfo> soundDictionary = new Dictionary<string, AudioInfo>();
    /// <summary>
    /// 背景音乐组
    /// </summary>
    private Dictionary<string, AudioInfo> musicDictionary = new Dictionary<string, AudioInfo>();
    /// <summary>
    /// 加载失败的音频
    /// </summary>
    private List<string> loadFailedList = new List<string>();


	// Use this for initialization
	void Start () {
        //初始化播放器
        for (int i = 0; i < soundSources.Length; i++)
        {
            soundSources[i] = gameObject.AddComponent<AudioSource>();
        }

        musicSource = gameObject.AddComponent<AudioSource>();

        LoadSoundValue();
	}

    /// <summary>
    /// Turns music and effects fully on or off from the saved settings. Music goes through the
    /// property, so musicSource changes now. The effect level is written only to the field, so
    /// pooled sources pick it up the next time a play call sets their volume.
    /// </summary>
    public void LoadSoundValue()
    {
        bool isMusic = Config.GetIsMusic();
        bool isSound = Config.GetIsSoundEffect();

        if (isMusic)
        {
            musicVolume = 1;
        }
        else
        {
            musicVolume = 0;
        }
        if (isSound)
        {
            soundVol = 1;
        }
        else
        {
            soundVol = 0;
        }
    }

    void Update()
    {
        UpdateSound();

        UpdateMusic();
        
        // Only one load runs at a time: isLoading is set here and cleared at the end of Load. A
        // queue of three clips therefore takes three coroutines in a row.
        if (!isLoading && loadList.Count > 0)
        {
            LoadItem loadItem = loadList.Dequeue();
            isLoading = true;
            StartCoroutine(Load(loadItem.name, loadItem.audioType, loadItem.autoPlay, loadItem.start, loadItem.source, loadItem.remain));
        }
    }

    void UpdateSound()
    {
        if (soundItems.Count < 1)
            return;
        foreach (SoundPlayEvent playEvent in soundItems)
        {
            playEvent.remain -= Time.deltaTime;
            if (playEvent.remain < 0)
            {
                // Stopping the source also ends a looping clip, which is how a remain longer than
                // the clip is enforced.
                StopSound(playEvent.source);
                removeList.Add(playEvent);
            }
        }
        foreach (SoundPlayEvent playEvent in removeList)
            soundItems.Remove(playEvent);
        removeList.Clear();
    }

    /// <summary>
    /// PlayMusic(EMUSIC_TYPE) sets this so that UpdateMusic handles a newly chosen mode exactly
    /// once. It is cleared at the end of UpdateMusic.
    /// </summary>
    bool musicDirty;

    MusicItem currMusic = null;

    void UpdateMusic()
    {
        // Scene and finish modes are checked every frame. The other modes only act on the first
        // frame after a mode change.
        if (!musicDirty && currentMusicMode != EMUSIC_TYPE.EMUSIC_SCENE && currentMusicMode != EMUSIC_TYPE.EMUSIC_FINISH)
        {
            return;
        }

        switch (currentMusicMode)
        {
            case EMUSIC_TYPE.EMUSIC_SCENE:

                // While a track is playing only its fade volume is updated, and while one is
                // loading nothing happens.
                if (!musicSource.isPlaying && !isSwitching)
                {
                    // A new track is picked when none is current or the current one has used up
                    // its repeats, but only after the gap in stopMusicTime has run out.
                    if (currMusic == null || currMusic.loopTimes == 0)
                    {
                        stopMusicTime -= Time.deltaTime;
                        if (stopMusicTime <= 0 && bgMusicList.Count > 0)
                        {
                            if (bgMusicChoose.Count < 1)
                                bgMusicChoose = new List<MusicItem>(bgMusicList);
                            int i = 0;
                            // In order mode i stays 0, and each pick removes the head of the list,
                            // so tracks play in list order.
                            if (musicPlayMode == EMUSIC_PLAY_MODE.EMUSIC_PLAY_RANDOM)
                                i = UnityEngine.Random.Range(0, bgMusicChoose.Count);
                            currMusic = new MusicItem(bgMusicChoose[i]);
                            bgMusicChoose.RemoveAt(i);
                            // A track whose load failed earlier gets loopTimes 0. On a later frame
                            // the picker passes straight on, because stopMusicTime is already at
                            // or below 0.
                            if (loadFailedList.Contains(currMusic.name))
                            {
                                currMusic.loopTimes = 0;
                            }
                        }
                    }
                    else if (currMusic.loopTimes < 0)
                    {
                        // An endless track is started once as a looping clip. The source then
                        // keeps playing, so this branch is not reached again.
                        PlayMusic(currMusic.name, true);
                        break;
                    }
                    else
                    {
                        PlayMusic(currMusic.name, false);
                        // With loopTimes 2 the track plays twice and reaches 0. The next silent
                        // frame then starts the gap before the next pick.
                        currMusic.loopTimes--;
                    }
                }
                else
                {
                    MusicFadeUpdate();
                }
                break;
            case EMUSIC_TYPE.EMUSIC_FINISH:
                // The finish jingle plays once on the mode change. Later, once more than a second
                // has passed and the source has gone quiet, the mode returns to scene music.
                if (musicDirty)
                {
                    currMusic = null;
                    PlayMusic("ui/tongguan", false);
                }
                else if ((Time.time - playMusicTime) > 1 && !musicSource.isPlaying)
                {
                    PlayMusic(EMUSIC_TYPE.EMUSIC_SCENE);
                }
                break;
            // Boss mode loops a random special track. The loop counts parsed for special tracks
            // are not read here.
            case EMUSIC_TYPE.EMUSIC_BOSS:
                currMusic = null;
                if (spMusicList.Count > 0)
                {
                    PlayMusic(spMusicList[UnityEngine.Random.Range(0, spMusicList.Count)].name, true);
                }
                break;
            case EMUSIC_TYPE.EMUSIC_LOGIN:
                currMusic = null;
                PlayMusic("ui/sg_yy_denglujiemian" , true);
                break;
            case EMUSIC_TYPE.EMUSIC_ROLE:
                break;
            case EMUSIC_TYPE.EMUSIC_STOP:
                currMusic = null;
                StopMusic();
                break;
        }

        musicDirty = false;
    }

    /// <summary>
    /// Scales music volume by a fade factor. During fade-in the factor is playback time over
    /// fadeIn, so 5 s into a 10 s fade gives 0.5. On the final play it is remaining time over
    /// fadeOut, so 10 s left with a 20 s fade gives 0.5. Otherwise it is 1.
    /// </summary>
    void MusicFadeUpdate()
    {
        if (currMusic == null || !musicSource.isPlaying)
            return;
        float fade = 1;
        if (currMusic.starting)
        {
            fade = musicSource.time / currMusic.fadeIn;
            if (fade > 1)
            {
                fade = 1;
                // Once fade-in completes, starting stays false, so later repeats of the same pick
                // begin at full volume.
                currMusic.starting = false;
            }
        }
        else if (currMusic.loopTimes == 0)
        {
            float remain = musicSource.clip.length - musicSource.time;
            fade = remain / currMusic.fadeOut;
            if (fade > 1)
            {
                fade = 1;
            }
        }
        musicSource.volume = fade * musicVolume;
    }

    /// <summary>
    /// 设置场景音乐
    /// </summary>
    /// <param name="bgMusics"></param>
    /// <param name="spMusics"></param>
    /// <param name="playMode"></param>
    /// <param name="playDelay"></param>
    public void SetSceneMusics(string[] bgMusics, string[] spMusics, EMUSIC_PLAY_MODE playMode = EMUSIC_PLAY_MODE.EMUSIC_PLAY_RANDOM, float playDelay = 0)
    {
        // Replaces both track lists, and stops and unloads the current music first.
        StopMusic();
        bgMusicList.Clear();
        spMusicList.Clear();

        bgMusicChoose.Clear();
        spMusicChoose.Clear();

        if (bgMusics != null)
        {
            foreach (string mus in bgMusics)
            {
                string[] ss = mus.Split(':');
                int loopTimes = 2;
                // Entries are "id" or "id:loops", and the id becomes a resource name through
                // Resource.GetResName. An entry with an empty id is skipped. One whose id or count
                // is not a number logs the FormatException and is skipped.
                if (ss == null || ss.Length < 1 || ss[0].Length < 1)
                    continue;
                try
                {                    
                    if (ss.Length > 1)
                        loopTimes = int.Parse(ss[1]);
                    // Background tracks default to 2 plays and special tracks to -1, which means
                    // endless. For "12:3", each pick plays the track three times, with a 10 s
                    // fade-in and a 20 s fade-out.
                    MusicItem item = new MusicItem(Resource.GetResName(int.Parse(ss[0])), loopTimes,0,10,20 );
                    bgMusicList.Add(item);
                    bgMusicChoose.Add(item);
                }
                catch (System.FormatException e)
                {
                    Debuger.Log(e.Message);
                    continue;
                }
            }
        }
        if (spMusics != null)
        {
            foreach (string mus in spMusics)
            {
                string[] ss = mus.Split(':');
                int loopTimes = -1;
                if (ss == null || ss.Length < 1 || ss[0].Length < 1)
                    continue;
                try
                {
                    if (ss.Length > 1)
                        loopTimes = int.Parse(ss[1]);
                    MusicItem item = new MusicItem(Resource.GetResName(int.Parse(ss[0])), loopTimes, 0, 10, 20);
                    spMusicList.Add(item);
                    spMusicChoose.Add(item);
                }
                catch (System.FormatException e)
                {
                    Debuger.Log(e.Message);
                    continue;
                }
            }
        }
        // The mode is set straight to STOP without marking musicDirty. Nothing plays until
        // PlayMusic(EMUSIC_TYPE) asks for another mode.
        currentMusicMode = EMUSIC_TYPE.EMUSIC_STOP;
        musicPlayMode = playMode;
        sceneMusicDelay = playDelay;
        currMusic = null;
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="musicType"></param>
    public void PlayMusic(EMUSIC_TYPE musicType)
    {
        // Asking for the active mode again is ignored, so the current music is not restarted.
        if (currentMusicMode == musicType)
            return;
        // Clearing the gap lets the first scene track start on the next frame.
        stopMusicTime = 0;
        StopMusic();
        musicDirty = true;
        currentMusicMode = musicType;
        if (musicSource)
        {
            // Scene mode keeps the source muted until a track is chosen; other modes start at the
            // set music volume.
            if (currentMusicMode == EMUSIC_TYPE.EMUSIC_SCENE)
                musicSource.volume = 0;
            else
                musicSource.volume = musicVolume;
        }

        Debuger.Log("播放音乐类型:" + musicType);
    }

    /// <summary>
    /// 播放UI的音效
    /// </summary>
    /// <param name="name"></param>
    /// <param name="loop"></param>
    /// <returns></returns>
    public int PlayUISound(string name, bool loop = false)
    {
        // UI clips must already be loaded by LoadUISounds, and a missing one is not fetched. -1 is
        // returned both in that case and when every source is playing. Free slots are found by
        // isPlaying alone.
        if (uiSoundDictionary.ContainsKey(name))
        {
            for (int i = 0; i < soundSources.Length; i++)
            {
                if (!soundSources[i].isPlaying)
                {
                    soundSources[i].volume = soundVolume;
                    soundSources[i].clip = uiSoundDictionary[name].audioClip;
                    soundSources[i].loop = loop;
                    soundSources[i].Play();
                    return i;
                }
            }
        }
        else
        {
            Debuger.Log("UI 音效播放失败,没有载入UI音效:" + name);
        }
        return -1;
    }

    /// <summary>
    /// Public entry point for one-shot or timed effects; the private overload gives the meaning of
    /// start and remain.
    /// </summary>
    public int PlaySound(string name, float start = 0, float remain = 0)
    {
        return PlaySound(name, false, start, remain);
    }

    /// <summary>
    /// The loop argument is not read; looping follows remain. remain 0 plays the clip once. remain
    /// above 0 stops it after that many seconds, looping it if that is longer than the clip; remain
    /// 5 on a 2 s clip loops until UpdateSound stops it. remain below 0 loops until stopped.
    /// </summary>
    int PlaySound(string name, bool loop, float start = 0, float remain = 0)
    {
        // Rejects a start later than a positive limit, and names whose load failed before.
        if (name == null || name.Length < 1 || (remain > 0 && start > remain) || loadFailedList.Contains(name))
            return -1;
        int source = -1;
        for (int i = 0; i < MAX_AUDIOSOURCE_COUNT; i++)
        {
            if (!soundSources[i].isPlaying && !sourceOccupy[i])
            {
                source = i;
                break;
            }
        }
        if (source < 0)
        {
            Debuger.Log("音源不足无法播放:" + name);
            return -1;
        }
        // The slot is reserved because an uncached clip only plays once Load finishes. Until then
        // the source is silent and would look free, so this flag keeps other calls off it. Load
        // releases it.
        sourceOccupy[source] = true;
        if (soundDictionary.ContainsKey(name))
        {
            soundSources[source].volume = soundVolume;
            soundSources[source].clip = soundDictionary[name].audioClip;
            soundSources[source].loop = remain > soundSources[source].clip.length || remain < 0;
            soundSources[source].Play();
            soundSources[source].time = start;
            sourceOccupy[source] = false;
            if (remain == 0)
                soundDictionary[name].lastPlay = Time.time + soundSources[source].clip.length;
            else if (remain > 0)
            {
                soundDictionary[name].lastPlay = Time.time + remain;
                soundItems.Add(new SoundPlayEvent(source, remain));
            }
            else
                soundDictionary[name].lastPlay = remain;
        }
        else
        {
            // The clip is not cached, so a load is queued with autoPlay on the reserved source.
            // The index is returned now, although the sound starts later.
            LoadSound(name, EAUDIO_TYPE.EAUDIO_SOUND, true, start, source, remain);
        }
        return source;
    }

    /// <summary>
    /// Plays a clip that is already in memory, so the slot needs no reservation. remain works as in
    /// the named overload.
    /// </summary>
    public int PlaySound(AudioClip clip, float start = 0, float remain = 0)
    {
        Debuger.Log("音频播放:" + clip);
        if (clip == null)
            return -1;   
        int source = -1;
        for (int i = 0; i < MAX_AUDIOSOURCE_COUNT; i++)
        {
            if (!soundSources[i].isPlaying && !sourceOccupy[i])
            {
                source = i;
                break;
            }
        }
        if (source < 0)
        {
            Debuger.Log("音源不足无法播放:" + clip.name);
            return -1;
        }
        soundSources[source].volume = soundVolume;
        soundSources[source].clip = clip;
        soundSources[source].loop = remain > soundSources[source].clip.length || remain < 0;
        soundSources[source].Play();
        soundSources[source].time = start;

        sourceOccupy[source] = false;

        if (remain > 0)
            soundItems.Add(new SoundPlayEvent(source, remain));
        Debuger.Log("音频播放:" + source);
        return source;
    }

    /// <summary>
    /// Out-of-range indices are ignored, including the -1 returned by failed play calls.
    /// </summary>
    public void StopSound(int source)
    {
        if (source < 0 || source >= MAX_AUDIOSOURCE_COUNT)
            return;
        soundSources[source].Stop();
    }

    void PlayMusic( string name, bool loop, float start = 0 )
    {
        if (name == null || name.Length < 1)
            return;

        // Only one music switch runs at a time; a request made while a clip is loading is dropped.
        if (isSwitching)
            return;

        isSwitching = true;

        StopMusic();

        if (musicDictionary.ContainsKey(name))
        {
            musicSource.volume = musicVolume;
            musicSource.clip = musicDictionary[name].audioClip;
            musicSource.loop = loop;
            musicSource.Play();
            musicSource.time = start;
            stopMusicTime = sceneMusicDelay;
            isSwitching = false;
        }
        else
        {
            // StopMusic has just emptied musicDictionary, so the track comes through the load
            // queue. A remain of -1 makes Load loop it, and 0 plays it once.
            LoadSound(name, EAUDIO_TYPE.EAUDIO_MUSIC, true, start, 0, loop ? -1 : 0f);
        }
        // This is recorded even when the clip is still loading; EMUSIC_FINISH measures its
        // one-second grace from here.
        playMusicTime = Time.time;
    }

    public float CurrentMusicTime()
    {
        return musicSource && musicSource.clip ? musicSource.time : 0;
    }

    /// <summary>
    /// Music clips are not kept between tracks. Each stop destroys the clips and unloads their
    /// bundles, so the next track is fetched again.
    /// </summary>
    void StopMusic()
    {
        musicSource.Stop();
        musicSource.clip = null;

        foreach (AudioInfo audioInfo in musicDictionary.Values)
        {
            Destroy(audioInfo.audioClip);
            audioInfo.assetBundle.Unload(true);
        }
        musicDictionary.Clear();
    }


    /// <summary>
    /// 卸载音频
    /// </summary>
    /// <param name="name"></param>
    public void UnLoadSound(string name)
    {
        if (name == null || name.Length < 1)
            return;
        // Sources still using the clip are stopped. Matching by name works because Load renames
        // each clip to its lookup key. Only effect clips are unloaded here, not music or UI clips.
        foreach (AudioSource audioSource in soundSources)
        {
            if (audioSource.clip && audioSource.clip.name == name)
            {
                audioSource.Stop();
                audioSource.clip = null;
            }
        }
        if (soundDictionary.ContainsKey(name))
        {
            soundDictionary[name].audioClip = null;
            soundDictionary[name].assetBundle.Unload(true);
            soundDictionary.Remove(name);
        }
        Debuger.Log("audio unload : " + name);
    }

    /// <summary>
    /// Stops every source and unloads the effect and music bundles. UI clips stay loaded until
    /// ClearUISounds runs at quit.
    /// </summary>
    public void ClearAllAudio()
    {
        foreach (AudioSource audioSource in soundSources)
        {
            audioSource.Stop();
            audioSource.clip = null;
        }
        musicSource.Stop();
        musicSource.clip = null;

        foreach (AudioInfo audioInfo in soundDictionary.Values)
        {
            audioInfo.audioClip = null;
            audioInfo.assetBundle.Unload(true);
        }
        soundDictionary.Clear();

        foreach (AudioInfo audioInfo in musicDictionary.Values)
        {
            audioInfo.audioClip = null;
            audioInfo.assetBundle.Unload(true);
        }
        musicDictionary.Clear();
    }

    void OnApplicationQuit()
    {
        ClearAllAudio();
        ClearUISounds();
    }

    /// <summary>
    /// Only queues the request; Update starts the fetch later.
    /// </summary>
    void LoadSound(string name, EAUDIO_TYPE audioType, bool autoPlay, float start = 0, int source = 0, float remain = 0)
    {
        loadList.Enqueue(new LoadItem(name, audioType, autoPlay, start, source, remain));
    }

    /// <summary>
    /// Coroutine that Update starts for one queued item. It fetches the bundle at Resource.R_DIR +
    /// "au/" + name with WWW and stores its main asset as an AudioClip under name, in the
    /// dictionary for the audio type. If autoPlay is set, it plays the clip on the reserved effect
    /// source or on musicSource, with the same remain rules as PlaySound. A failed fetch is logged
    /// and the name added to loadFailedList, so PlaySound refuses it and the scene picker skips it.
    /// </summary>
    IEnumerator Load(string name, EAUDIO_TYPE audioType, bool autoPlay, float start, int source = 0, float remain = 0)
    {
        Dictionary<string, AudioInfo> audioDictionarys = null;
        switch (audioType)
        {
            case EAUDIO_TYPE.EAUDIO_SOUND:
                audioDictionarys = soundDictionary;
                break;
            case EAUDIO_TYPE.EAUDIO_MUSIC:
                audioDictionarys = musicDictionary;
                break;
            case EAUDIO_TYPE.EAUDIO_UI:
                audioDictionarys = uiSoundDictionary;
                break;
        }
        // A name that is already loaded is skipped, but the slot and the loading flag are still
        // released at the end.
        if (!audioDictionarys.ContainsKey(name))
        {
            string fileUrl = Resource.R_DIR + "au/" + name;

            WWW www = new WWW(fileUrl);
            yield return www;

            if (www.error == null)
            {
                AssetBundle ab = www.assetBundle;
                AudioInfo audioInfo = new AudioInfo();
                audioInfo.assetBundle = ab;
                audioInfo.audioClip = (AudioClip)ab.mainAsset;
                audioInfo.name = name;
                // Renaming the clip to its key lets UnLoadSound find the sources that are playing
                // it.
                audioInfo.audioClip.name = audioInfo.name;
                audioDictionarys.Add(name, audioInfo);
                if (autoPlay)
                {
                    if (audioType == EAUDIO_TYPE.EAUDIO_SOUND)
                    {
                        soundSources[source].volume = soundVolume;
                        soundSources[source].clip = audioInfo.audioClip;
                        soundSources[source].loop = remain > soundSources[source].clip.length || remain < 0;
                        soundSources[source].Play();
                        soundSources[source].time = start;
                        if (remain == 0)
                            audioInfo.lastPlay = Time.time + soundSources[source].clip.length;
                        else if (remain > 0)
                        {
                            soundItems.Add(new SoundPlayEvent(source, remain));
                            audioInfo.lastPlay = Time.time + remain;
                        }
                        else
                            audioInfo.lastPlay = remain;
                    }
                    else
                    {
                        musicSource.volume = musicVolume;
                        musicSource.clip = musicDictionary[name].audioClip;
                        musicSource.loop = remain > musicSource.clip.length || remain < 0;
                        musicSource.Play();
                        musicSource.time = start;
                        // Starts the gap timer that the scene picker counts down once this track
                        // stops.
                        stopMusicTime = sceneMusicDelay;
                    }
                }
            }
            else
            {
                Debuger.Log("音频文件 : " + name + " 加载错误!" + (www.error == null ? string.Empty : www.error));
                loadFailedList.Add(name);
            }
            // Ends a music switch begun by PlayMusic(name), whether or not the fetch worked.
            isSwitching = false;
        }
        sourceOccupy[source] = false;
        // Lets Update start the next queued load.
        isLoading = false;
    }

    /// <summary>
    /// 载入UI音效
    /// </summary>
    /// <param name="uiSounds"></param>
    public void LoadUISounds(string[] uiSounds)
    {
        // The clips are only queued; each one becomes playable through PlayUISound once its load
        // finishes.
        foreach (string name in uiSounds)
        {
            LoadSound(name, EAUDIO_TYPE.EAUDIO_UI, false, 0, 0, 0);
        }
        Debuger.Log("加载所有UI音效");

    }

    /// <summary>
    /// 清理所有UI音效
    /// </summary>
    private void ClearUISounds()
    {

        foreach (AudioInfo audioInfo in uiSoundDictionary.Values)
        {
            audioInfo.audioClip = null;
            audioInfo.assetBundle.Unload(true);
        }
        uiSoundDictionary.Clear();
        Debuger.Log("清理所有UI音效");
    }

    bool isLoading;

    /// <summary>
    /// A timed effect: the pool index and the seconds it may still play.
    /// </summary>
    class SoundPlayEvent
    {
        public int source = -1;
        public float remain = -1;

        public SoundPlayEvent(int s, float t)
        {
            source = s;
            remain = t;
        }
    }
}
