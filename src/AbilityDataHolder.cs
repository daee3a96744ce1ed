/*
 * Stores an Ability as editable text. Unity serializes only serializedContent, and the
 * serialization callbacks convert between that text and Ability through one shared Parser.
 */
using CoreGame.Data.Ability;
using UnityEngine;

[CreateAssetMenu]
public class AbilityDataHolder : ScriptableObject, ISerializationCallbackReceiver {
	private static Parser parser = new Parser();
	public Ability Ability { get; private set; } = new Ability();

	[TextArea( minLines: 4, maxLines: 8 )]
	public string serializedContent;

	public void OnAfterDeserialize() {
		Ability = parser.GetAbility( serializedContent );

		// A null parse result is replaced with an empty Ability.
		if( Ability == null ) {
			Ability = new Ability();
		}
	}

	public void OnBeforeSerialize() {
		if( Ability != null ) {
			serializedContent = parser.ParseToString( Ability );
		}
	}
}
