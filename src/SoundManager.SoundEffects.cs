/*
 * Plays sound effects for units, buildings, battle cards and general game events, and switches the
 * music mode when the editor is entered or left. Each owner's Sounds object holds clip lists,
 * cooldowns, volumes and the source of each sound type. Each PlaySFX overload looks up the owner's
 * Sounds in soundsHashtable. PlaySFXHelper then checks the cooldown and picks a clip, and
 * PlayAudio plays it at this object's position, scaled by the user's sfx volume. The other methods
 * only set volumes, mode fields and flags.
 */
using UnityEngine;
using System.Collections;

public partial class SoundManager : MonoBehaviour
{

	#region SoundClips

	/// <summary>
	/// All five tables are keyed by SoundType. A soundsHashtable value is a string[] of resource
	/// paths when getFromResources is true for that type, and an AudioClip[] otherwise.
	/// </summary>
	private class Sounds
	{
		public Hashtable soundsHashtable;
		public Hashtable lastTimeHashtable;
		public Hashtable canPlaySoundTimeHashtable;
		public Hashtable getFromResourcesHashtable;
		public Hashtable volumeHashtable;

		public Sounds(Hashtable soundsHashtable, Hashtable lastTimeHashtable, Hashtable canPlaySoundTimeHashtable, Hashtable getFromResourcesHashtable, Hashtable volumeHashtable)
		{
			this.soundsHashtable = soundsHashtable;
			this.lastTimeHashtable = lastTimeHashtable;
			this.canPlaySoundTimeHashtable = canPlaySoundTimeHashtable;
			this.getFromResourcesHashtable = getFromResourcesHashtable;
			this.volumeHashtable = volumeHashtable;
		}

