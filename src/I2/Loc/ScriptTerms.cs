/*
 * Holds localization term keys as string constants, grouped into nested static classes whose names
 * match the category prefix before the slash in each key. Game code passes these constants instead
 * of typing the key literals, so a misspelled constant name fails to compile rather than quietly
 * missing a term. Because the members are const, their strings are copied into every calling site
 * at compile time, so editing a value means rebuilding all code that uses it.
 */
namespace I2.Loc
{
	public static class ScriptTerms
	{
		/// <summary>
		/// Each key here has the form "Keyword/&lt;name&gt;"; several terms have a matching
		/// "_descr" key for longer text, while entries such as Armor, Damage or HP have none.
		/// </summary>
		public static class Keyword
		{
			/// <summary>
			/// Only the string value matters for lookup: renaming a constant leaves the key
			/// unchanged, while altering the quoted text points it at a different term.
			/// </summary>
			public const string Keyword_Armor = "Keyword/Keyword_Armor";
			public const string Keyword_Bleeding = "Keyword/Keyword_Bleeding";
			public const string Keyword_Bleeding_descr = "Keyword/Keyword_Bleeding_descr";
			public const string Keyword_Blur = "Keyword/Keyword_Blur";
			public const string Keyword_Blur_descr = "Keyword/Keyword_Blur_descr";
			public const string Keyword_Cards = "Keyword/Keyword_Cards";
			public const string Keyword_Counter = "Keyword/Keyword_Counter";
			public const string Keyword_Counter_descr = "Keyword/Keyword_Counter_descr";
			public const string Keyword_Damage = "Keyword/Keyword_Damage";
			public const string Keyword_HP = "Keyword/Keyword_HP";
			public const string Keyword_Precize = "Keyword/Keyword_Precize";
			public const string Keyword_Precize_descr = "Keyword/Keyword_Precize_descr";
			public const string Keyword_Rage = "Keyword/Keyword_Rage";
			public const string Keyword_Rage_descr = "Keyword/Keyword_Rage_descr";
			public const string Keyword_Shielded = "Keyword/Keyword_Shielded";
			public const string Keyword_Shielded_descr = "Keyword/Keyword_Shielded_descr";
			public const string Keyword_Weak = "Keyword/Keyword_Weak";
			public const string Keyword_Weak_descr = "Keyword/Keyword_Weak_descr";
			/// <summary>
			/// Keyword_card and Keyword_Cards are separate keys that differ in letter case and the
			/// trailing s, so both must be kept exactly as written.
			/// </summary>
			public const string Keyword_card = "Keyword/Keyword_card";
			public const string Keyword_Bonus = "Keyword/Keyword_Bonus";
			public const string Keyword_Basic = "Keyword/Keyword_Basic";
		}
		/// <summary>
		/// Keys here use the "UI/" prefix; most term names repeat the UI_ prefix after the slash,
		/// though New_Run does not.
		/// </summary>
		public static class UI
		{
			public const string New_Run = "UI/New_Run";
			public const string UI_Back = "UI/UI_Back";
			public const string UI_Cancel = "UI/UI_Cancel";
			public const string UI_Close = "UI/UI_Close";
			public const string UI_Codex = "UI/UI_Codex";
			public const string UI_Confirm = "UI/UI_Confirm";
			public const string UI_Credits = "UI/UI_Credits";
			public const string UI_Deck = "UI/UI_Deck";
			public const string UI_Deck_descr = "UI/UI_Deck_descr";
			public const string UI_Discard_Pile = "UI/UI_Discard_Pile";
			public const string UI_Discard_Pile_descr = "UI/UI_Discard_Pile_descr";
			public const string UI_Draw_Pile = "UI/UI_Draw_Pile";
			public const string UI_Draw_Pile_descr = "UI/UI_Draw_Pile_descr";
			public const string UI_Exit = "UI/UI_Exit";
			public const string UI_Health_Points = "UI/UI_Health_Points";
			public const string UI_Language = "UI/UI_Language";
			public const string UI_Main_Menu = "UI/UI_Main_Menu";
			public const string UI_Money = "UI/UI_Money";
			/// <summary>
			/// Money and Options use a "_Descr" suffix with a capital D, unlike the "_descr" keys
			/// elsewhere, so copy the suffix exactly when adding related terms.
			/// </summary>
			public const string UI_Money_Descr = "UI/UI_Money_Descr";
			public const string UI_Options = "UI/UI_Options";
			public const string UI_Options_Descr = "UI/UI_Options_Descr";
			public const string UI_Pause = "UI/UI_Pause";
			public const string UI_Quit_Game = "UI/UI_Quit_Game";
			public const string UI_Volume_Master = "UI/UI_Volume_Master";
			public const string UI_Volume_Music = "UI/UI_Volume_Music";
			public const string UI_Volume_SFX = "UI/UI_Volume_SFX";
			/// <summary>
			/// The statistic keys form one group, and only Strength has a description key, declared
			/// last in this class.
			/// </summary>
			public const string UI_Statistic_Accuracy = "UI/UI_Statistic_Accuracy";
			public const string UI_Statistic_Crit = "UI/UI_Statistic_Crit";
			public const string UI_Statistic_Dexterity = "UI/UI_Statistic_Dexterity";
			public const string UI_Statistic_Dogde = "UI/UI_Statistic_Dogde";
			public const string UI_Statistic_Domination = "UI/UI_Statistic_Domination";
			public const string UI_Statistic_Protection = "UI/UI_Statistic_Protection";
			public const string UI_Statistic_Strength = "UI/UI_Statistic_Strength";
			public const string UI_Statistic_Will = "UI/UI_Statistic_Will";
			/// <summary>
			/// The skill-description keys share the "UI_SkillDesc_" stem, with one key per suffix.
			/// </summary>
			public const string UI_SkillDesc_HP = "UI/UI_SkillDesc_HP";
			public const string UI_SkillDesc_Armor = "UI/UI_SkillDesc_Armor";
			public const string UI_SkillDesc_Stat = "UI/UI_SkillDesc_Stat";
			public const string UI_SkillDesc_Damned = "UI/UI_SkillDesc_Damned";
			public const string UI_SkillDesc_CardAdd = "UI/UI_SkillDesc_CardAdd";
			public const string UI_SkillDesc_StatusEffect = "UI/UI_SkillDesc_StatusEffect";
			public const string UI_turnStele_descr = "UI/UI_turnStele_descr";
			public const string UI_turnStele_title = "UI/UI_turnStele_title";
			public const string UI_Redraw_Descr = "UI/UI_Redraw_Descr";
			public const string UI_Redraw_title = "UI/UI_Redraw_title";
			public const string UI_player_shout_unplayable = "UI/UI_player_shout_unplayable";
			public const string UI_DeckChange_CardCreation_Drag = "UI/UI_DeckChange_CardCreation_Drag";
			public const string UI_Deck_preview_Cards_filter_option_Profanum = "UI/UI_Deck_preview_Cards_filter_option_Profanum";
			public const string UI_Deck_preview_Cards_filter_option_Sacrum = "UI/UI_Deck_preview_Cards_filter_option_Sacrum";
			public const string UI_DeckChange_CardCreation_Cancel = "UI/UI_DeckChange_CardCreation_Cancel";
			public const string UI_AbilitiesPreview_Header = "UI/UI_AbilitiesPreview_Header";
			public const string UI_Statistic_Strength_descr = "UI/UI_Statistic_Strength_descr";
		}
	}
}
