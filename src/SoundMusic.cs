/*
 * Holds the game's sound effects and its music. Sound's static helpers spawn a short-lived copy of
 * the prefab found on the SoundMusic object, play one clip on it and return it, or return null
 * while sound is off. SoundMusic is a singleton that survives scene loads. It drives two sources:
 * _audio[0] for the music track and _audio[1] for the ambient track, both indexed by
 * _currentMusic. Both on/off switches live in PlayerPrefs, and each read goes back to the stored
 * value.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Sound : MonoBehaviour{

public IEnumerator Start  () {
    // Each spawned copy removes itself once its clip's length has passed.
    yield return new WaitForSeconds(audio.clip.length);
    Destroy(gameObject);
}
public AudioClip[] explosionClip;
public AudioClip[] setBombClip;
public AudioClip[] menuClip;
public AudioClip[] noiseClip;

	private static Sound soundPrefab;
	
	/// <summary>
	/// The prefab is looked up once and cached; this needs a SoundMusic object in the scene on the
	/// first call.
	/// </summary>
	private static Sound GetSoundPrefab() {
		if(!soundPrefab)
			soundPrefab = (FindObjectOfType(typeof(SoundMusic)) as SoundMusic).soundPrefab;
		return soundPrefab;
	}
	
	private static Sound Create(Vector3 position , AudioClip clip)
	{
		if(!SoundMusic.IsOnSound())
			return null;
		var instance = Instantiate(GetSoundPrefab()) as Sound;
		instance.transform.position = position;
		instance.audio.clip = clip;
		instance.audio.Play();
		return instance;
	}
	
	public static Sound Explode (Vector3 position , BOMB_TYPE bombType) {
		int i;
		
		switch(bombType)
		{
		// The vacuum bomb uses clip 3; the others choose at random from 0, 1 or 2, because the int
		// overload of Random.Range excludes its upper bound.
		case BOMB_TYPE.VACUUM:
			i = 3;
			break;
		default:
			i = Random.Range(0 , 3);
			break;
		}
		return Create(position , GetSoundPrefab().explosionClip[i]);
	}
	
	public static Sound SetBomb (bool canSet) {
		// Clip 0 plays for a placement that is allowed, clip 1 for one that is refused.
		return Create(Vector3.zero , GetSoundPrefab().setBombClip[canSet ? 0 : 1]);
	}
	
	public static Sound SelectBomb () {
		return Create(Vector3.zero , GetSoundPrefab().setBombClip[2]);
	}
	
	public static Sound DelayBomb () {
		return Create(Vector3.zero , GetSoundPrefab().setBombClip[3]);
	}
	
	public static Sound BombBox (bool open) {
		// menuClip holds the bomb box open and close sounds at 0 and 1, and the menu open and
		// close sounds at 2 and 3.
		return Create(Vector3.zero , GetSoundPrefab().menuClip[open ? 0 : 1]);
	}

	public static Sound Menu (bool open) {
		return Create(Vector3.zero , GetSoundPrefab().menuClip[open ? 2 : 3]);
	}
	
	public static Sound Noise () {
		return Create(Vector3.zero , GetSoundPrefab().noiseClip[Random.Range(0 , GetSoundPrefab().noiseClip.Length)]);
	}
	
}

[System.Serializable]
public class SoundMusic : MonoBehaviour{
public Sound soundPrefab;
public AudioClip[] locationMusic;
public AudioClip[] locationWithoutMusic;
public AudioSource[] _audio;

private static SoundMusic _this;
public bool checkForInstance = true;


private static int _currentMusic = 0;
private float        _time;
/// <summary>
/// _t holds the noise countdowns; the first ambient noise comes 2 seconds after sound plays without
/// music.
/// </summary>
private float[]      _t = new float[]{2f, 0f};
public void Start() {
	SetMusic(IsOnMusic());
}
public void Awake () {
        if (!_this) {
            _this = this;
        }
        else if(checkForInstance){
            // Destroy other instances:
            Destroy(gameObject);
            return;
        }
	// Keep this instance alive
	DontDestroyOnLoad(gameObject);
}
private static string _keyMusic = "am_d3d_music";
// Access these static functions whenever you want.
public static bool IsOnMusic () {
	// A missing key reads as 1, so music and sound both start on.
	return (PlayerPrefs.GetInt(_keyMusic , 1) != 0);
}
private static string _keySound = "am_d3d_sound";
public static bool IsOnSound () {
	return (PlayerPrefs.GetInt(_keySound , 1) != 0);
}
public static void ToggleMusic(){
	var isOn = !IsOnMusic();
	// The preference is written before SetMusic, because UpdateClip reads the preference again
	// rather than taking the argument.
	PlayerPrefs.SetInt(_keyMusic , isOn ? 1 : 0);
	SetMusic(isOn);
}
public static void ToggleSound(){
	var isOn = !IsOnSound();
	PlayerPrefs.SetInt(_keySound , isOn ? 1 : 0);
	SetSound(isOn);
	// Turning sound off also removes every effect still playing.
	if(!isOn)
	{
		foreach(Sound sound in FindObjectsOfType(typeof(Sound)))
		{
			Destroy(sound.gameObject);
		}
	}
}
private static void SetMusic(bool isON){
	_this.UpdateClip();
}
private static void SetSound(bool isON){
	_this.UpdateClip();
}
public static void PlayMenuMusic()
{
	// Index 0 is the menu track; returning early when it is already current avoids resetting a
	// source that is playing.
	if(!_this || _currentMusic == 0)
		return;
	_currentMusic = 0;
	_this.UpdateClip();
}
private void UpdateClip () {
	// A null clip stops the source. Reassigning only a different clip, and playing only when
	// stopped, lets a track carry on across repeated calls.
	AudioClip clip = !IsOnMusic() ? null : locationMusic[_currentMusic];
	if(clip)
	{
		if(clip != _audio[0].clip)
			_audio[0].clip = clip;
		if(!_audio[0].isPlaying)
			_audio[0].Play();
	}
	else
		_audio[0].Stop();
	
	clip = !IsOnSound() ? null : locationWithoutMusic[_currentMusic];
	if(clip)
	{
		if(clip != _audio[1].clip)
			_audio[1].clip = clip;
		if(!_audio[1].isPlaying)
			_audio[1].Play();
	}
	else
		_audio[1].Stop();
}
/// <summary>
/// Plays one of this object's own sources, while sound is on.
/// </summary>
public static void PlaySound(int index)
{
	if(_this && IsOnSound())
		_this._audio[index].Play();
}
public static void PlayLocationMusic(int location)
{
	// Locations are shifted by one, since index 0 is the menu; location 0 uses index 1 of both
	// clip arrays.
	location ++;
	if(!_this || _currentMusic == location)
		return;
	_currentMusic = location;
	_this.UpdateClip();
}
public void OnApplicationPause(bool pause){
	if(!IsOnMusic() && !IsOnSound())
		return;
	if(pause)
	{
		// The music position is saved here so that resuming continues from the same point instead
		// of restarting.
		_time = _audio[0].time;
		_audio[0].Stop();
	}
	else
	{
		if(IsOnMusic())
		{
			_audio[0].Play();
			_audio[0].time = _time;
		}
		if(IsOnSound())
			_audio[1].Play();
	}
}
public void Update () {
	// Random noise plays only while sound is on and music is off; after each noise the next comes
	// in 5 to 15 seconds.
	if(!IsOnSound() || IsOnMusic())
		return;
	for(int i = 0; i<1; i++)
	{
		_t[i]-=Time.deltaTime;
		if(_t[i]<0)
		{
			Sound.Noise();
			_t[i] = Random.value*10+5;
		}
	}
}
}
