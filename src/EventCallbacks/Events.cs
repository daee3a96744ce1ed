/*
 * Payload classes sent through EventSystem, one class per event kind. Listeners subscribe by
 * class.
 */
using CoreGame.Data.Characters;

namespace EventCallbacks
{
    public class AbilityClickedEventInfo : EventInfo
    {
        public DoubleCard ClickedCard;
        public Character AbilityOwner;
        public CardLI CardListItem;
    }

    public class AbilityTargetSelectedEventInfo : EventInfo
    {
        /// <summary>
        /// SelectedAbility is a string, and SelectedTarget is typed object, so listeners must cast
        /// it.
        /// </summary>
        public string SelectedAbility;
        public object SelectedTarget;
    }

    /// <summary>
    /// Has no fields. Raising it only signals that the state was entered.
    /// </summary>
    public class EnteredAbilityResultStateEventInfo : EventInfo
    {
    }

    public class EnterPlayerTurnStateEventInfo : EventInfo
    {
    }

    public class PlayerSpeechRequestedEventInfo : EventInfo
    {
        public string SpeechText;
    }

    public class EnemySpeechRequestedEventInfo : EventInfo
    {
        public string SpeechText;
    }
}
