/*
 * Sends named custom events to Unity Analytics. It counts each recorded send, both per event name
 * and in total, and sends a one-off warning event when the running total reaches 99. The params
 * overloads fill a single shared static dictionary, which is cleared and refilled on every such
 * call, and all paths go through SendCustomEventActual. The static constructor sends a version
 * event the first time the class is touched. AnalyticsParameter narrows float and double values to
 * float and caps their size before they are stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Tools.Analytics
{
    using Extensions;

    public static class AnalyticsHelper
    {
        /// <summary>
        /// Public event names that callers pass to the send methods; the strings themselves are
        /// what the analytics service receives.
        /// </summary>
        public const string GameStartedEvent = "Game started";
        public const string RunStartedEvent = "Run started";
        public const string NewRunPlusStartedEvent = "New run plus started";
        public const string NodeSelectedEvent = "Node selected";
        public const string TutorialStage1CompleteEvent = "Tutorial stage 1 complete";
        public const string TutorialStage2CompleteEvent = "Tutorial stage 2 complete";
        public const string TutorialStage3CompleteEvent = "Tutorial stage 3 complete";
        public const string TutorialStage4CompleteEvent = "Tutorial stage 4 complete";
        public const string TutorialStage5CompleteEvent = "Tutorial stage 5 complete";
        public const string TutorialStage6CompleteEvent = "Tutorial stage 6 complete";
        public const string BattleStartedEvent = "Battle started";
        public const string BattleStartedDataEvent = "Battle started data";
        public const string BattleFinishedEvent = "Battle finished";
        public const string BattleFinishedDataEvent = "Battle finished data";
        public const string BattleVictoryEvent = "Battle victory";
        public const string BattleDefeatEvent = "Battle defeat";
        public const string FloorDescentEvent = "Floor descent";
        public const string ActFinishedEvent = "Act finished";
        public const string AnvilOfSoulsVisitedEvent = "Anvil of Souls visited";
        public const string HeroAquiredEvent = "Hero aquired";
        public const string HeroDiedEvent = "Hero died";
        public const string CardAddedEvent = "Card added";
        public const string CardRemovedEvent = "Card removed";
        public const string DeckChangeVisitedEvent = "Deck change visited";
        public const string ShopVisitedEvent = "Shop visited";
        public const string RestSiteVisitedEvent = "Rest site visited";
        public const string MonsterTurnEvent = "Monster turn";
        public const string RunEndedEvent = "Run ended";
        public const string WishlistPopupEvent = "Wishlist popup";

        /// <summary>
        /// Event names sent only from inside this class.
        /// </summary>
        private const string EventsOverflowWarningEvent = "Events overflow warning";
        private const string SessionSummaryEvent = "Session summary";
        private const string VersionEvent = "Current version";

        /// <summary>
        /// Parameter keys for AnalyticsParameter; a key may appear only once per event, because the
        /// shared dictionary is filled with Add.
        /// </summary>
        public const string TotalGameplayHoursTimeParameter = "total gameplay time hours";
        public const string HeroesCountParameter = "heroes count";
        public const string HeroNameParameter = "hero name";
        public const string HealthPointsParameter = "health points";
        public const string HealthPointsAtBeginningParameter = "beginning health points";
        public const string HealthTotalPercentageParameter = "health total percentage";
        public const string HealthLostParameter = "health lost";
        public const string SoulshardsParameter = "soulshards";
        public const string SoulshardsAtBeginningParameter = "beginning soulshards";
        public const string SoulshardsUsedParameter = "soulshards used";
        public const string NodeTypeParameter = "node type";
        public const string NodeCountParameter = "node count";
        public const string FloorNumberParameter = "floor number";
        public const string MoneyTotalEarnedParameter = "money total earned";
        public const string MoneyAvailableParameter = "money available";
        public const string MoneySpentParameter = "money spent";
        public const string XpTotalEarnedParameter = "xp total earned";
        public const string CardsInDeckParameter = "cards in deck";
        public const string CardIdParameter = "card id";
        public const string CardAdditionTypeParameter = "card addition type";
        public const string CardRemovalTypeParameter = "card removal type";
        public const string CardsBoughtParameter = "cards bought";
        public const string CardsPlayedParameter = "cards played";
        public const string BattleNumberParameter = "battle number";
        public const string BattlesCountParameter = "battles count";
        public const string MonsterNameParameter = "monster name";
        public const string MonsterTypeParameter = "monster type";
        public const string MonsterThreatCounterParameter = "monster threat counter";
        public const string MonsterHealthParameter = "monster health";
        public const string MonsterAttackNameParameter = "monster attack name";
        public const string BattleResultParameter = "battle result";
        public const string BattleTurnsElapsedParameter = "battle turns elapsed";
        public const string CampaignDurationParameter = "campaign duration minutes";
        public const string ServiceUsedParameter = "service used";
        public const string TutorialStageSecondsTakenParameter = "tutorial stage seconds taken";
        public const string BattleDurationMinutesParameter = "battle duration minutes";
        public const string StorePageVisitedParameter = "store page visited";
        public const string NewRunPlusCountParameter = "new run plus count";

        private const string SessionLengthParameter = "session length minutes";
        private const string TotalEventsParameter = "events total";
        private const string EventsPerHourParameter = "events per hour";
        private const string MostUsedEventParameter = "most used event";
        private const string VersionNumberParameter = "version number";
        private const string DateVersionNumberParameter = "date version number";

        /// <summary>
        /// Shared, reused parameter buffer, created lazily and cleared on each params send, so its
        /// contents are only valid until the next send.
        /// </summary>
        private static Dictionary<string, object> _customEventParameters;
        /// <summary>
        /// Starts at 1 and goes up by one per recorded send, so it equals recorded sends plus one;
        /// unrecorded sends such as the version event are not counted.
        /// </summary>
        private static int _totalEventsCount = 1;
        /// <summary>
        /// Per-name count of recorded sends, read by GetMostUsedEventName.
        /// </summary>
        private static Dictionary<string, int> _eventsCount = new Dictionary<string, int>(100);

        /// <summary>
        /// Runs once, before the first static member access, so the version event is the first
        /// thing sent through this class.
        /// </summary>
        static AnalyticsHelper()
        {
            SendVersionEvent();
        }

        /// <summary>
        /// Copies each parameter into the shared buffer in order and then passes the buffer itself
        /// on, so events sent this way are always recorded. A repeated parameter name makes
        /// Dictionary.Add throw before anything is sent.
        /// </summary>
        public static AnalyticsResult SendCustomEvent(string eventName, params AnalyticsParameter[] analyticsParameters)
        {
            ReadyParametersDictionary();

            for (int i = 0; i < analyticsParameters.Length; i++)
            {
                AddParameterToDictionary(analyticsParameters[i]);
            }

            return SendCustomEvent(eventName, _customEventParameters);
        }

        /// <summary>
        /// Lets callers supply their own dictionary; passing recordEvent false leaves both counters
        /// untouched.
        /// </summary>
        public static AnalyticsResult SendCustomEvent(string eventName, IDictionary<string, object> parameters, bool recordEvent = true)
        {
            return SendCustomEventActual(eventName, parameters, recordEvent);
        }

        private static AnalyticsResult SendCustomEventActual(string eventName, IDictionary<string, object> parameters, bool recordEvent)
        {
            // The total is checked before this send. For example, after 98 recorded sends the
            // total is 99, so the warning goes out ahead of this event.
            if (_totalEventsCount == 99)
            {
                // The warning is built through the params overload, which clears the shared
                // buffer; if this event's parameters are that buffer, they are copied first so
                // they survive.
                if (ReferenceEquals(parameters, _customEventParameters))
                {
                    parameters = new Dictionary<string, object>(parameters);
                }

                // Raised to 100 while the warning is sent so the nested send does not match the 99
                // check again. If the warning is recorded, the net result is 100 afterwards, so
                // the warning does not repeat.
                _totalEventsCount++;
                SendEventsOverflowWarningEvent();
                _totalEventsCount--;
            }

            AnalyticsResult result = UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);

            // TooManyRequests still counts as usage, while other failures are not recorded. The
            // TooManyItems branch is reached even when recordEvent is false, so oversized events
            // are always logged.
            if (recordEvent && (result == AnalyticsResult.Ok || result == AnalyticsResult.TooManyRequests))
            {
                RecordEventUsage(eventName);
            }
            else if (result == AnalyticsResult.TooManyItems)
            {
                Debug.Log("Too many parameters in custom event " + eventName.WrapInDebugColorTag(Color.yellow) +
                          " result: " + result.ToString().WrapInDebugColorTag(Color.red) + "\nParameters: " +
                          parameters.ContentsToString());
            }

            // Verbose logging of every send and its parameters, colored green on Ok and red
            // otherwise, gated by a settings flag.
            if (AnalyticsHelperSettings.AnalyticsDebug)
            {
                Color resultColor = result == AnalyticsResult.Ok ? Color.green : Color.red;
                Debug.Log("Analytics custom event " + eventName.WrapInDebugColorTag(Color.yellow) + " result: " +
                          result.ToString().WrapInDebugColorTag(resultColor) + "\nParameters: " + parameters.ContentsToString());
            }

            return result;
        }

        private static void SendVersionEvent()
        {
            ReadyVersionedParametersDictionary();
            // Sent with recordEvent false so it does not add to the totals or to the most-used
            // statistics.
            SendCustomEvent(VersionEvent, _customEventParameters, false);
        }

        private static void SendEventsOverflowWarningEvent()
        {
            // Reports session minutes, the current total (100 at this point), events per hour, and
            // the most frequent event name.
            SendCustomEvent(EventsOverflowWarningEvent,
                new AnalyticsParameter(SessionLengthParameter, GetMinutelySessionLength()),
                new AnalyticsParameter(TotalEventsParameter, _totalEventsCount),
                new AnalyticsParameter(EventsPerHourParameter, GetEventsPerHour()),
                new AnalyticsParameter(MostUsedEventParameter, GetMostUsedEventName()));
        }

        private static void SendSessionSummaryEvent()
        {
            SendCustomEvent(SessionSummaryEvent,
                new AnalyticsParameter(SessionLengthParameter, GetMinutelySessionLength()));
        }

        private static void ReadyVersionedParametersDictionary()
        {
            ReadyParametersDictionary();
            AddVersionParameters();
        }

        private static void ReadyParametersDictionary()
        {
            // Created on first use with room for 10 entries; later calls reuse the same instance
            // after clearing it.
            if(_customEventParameters == null)
            {
                _customEventParameters = new Dictionary<string, object>(10);
            }
            else
            {
                _customEventParameters.Clear();
            }
        }

        private static void AddParameterToDictionary(string parameterName, object parameterValue)
        {
            // Add rather than the indexer, so a duplicate name throws instead of overwriting.
            _customEventParameters.Add(parameterName, parameterValue);
        }

        private static void AddParameterToDictionary(AnalyticsParameter parameter)
        {
            _customEventParameters.Add(parameter.Name, parameter.Value);
        }

        private static void AddParametersToDictionary(params AnalyticsParameter[] parameters)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                AddParameterToDictionary(parameters[i]);
            }
        }

        /// <summary>
        /// Appends the game version and date version from GameSettings to the already cleared
        /// buffer.
        /// </summary>
        private static void AddVersionParameters()
        {
            AddParameterToDictionary(VersionNumberParameter, GameSettings.VersionSettings.GameVersion);
            AddParameterToDictionary(DateVersionNumberParameter, GameSettings.VersionSettings.GameDateVersion);
        }

        private static float GetHourlySessionLength()
        {
            // Time.time is in seconds, so dividing by 60 twice gives hours: 5400 seconds gives
            // 1.5.
            return Time.time / 60 / 60;
        }

        private static float GetMinutelySessionLength()
        {
            return Time.time / 60;
        }

        private static float GetEventsPerHour()
        {
            // Total divided by session hours; for example, a total of 100 after 1800 seconds (0.5
            // hours) gives 200.
            return _totalEventsCount / GetHourlySessionLength();
        }

        private static string GetMostUsedEventName()
        {
            // Starts from an empty name with count 0, so the empty name is returned when no event
            // has been recorded.
            KeyValuePair<string, int> mostUsedEvent = new KeyValuePair<string, int>(string.Empty, 0);

            foreach (KeyValuePair<string, int> eventCountData in _eventsCount)
            {
                // A strictly greater comparison means ties keep whichever name the dictionary
                // enumerated first.
                if (eventCountData.Value > mostUsedEvent.Value) mostUsedEvent = eventCountData;
            }

            return mostUsedEvent.Key;
        }

        private static void RecordEventUsage(string eventName)
        {
            // New names are inserted at 0 so the increment below works the same for first and
            // later uses.
            if (_eventsCount.ContainsKey(eventName) == false)
            {
                _eventsCount.Add(eventName, 0);
            }

            _eventsCount[eventName]++;
            _totalEventsCount++;
        }

        public static AnalyticsResult SendEnemyCustomEvent(string enemyName, string eventName, params AnalyticsParameter[] analyticsParameters)
        {
            // The event name is prefixed with the enemy name and a space, so each enemy gets its
            // own counted event name.
            return SendCustomEvent(enemyName + " " + eventName, analyticsParameters);
        }

        public static AnalyticsResult SendFloorCustomEvent(int floorNumber, string eventName, params AnalyticsParameter[] analyticsParameters)
        {
            // Builds names such as "Floor 3 Battle victory" from 3 and BattleVictoryEvent; each
            // floor is tracked as a separate name in the counts.
            return SendCustomEvent($"Floor {floorNumber} {eventName}", analyticsParameters);
        }

        public static AnalyticsResult SendActCustomEvent(int actNumber, string eventName, params AnalyticsParameter[] analyticsParameters)
        {
            // Same pattern as the floor variant, with an "Act N" prefix.
            return SendCustomEvent($"Act {actNumber} {eventName}", analyticsParameters);
        }
    }

    /// <summary>
    /// Immutable name and value pair that feeds the params send overloads.
    /// </summary>
    public class AnalyticsParameter
    {
        /// <summary>
        /// Largest magnitude a float or double parameter may carry; values beyond it in either
        /// direction are clamped to it.
        /// </summary>
        private const float ANALYTICS_SEND_MAX_VALUE = 7.9228163e+28f;

        public readonly string Name;
        public readonly object Value;

        public AnalyticsParameter(string name, object value)
        {
            Name = name;

            // Only float and double are adjusted; ints, strings and other values pass through
            // unchanged.
            if (value is float || value is double)
            {
                // A double is narrowed to float first, so a double beyond float range becomes
                // infinity and is then clamped to the cap below.
                float floatValue = value is double doubleValue ? (float)doubleValue : (float)value;

                // Positive values are capped from above and negatives from below, e.g. 1e30
                // becomes the cap, while -5 stays -5 and is stored as a boxed float.
                if (floatValue >= 0)
                {
                    Value = Mathf.Min(floatValue, ANALYTICS_SEND_MAX_VALUE);
                }
                else
                {
                    Value = Mathf.Max(floatValue, -ANALYTICS_SEND_MAX_VALUE);
                }

            }
            else
            {
                Value = value;
            }
        }
    }
}
