/*
 * Loads every clip from the Resources folders Ambients and SFX into a dictionary keyed by clip
 * name, then answers lookups by name or returns a random pick. InitAudioDatabase has to run first,
 * or every lookup sees an empty dictionary.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static service class for database searches.
/// </summary>
public static class AudioDatabase {
    #region Fields
    private static Dictionary<string, AudioClip> _audioDatabase = new Dictionary<string, AudioClip>();
    private static int _numberOfTracks = 0;
    #endregion

    #region Utilities
    public static void InitAudioDatabase() {
        List<AudioClip> tracks = Resources.LoadAll<AudioClip>( "Ambients" ).ToList();
        // Counts ambient clips only, taken before the SFX clips are appended.
        _numberOfTracks = tracks.Count;

        tracks.AddRange( Resources.LoadAll<AudioClip>( "SFX" ) );

        foreach( var track in tracks ) {
            // For duplicate names the first clip loaded is kept, so an ambient beats an SFX clip
            // of the same name. A second call to InitAudioDatabase adds nothing new.
            if(!_audioDatabase.ContainsKey( track.name )) {
                _audioDatabase.Add( track.name, track );
            }
        }

        Debug.Log( $"AudioDatabase: {_audioDatabase.Count} clips ({_numberOfTracks} ambient)" );
    }

    public static AudioClip ReturnRandomTrack() {
        // Unity's int Random.Range excludes the maximum, so with 5 ambient clips i runs from 1 to
        // 4. ElementAt then walks the dictionary's enumeration to that position.
        int i = Random.Range(1, _numberOfTracks);
        KeyValuePair<string, AudioClip> search = _audioDatabase.ElementAt(i);
        
        return search.Value;
    }
    
    public static AudioClip ReturnCustomAudioDatabaseElement( string audioName ) {
    	// Throws KeyNotFoundException for an unknown name, where GetTrack returns null.
    	return _audioDatabase[audioName];    	
    }

    public static AudioClip GetTrack( string audioId ) {
        if(string.IsNullOrEmpty( audioId )) {
            return null;
        }

        return _audioDatabase.ContainsKey( audioId ) ? _audioDatabase[audioId] : null;
    }
    #endregion
}
