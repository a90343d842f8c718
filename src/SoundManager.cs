/*
 * Declares the per-instance state of a Unity sound component, split into three audio channels
 * (ambient, main music and secondary music), each with its own clip, AudioSource, fading flag,
 * fade type, lerp value and silence start value, plus music clips for several game situations and
 * a current music mode.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Jalvovik/GameLogic/SoundManager")]
public partial class SoundManager : MonoBehaviour
{
	private Transform myTransform;
	
	/// <summary>
	/// These three tables are created when the object is constructed, so they are never null at
	/// startup; Hashtable keys and values are untyped objects.
	/// </summary>
	private Hashtable soundsHashtable = new Hashtable();
	private Hashtable battleCardsActiveHashtable = new Hashtable();
	private Hashtable battleCardsDragHashtable = new Hashtable();
		
	private AudioClip ambientAudioClip;
	private AudioSource ambientAudioSource;
	private bool ambientAudioFading = false;
	private FadeType ambientFadeType = FadeType.None;
	
	//music
	private AudioClip ownBaseMusicClip;
	private AudioClip attackMusicClip;
	private AudioClip attackPlanningMusicClip;
	private AudioClip victoryMusicClip;
	private AudioClip defeatMusicClip;
	private AudioClip ownBaseAmbientClip;
	private AudioClip musicAudioClip;
	private AudioSource musicAudioSource;
	private bool musicAudioFading = false;
	private FadeType musicFadeType = FadeType.None;
	private AudioClip secondaryMusicAudioClip;
	private AudioSource secondaryMusicAudioSource;
	private bool secondaryMusicAudioFading = false;
	private FadeType secondaryMusicFadeType = FadeType.None;
	
	private bool shouldFadeEditorMusicIn = false;
	
	private bool shouldChangeOwnBaseMusicFromEditor = false;
	
	/// <summary>
	/// Music starts in base-building mode until something changes it.
	/// </summary>
	private MusicMode musicMode = MusicMode.Own_Base_Building_Mode;
	
	//floats usados para el lerp de ambient y music
	private float ambientLerpValue = 0f;
	private float musicLerpValue = 0f;
	private float secondaryMusicLerpValue = 0f;
	
	private float musicWaitToChangeModeTimeCounter = 0f;
	
	private float silenceAmbientFrom = 0f;
	private float silenceMusicFrom = 0f;
	private float silenceSecondaryMusicFrom = 0f;
	
	/// <summary>
	/// As public fields on a MonoBehaviour, both are serialized and editable in the Unity
	/// Inspector, and both default to false.
	/// </summary>
	public bool doNotForceSilenceFlag = false;
	public bool doNotResetAmbientAndMusicFlag = false;
}
