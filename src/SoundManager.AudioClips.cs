using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public partial class SoundManager : MonoBehaviour
{
    private const string sfxPath = "Audio/SFX/";

    private float canPlaySoundTime = 0.1f;

    /// <summary>
    /// Creates the ambient and the two music sources, loads the music clips and fills soundsHashtable
    /// with one Sounds set per unit type, building type and battle card, plus the general ones under
    /// SoundType.NONE. A sound exists where this script has a volume for it: the field named
    /// owner + SoundType + "Volume" (riflemanShootVolume, hqBuildingReadyVolume, levelUpVolume...);
    /// its clip is loaded from Audio/SFX/ under the same name without "Volume".
    /// </summary>
    private void InitAudioClips()
    {
        ambientAudioSource = gameObject.AddComponent<AudioSource>();
        musicAudioSource = gameObject.AddComponent<AudioSource>();
        secondaryMusicAudioSource = gameObject.AddComponent<AudioSource>();

        ambientAudioSource.playOnAwake = false;
        musicAudioSource.playOnAwake = false;
        secondaryMusicAudioSource.playOnAwake = false;

        ownBaseMusicClip = Resources.Load(ownBaseMusic) as AudioClip;
        attackMusicClip = Resources.Load(attackMusic) as AudioClip;
        attackPlanningMusicClip = Resources.Load(attackPlanningMusic) as AudioClip;
        victoryMusicClip = Resources.Load(victoryMusic) as AudioClip;
        defeatMusicClip = Resources.Load(defeatMusic) as AudioClip;

        foreach (UnitBase.UnitType unitType in Enum.GetValues(typeof(UnitBase.UnitType)))
        {
            SoundsHelper[] soundsHelpers = GetSoundsHelpers(GetVolumeFieldPrefix(unitType.ToString()));
            if (soundsHelpers.Length > 0)
            {
                InitAudioClipsHelper(unitType, soundsHelpers);
            }
        }

        foreach (Base.BuildingType buildingType in Enum.GetValues(typeof(Base.BuildingType)))
        {
            SoundsHelper[] soundsHelpers = GetSoundsHelpers(GetVolumeFieldPrefix(buildingType.ToString()));
            if (soundsHelpers.Length > 0)
            {
                InitAudioClipsHelper(buildingType, soundsHelpers);
            }
        }

        foreach (BattleCardBase.CardType cardType in Enum.GetValues(typeof(BattleCardBase.CardType)))
        {
            string prefix = GetVolumeFieldPrefix(cardType.ToString());
            SoundsHelper[] soundsHelpers = GetSoundsHelpers(prefix);
            if (soundsHelpers.Length > 0)
            {
                InitAudioClipsHelper(cardType, soundsHelpers);
                battleCardsActiveHashtable[cardType] = soundsHelpers[0].audioClipStrings[0];
                battleCardsDragHashtable[cardType] = sfxPath + "dragBattleCard";
            }
        }

        InitAudioClipsHelper(SoundType.NONE, GetSoundsHelpers(string.Empty));
    }

    /// <summary>
    /// One SoundsHelper for each SoundType that has a volume field with this prefix.
    /// </summary>
    private SoundsHelper[] GetSoundsHelpers(string prefix)
    {
        List<SoundsHelper> soundsHelpers = new List<SoundsHelper>();

        foreach (SoundType soundType in Enum.GetValues(typeof(SoundType)))
        {
            if (soundType == SoundType.NONE)
            {
                continue;
            }

            string soundName = prefix.Length > 0 ? prefix + soundType : GetVolumeFieldPrefix(soundType.ToString());
            FieldInfo volumeField = GetType().GetField(soundName + "Volume", BindingFlags.Public | BindingFlags.Instance);
            if (volumeField != null && volumeField.FieldType == typeof(float))
            {
                soundsHelpers.Add(new SoundsHelper(new string[] { sfxPath + soundName }, soundType, canPlaySoundTime, (float)volumeField.GetValue(this), false));
            }
        }

        return soundsHelpers.ToArray();
    }

    /// <summary>
    /// The volume fields start with the type name in lower camel case, leading capitals included:
    /// Rifleman gives rifleman, AABattery aaBattery, HQ hq, EMPMine empMine.
    /// </summary>
    private static string GetVolumeFieldPrefix(string typeName)
    {
        int upperCount = 0;
        while (upperCount < typeName.Length && char.IsUpper(typeName[upperCount]))
        {
            upperCount++;
        }

        if (upperCount > 1 && upperCount < typeName.Length)
        {
            upperCount--;
        }

        return typeName.Substring(0, upperCount).ToLower() + typeName.Substring(upperCount);
    }
}
