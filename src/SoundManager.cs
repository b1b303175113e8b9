/*
 * Plays named sounds from an inspector list in two ways and sets mixer volumes. PlaySound reuses
 * the single AudioSource of a PlaySoundList entry, moving and restarting it. PlayOneShot clones
 * that entry's object per name and parent, copies its source settings onto the clone and layers
 * the clip. Clones stay in OneShotSoundList until a stop call destroys them. The pause, unpause
 * and stop-all calls walk both lists using the IsPlaying and IsPaused flags kept beside each
 * source.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

/// <summary>
/// One tracked sound: its object, its source and its lookup name, plus play and pause flags that
/// this manager keeps in step with its own calls.
/// </summary>
[System.Serializable]
public class PlaySoundAudioData {

	public GameObject		Obj;
	public AudioSource		Source;

	public string			RefName;

	public PlaySoundAudioData() {
	}

	public bool IsPlaying					{ get; set; }
	public bool IsPaused					{ get; set; }

}

public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;

	public AudioMixer			MainAudioMixer;
	/// <summary>
	/// Named sounds set up in the inspector; besides playing directly, each entry is the template
	/// that one-shots of the same name are cloned from.
	/// </summary>
	public List<PlaySoundAudioData>		PlaySoundList			= new List<PlaySoundAudioData>();
	/// <summary>
	/// Runtime clones; DoPlayOneShot adds one only when no live clone with that name and parent is
	/// found.
	/// </summary>
	private List<PlaySoundAudioData>	OneShotSoundList		= new List<PlaySoundAudioData>();

	void Awake() {
		Instance	= (Instance == null ? this : Instance);
	}

	/// <summary>
	/// Maps a 0 to 1 slider linearly onto -80 to 0 dB of the mixer's exposed parameter; Lerp
	/// clamps, so 0.5 gives -40 dB and 1.5 gives 0 dB.
	/// </summary>
	public void SetMasterVolume( float Volume ) {
		MainAudioMixer.SetFloat( "MasterVolume", Mathf.Lerp( -80.0f, 0.0f, Volume ) );
	}

	public void SetSoundEffectsVolume( float Volume ) {
		MainAudioMixer.SetFloat( "SoundEffectVolume", Mathf.Lerp( -80.0f, 0.0f, Volume ) );
	}

	public void SetMusicVolume( float Volume ) {
		MainAudioMixer.SetFloat( "MusicVolume", Mathf.Lerp( -80.0f, 0.0f, Volume ) );
	}

	public void SetGameSoundsVolume( float Volume ) {
		MainAudioMixer.SetFloat( "GameSoundsVolume", Mathf.Lerp( -80.0f, 0.0f, Volume ) );
	}

	public void PlayOneShot( string RefName, Transform Parent, Vector3 OffsetPosition, float Pitch = 1.0f, float Volume = 1.0f ) {
		DoPlayOneShot( Parent.position + OffsetPosition, Parent, GetSoundIdByRefName( RefName ), Pitch, Volume );
	}

	public void PlayOneShot( string RefName, Vector3 WorldPosition, float Pitch = 1.0f, float Volume = 1.0f ) {
		DoPlayOneShot( WorldPosition, null, GetSoundIdByRefName( RefName ), Pitch, Volume );
	}

	public void PlayOneShot( string RefName, float Pitch = 1.0f, float Volume = 1.0f ) {
		DoPlayOneShot( Vector3.zero, null, GetSoundIdByRefName( RefName ), Pitch, Volume );
	}

	public void StopOneShot( string RefName, Transform Parent = null ) {
		List<int>	SoundIds	= GetOneShotIdsByRefName( RefName, Parent );
		// Walks the found indices from last to first, because they come in ascending order and
		// each RemoveAt would shift the ones still to be removed.
		for( int i = (SoundIds.Count - 1); i >= 0; i-- ) {
			PlaySoundAudioData	Data	= OneShotSoundList[SoundIds[i]];

			Data.Source.Stop();
			Data.IsPlaying	= false;
			Data.IsPaused	= false;

			Destroy( Data.Obj );
			OneShotSoundList.RemoveAt( SoundIds[i] );
		}
	}

	public void StopAllOneShots() {
		for( int i = 0; i < OneShotSoundList.Count; i++ ) {
			if( OneShotSoundList[i] == null ) {
				continue;
			}

			if( OneShotSoundList[i].Source != null ) {
				OneShotSoundList[i].Source.Stop();
			}
			OneShotSoundList[i].IsPlaying	= false;
			OneShotSoundList[i].IsPaused	= false;
			if( OneShotSoundList[i].Obj != null ) {
				Destroy( OneShotSoundList[i].Obj );
			}
		}

		OneShotSoundList.Clear();
	}

	public void PauseAllOneShots() {
		for( int i = 0; i < OneShotSoundList.Count; i++ ) {
			if( OneShotSoundList[i] == null ) {
				continue;
			}

			if( OneShotSoundList[i].Source != null ) {
				OneShotSoundList[i].Source.Pause();
			}
			OneShotSoundList[i].IsPlaying	= false;
			OneShotSoundList[i].IsPaused	= true;
		}
	}

	public void UnPauseAllOneShots() {
		for( int i = 0; i < OneShotSoundList.Count; i++ ) {
			// Only clones that a pause call flagged are resumed, so one-shots that were never
			// paused are left as they are.
			if( OneShotSoundList[i] == null || OneShotSoundList[i].IsPaused == false ) {
				continue;
			}

			if( OneShotSoundList[i].Source != null ) {
				OneShotSoundList[i].Source.UnPause();
			}
			OneShotSoundList[i].IsPlaying	= true;
			OneShotSoundList[i].IsPaused	= false;
		}
	}

	private void DoPlayOneShot( Vector3 WorldPosition, Transform Parent, int SoundID, float Pitch, float Volume ) {
		// A one-shot with the same name under the same parent is reused rather than cloned again,
		// and only the first match is used.
		List<int>	SoundIds	= GetOneShotIdsByRefName( PlaySoundList[SoundID].RefName, Parent );

		PlaySoundAudioData	SoundData	= null;
		if( SoundIds.Count >= 1 ) {
			SoundData	= OneShotSoundList[SoundIds[0]];
			if( SoundData != null ) {
				if( SoundData.Source != null ) {
					SoundData.Source.UnPause();
				}
				SoundData.IsPlaying	= true;
				SoundData.IsPaused	= false;
			}
		} else {
			// A reused clone stays where it was; WorldPosition and Parent only take effect when a
			// new clone is made here.
			SoundData			= new PlaySoundAudioData();

			SoundData.Obj		= GameObject.Instantiate( PlaySoundList[SoundID].Obj, WorldPosition, Quaternion.identity );
			if( Parent != null ) {
				SoundData.Obj.transform.SetParent( Parent );
			}

			SoundData.RefName	= PlaySoundList[SoundID].RefName;
			SoundData.Source	= SoundData.Obj.GetComponent<AudioSource>();
		}

		SoundData.IsPlaying				= true;
		SoundData.IsPaused				= false;

		SoundData.Source.pitch			= Pitch;
		SoundData.Source.volume			= Volume;

		// Template settings are copied on every call, so changes to a PlaySoundList source reach
		// existing clones the next time they play.
		SoundData.Source.outputAudioMixerGroup	= PlaySoundList[SoundID].Source.outputAudioMixerGroup;
		SoundData.Source.spatialBlend			= PlaySoundList[SoundID].Source.spatialBlend;
		SoundData.Source.rolloffMode			= PlaySoundList[SoundID].Source.rolloffMode;
		SoundData.Source.minDistance			= PlaySoundList[SoundID].Source.minDistance;
		SoundData.Source.maxDistance			= PlaySoundList[SoundID].Source.maxDistance;

		// PlayOneShot layers the clip over any still-sounding copy on the same source instead of
		// restarting it.
		SoundData.Source.PlayOneShot( PlaySoundList[SoundID].Source.clip );

		// The clone is registered only after it is fully set up, and only when it is new.
		if( SoundIds.Count <= 0 ) {
			OneShotSoundList.Add( SoundData );
		}
	}

	public void PlaySound( string RefName, Transform Parent, Vector3 OffsetPosition, float Pitch = 1.0f, float Volume = 1.0f ) {
		DoPlaySound( Parent.position + OffsetPosition, Parent, GetSoundIdByRefName( RefName ), Pitch, Volume );
	}

	public void PlaySound( string RefName, Vector3 WorldPosition, float Pitch = 1.0f, float Volume = 1.0f ) {
		DoPlaySound( WorldPosition, null, GetSoundIdByRefName( RefName ), Pitch, Volume );
	}

	public void PlaySound( string RefName, float Pitch = 1.0f, float Volume = 1.0f ) {
		DoPlaySound( Vector3.zero, null, GetSoundIdByRefName( RefName ), Pitch, Volume );
	}

	private void DoPlaySound( Vector3 WorldPosition, Transform Parent, int SoundID, float Pitch, float Volume ) {
		if( SoundID < 0 ) {
			return;
		}

		// Every PlaySound of a name drives the same object and source, so a new call moves it, and
		// Play restarts the clip, cutting off the one still playing.
		PlaySoundList[SoundID].Obj.transform.position	= WorldPosition;
		PlaySoundList[SoundID].IsPlaying				= true;
		PlaySoundList[SoundID].IsPaused					= false;

		// A null Parent leaves any earlier parent in place, so the object keeps following the last
		// transform it was given.
		if( Parent != null ) {
			PlaySoundList[SoundID].Obj.transform.SetParent( Parent );
		}

		PlaySoundList[SoundID].Source.pitch				= Pitch;
		PlaySoundList[SoundID].Source.volume			= Volume;

		PlaySoundList[SoundID].Source.Play();
	}

	/// <summary>
	/// Only sounds flagged as playing are paused, so stopped ones keep their flags, and
	/// UnPauseAllSounds later resumes just the entries flagged paused.
	/// </summary>
	public void PauseAllSounds( bool IncludeOneShots = true ) {
		for( int i = 0; i < PlaySoundList.Count; i++ ) {
			if( PlaySoundList[i].IsPlaying == false ) {
				continue;
			}

			PlaySoundList[i].Source.Pause();
			PlaySoundList[i].IsPlaying	= false;
			PlaySoundList[i].IsPaused	= true;
		}

		if( IncludeOneShots == true ) {
			PauseAllOneShots();
		}
	}

	public void UnPauseAllSounds( bool IncludeOneShots = true ) {
		for( int i = 0; i < PlaySoundList.Count; i++ ) {
			if( PlaySoundList[i].IsPaused == false ) {
				continue;
			}

			PlaySoundList[i].Source.UnPause();
			PlaySoundList[i].IsPlaying	= true;
			PlaySoundList[i].IsPaused	= false;
		}

		if( IncludeOneShots == true ) {
			UnPauseAllOneShots();
		}
	}

	public void StopSound( string RefName ) {
		int		SoundId	= GetSoundIdByRefName( RefName );
		if( SoundId < 0 ) {
			return;
		}

		PlaySoundList[SoundId].Source.Stop();
		PlaySoundList[SoundId].IsPlaying	= false;
		PlaySoundList[SoundId].IsPaused		= false;
	}

	public void StopAllSound( bool IncludeOneShots = true ) {
		for( int i = 0; i < PlaySoundList.Count; i++ ) {
			if( PlaySoundList[i].IsPlaying == false && PlaySoundList[i].IsPaused == false ) {
				continue;
			}

			PlaySoundList[i].Source.Stop();
			PlaySoundList[i].IsPlaying	= false;
			PlaySoundList[i].IsPaused	= false;
		}

		if( IncludeOneShots == true ) {
			StopAllOneShots();
		}
	}

	/// <summary>
	/// Linear search returning the first entry with that name, or -1; DoPlaySound and StopSound
	/// return early on -1.
	/// </summary>
	public int GetSoundIdByRefName( string RefName ) {
		for( int i = 0; i < PlaySoundList.Count; i++ ) {
			if( PlaySoundList[i].RefName == RefName ) {
				return i;
			}
		}

		return -1;
	}

	public List<int> GetOneShotIdsByRefName( string RefName, Transform Parent = null ) {
		List<int>	FoundIds	= new List<int>();

		for( int i = 0; i < OneShotSoundList.Count; i++ ) {
			// A null Parent matches only one-shots with no parent, so parented ones are never
			// found by the parentless overloads. A clone destroyed with its parent is skipped.
			if( OneShotSoundList[i].Obj == null || OneShotSoundList[i].Obj.transform.parent != Parent ) {
				continue;
			}

			if( OneShotSoundList[i].RefName == RefName ) {
				FoundIds.Add( i );
			}
		}

		return FoundIds;
	}

}