		/// <summary>
		/// A missing entry counts as false, so that type's sounds are read as an AudioClip[].
		/// </summary>
		public bool GetFromResources(SoundType soundType)
		{
			if (this.getFromResourcesHashtable.ContainsKey(soundType) && (bool)this.getFromResourcesHashtable[soundType])
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A type with no volume entry plays at volume 0, which is silent.
		/// </summary>
		public float GetVolume(SoundType soundType)
		{
			if (this.volumeHashtable.ContainsKey(soundType))
			{
				return (float)this.volumeHashtable[soundType];
			}
			return 0.0f;
		}

		/// <summary>
		/// A sound is allowed only when both time entries exist and more than a random 80 to 120
		/// percent of the cooldown has passed since the stored time. For example, with a cooldown
		/// of 1.0 and a last play at 10.0, a call at 10.9 passes only if the random wait drawn is
		/// under 0.9. On success the current time is stored, which starts the next cooldown.
		/// </summary>
		public bool CanPlaySound(SoundType soundType)
		{
			if(this.lastTimeHashtable.ContainsKey(soundType) && this.canPlaySoundTimeHashtable.ContainsKey(soundType))
			{
				float time = (float)this.canPlaySoundTimeHashtable[soundType];
				if (Time.time > (float)this.lastTimeHashtable[soundType] + Random.Range(0.8f * time, 1.2f * time))
				{
					this.lastTimeHashtable[soundType] = Time.time;
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Plain record of one sound type's settings. The constructor takes volume before
	/// getFromResources, which is the reverse of the field order.
	/// </summary>
	private class SoundsHelper
	{
		public string[] audioClipStrings;
		public SoundType soundType;
		public float canPlaySoundTime;
		public bool getFromResources;
		public float volume;

		public SoundsHelper(string[] audioClipStrings, SoundType soundType, float canPlaySoundTime, float volume, bool getFromResources)
		{
			this.audioClipStrings = audioClipStrings;
			this.soundType = soundType;
			this.canPlaySoundTime = canPlaySoundTime;
			this.getFromResources = getFromResources;
			this.volume = volume;
		}
	}

	#endregion

	public enum AmbientType { OwnBase = 0, EnemyBase = 1};

	private enum Fade { In = 0, Out = 1 };

	public enum FadeType { FastestFadeIn = 0, FastFadeIn = 1, MediumFadeIn = 2, SlowFadeIn = 3,
		FastestFadeOut = 4, FastFadeOut = 5, MediumFadeOut = 6, SlowFadeOut = 7, None = 8 };



	public enum SoundType { Deploy = 0, Select = 1, AttackTo = 2, MoveTo = 3, Shoot = 4, Die = 5, ProjectileExplosion = 6, SelectBuilding = 7, BuildBuilding = 8, 
		BuildingReady = 9, PositioningBuildingCorrectLocation = 10, PositioningBuildingWrongLocation = 11, MoveBuilding = 12, UnitReady = 13, BuildingActivateInBattle = 14, 
		CollectResources = 15, StealResources = 16, BattleEndBullets = 17, Win = 18, Lose = 19, BattleCardActivate = 20, BattleCardExplosion = 21,
		DestroyableSelect = 22, DestroyableStartDestruct = 23, DestroyableRemoved = 24, MedalFound = 25, StartBoost = 26, ClaimReward = 27, 
		UnitUpgrade = 28, SelfDestruction = 29, RearmMine = 30, LevelUp = 31, CancelBuildUpgradeOrDestruction = 32, SellDecoration = 33, TimerBeep = 34,
		TimerBeepDeployEnd = 35, ScareChicken = 36, RemoveBuilding = 37, ScarePenguin = 38, LevelUpBig = 39, ArmorUpgrade = 40, EngineStart = 41, BlueprintFound = 42,
		//Last
		NONE
	};

	public enum MusicType { OwnBase = 0, AttackPlanning = 1, Attack = 2, Victory = 3, Defeat = 4 };

	/// <summary>
	/// Plays a sound effect and returns its length.
	/// </summary>
	public float PlaySFX(UnitBase.UnitType unitType, SoundType soundType, int audioIndex = -1)
	{
		// Stays 0 when the unit type has no Sounds or when the helper plays nothing.
		float returnTime = 0.0f;
		if(this.soundsHashtable.ContainsKey(unitType))
		{
			Sounds sounds = (Sounds) this.soundsHashtable[unitType];
			returnTime = PlaySFXHelper(sounds, soundType, audioIndex);
		}
		return returnTime;
	}
	public float PlaySFX(Base.BuildingType buildingType, SoundType soundType, int audioIndex = -1)
	{
		float returnTime = 0.0f;
		if (this.soundsHashtable.ContainsKey(buildingType))
		{
			Sounds sounds = (Sounds)this.soundsHashtable[buildingType];
			returnTime = PlaySFXHelper(sounds, soundType, audioIndex);
		}
		return returnTime;
	}
	/// <summary>
	/// General sounds that have no owner are stored under the SoundType.NONE key.
	/// </summary>
	public float PlaySFX(SoundType soundType, int audioIndex = -1)
	{
		float returnTime = 0.0f;
		if (this.soundsHashtable.ContainsKey(SoundType.NONE))
		{
			Sounds sounds = (Sounds)this.soundsHashtable[SoundType.NONE];
			returnTime = PlaySFXHelper(sounds, soundType, audioIndex);
		}
		return returnTime;
	}


	public float PlaySFX(BattleCardBase.CardType cardType, SoundType soundType, int audioIndex = -1)
	{
		float returnTime = 0.0f;
		if (this.soundsHashtable.ContainsKey(cardType))
		{
			Sounds sounds = (Sounds)this.soundsHashtable[cardType];
			returnTime = PlaySFXHelper(sounds, soundType, audioIndex);
		}
		return returnTime;
	}


	public string GetBattleCardActiveAudioName(BattleCardBase.CardType cardType)
	{
		// Card types without an entry give an empty string.
		if (this.battleCardsActiveHashtable.Contains(cardType))
		{
			return (string)this.battleCardsActiveHashtable[cardType];
		}
		return string.Empty;
	}

	public string GetBattleCardDragAudioName(BattleCardBase.CardType cardType)
	{
		if(this.battleCardsDragHashtable.Contains(cardType))
		{
			return (string)this.battleCardsDragHashtable[cardType];
		}
		return string.Empty;
	}


	/// <summary>
	/// Picks a random clip unless audioIndex is within the array, so a negative or too-large index
	/// falls back to a random pick. Returns the played clip's length, or 0 when nothing plays.
	/// </summary>
	private float PlaySFXHelper(Sounds sounds, SoundType soundType, int audioIndex = -1)
	{
		float time = 0.0f;
		if(sounds != null && sounds.CanPlaySound(soundType))
		{
			if(sounds.GetFromResources(soundType))
			{
				if (sounds.soundsHashtable.ContainsKey(soundType))
				{
					string[] audioClipStrings = (string[])sounds.soundsHashtable[soundType];
					if (audioClipStrings != null)
					{
						// The integer overload of Random.Range excludes its maximum, so the index
						// lies between 0 and Length minus 1.
						int index = Random.Range(0, audioClipStrings.Length);
						if (audioIndex >= 0 && audioClipStrings.Length > audioIndex)
						{
							index = audioIndex;
						}
						// Loads from Resources on every play. A missing path, or an asset that is
						// not an AudioClip, gives null, and PlayAudio then returns 0.
						AudioClip newAudioClip = Resources.Load(audioClipStrings[index]) as AudioClip;
						time = PlayAudio(newAudioClip, sounds.GetVolume(soundType));
					}
				}
			}
			else
			{
				if (sounds.soundsHashtable.ContainsKey(soundType))
				{
					AudioClip[] audioClip = (AudioClip[])sounds.soundsHashtable[soundType];
					if (audioClip != null)
					{
						int index = Random.Range(0, audioClip.Length);
						if (audioIndex >= 0 && audioClip.Length > audioIndex)
						{
							index = audioIndex;
						}
						time = PlayAudio(audioClip[index], sounds.GetVolume(soundType));
					}
				}
			}
		}
		return time;
	}

	private float PlayAudio(AudioClip audioClip, float volume)
	{
		float time = 0.0f;
		if(audioClip != null)
		{
			time = audioClip.length;
			// PlayClipAtPoint plays through its own temporary source, so overlapping effects do
			// not cut each other off. For example, a per-type volume of 0.5 times a user volume of
			// 0.8 plays at 0.4.
			AudioSource.PlayClipAtPoint(audioClip, myTransform.position, volume * GVar.Instance.sfxVolume);
		}
		return time;
	}

	public void UpdateMusicVolume()
	{
		if(this.musicAudioSource != null)
		{
			// The base musicVolume is scaled by the user's music setting.
			this.musicAudioSource.volume = this.musicVolume * GVar.Instance.musicVolume;
		}
	}

	public void UpdateAmbientVolume()
	{
		if(this.ambientAudioSource != null)
		{
			// Ambient sound is scaled by the music setting as well, not by a separate ambient
			// setting.
			this.ambientAudioSource.volume = this.ambientVolume * GVar.Instance.musicVolume;
		}
	}

	public void EditorMusicIn()
	{
		// The flag is set on every call, but the mode changes only from OwnBaseMusic or
		// OwnBaseAmbient.
		this.shouldFadeEditorMusicIn = true;
		switch(this.musicMode)
		{
			case MusicMode.OwnBaseMusic:
				this.musicMode = MusicMode.EditorMusic;
			break;

			case MusicMode.OwnBaseAmbient:
				this.musicMode = MusicMode.EditorAmbientFadeOutAndMusicFadeIn;
			break;
		}
	}



	public void EditorMusicOut()
	{
            // While editor music is still fading in, the switch back is only flagged through
            // shouldChangeOwnBaseMusicFromEditor. Once the music is fully playing, the mode
            // returns to OwnBaseMusic at once.
            this.shouldFadeEditorMusicIn = false;
		switch(this.musicMode)
		{
			case MusicMode.EditorAmbientFadeOutAndMusicFadeIn:
			case MusicMode.EditorMusicFadeIn:
				this.shouldChangeOwnBaseMusicFromEditor = true;
			break;

			case MusicMode.EditorMusic:
				// Counts the time left in the clip minus the ambient lead time. For example, a 120
				// s clip at 30 s with a 10 s lead gives 80. This needs musicAudioSource and its
				// clip to be set.
				this.musicWaitToChangeModeTimeCounter = this.musicAudioSource.clip.length - this.timeBeforeToStartAmbiendFadeIn - this.musicAudioSource.time;
				this.musicMode = MusicMode.OwnBaseMusic;
				this.ambientLerpValue = 0.0f;
				this.musicLerpValue = 0.0f;
			break;
		}
    }
}
