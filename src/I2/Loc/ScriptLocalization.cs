/*
 * Typed accessors for localized strings, grouped by term category. Every property getter calls the
 * I2 LocalizationManager.GetTranslation with a literal key of the form "Category/Term", where the
 * nested class name gives the category and the property name the term; for example UI.UI_Back
 * passes "UI/UI_Back". Nothing is cached, so each read performs a fresh lookup and reflects the
 * language active at that moment, while a string a caller has already stored keeps the translation
 * it had when read.
 */
namespace I2.Loc
{
  using UnityEngine;

  /// <summary>
  /// Static holder only; its nested classes mirror term categories, and adding a term means adding
  /// a property whose key string matches the term exactly as it appears in the language source.
  /// </summary>
  public static class ScriptLocalization
  {
    /// <summary>
    /// Keyword category, every key prefixed with "Keyword/"; the _descr properties pair with a base
    /// term, such as Keyword_Rage and Keyword_Rage_descr, yet each is a separate lookup with its
    /// own key.
    /// </summary>
    public static class Keyword
    {
      public static string Keyword_Armor { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Armor"); } }
      public static string Keyword_Bleeding { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Bleeding"); } }
      public static string Keyword_Bleeding_descr { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Bleeding_descr"); } }
      public static string Keyword_Blur { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Blur"); } }
      public static string Keyword_Blur_descr { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Blur_descr"); } }
      public static string Keyword_Cards { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Cards"); } }
      public static string Keyword_Counter { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Counter"); } }
      public static string Keyword_Counter_descr { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Counter_descr"); } }
      public static string Keyword_Damage { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Damage"); } }
      public static string Keyword_HP { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_HP"); } }
      /// <summary>
      /// The key is spelled Precize here and must stay identical to the term in the source, or the
      /// lookup no longer finds it.
      /// </summary>
      public static string Keyword_Precize { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Precize"); } }
      public static string Keyword_Precize_descr { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Precize_descr"); } }
      public static string Keyword_Rage { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Rage"); } }
      public static string Keyword_Rage_descr { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Rage_descr"); } }
      public static string Keyword_Shielded { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Shielded"); } }
      public static string Keyword_Shielded_descr { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Shielded_descr"); } }
      public static string Keyword_Weak { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Weak"); } }
      public static string Keyword_Weak_descr { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Weak_descr"); } }
      /// <summary>
      /// Keyword_card is a different key from Keyword_Cards above, differing in more than case, so
      /// each needs its own term.
      /// </summary>
      public static string Keyword_card { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_card"); } }
      public static string Keyword_Bonus { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Bonus"); } }
      public static string Keyword_Basic { get { return LocalizationManager.GetTranslation ("Keyword/Keyword_Basic"); } }
    }
    /// <summary>
    /// UI category: every key begins with "UI/", and most property names already carry a UI_
    /// prefix, giving keys such as "UI/UI_Close"; New_Run is the one without it, keyed as
    /// "UI/New_Run".
    /// </summary>
    public static class UI
    {
      public static string New_Run { get { return LocalizationManager.GetTranslation ("UI/New_Run"); } }
      public static string UI_Back { get { return LocalizationManager.GetTranslation ("UI/UI_Back"); } }
      public static string UI_Cancel { get { return LocalizationManager.GetTranslation ("UI/UI_Cancel"); } }
      public static string UI_Close { get { return LocalizationManager.GetTranslation ("UI/UI_Close"); } }
      public static string UI_Codex { get { return LocalizationManager.GetTranslation ("UI/UI_Codex"); } }
      public static string UI_Confirm { get { return LocalizationManager.GetTranslation ("UI/UI_Confirm"); } }
      public static string UI_Credits { get { return LocalizationManager.GetTranslation ("UI/UI_Credits"); } }
      public static string UI_Deck { get { return LocalizationManager.GetTranslation ("UI/UI_Deck"); } }
      public static string UI_Deck_descr { get { return LocalizationManager.GetTranslation ("UI/UI_Deck_descr"); } }
      public static string UI_Discard_Pile { get { return LocalizationManager.GetTranslation ("UI/UI_Discard_Pile"); } }
      public static string UI_Discard_Pile_descr { get { return LocalizationManager.GetTranslation ("UI/UI_Discard_Pile_descr"); } }
      public static string UI_Draw_Pile { get { return LocalizationManager.GetTranslation ("UI/UI_Draw_Pile"); } }
      public static string UI_Draw_Pile_descr { get { return LocalizationManager.GetTranslation ("UI/UI_Draw_Pile_descr"); } }
      public static string UI_Exit { get { return LocalizationManager.GetTranslation ("UI/UI_Exit"); } }
      public static string UI_Health_Points { get { return LocalizationManager.GetTranslation ("UI/UI_Health_Points"); } }
      public static string UI_Language { get { return LocalizationManager.GetTranslation ("UI/UI_Language"); } }
      public static string UI_Main_Menu { get { return LocalizationManager.GetTranslation ("UI/UI_Main_Menu"); } }
      public static string UI_Money { get { return LocalizationManager.GetTranslation ("UI/UI_Money"); } }
      /// <summary>
      /// Suffix casing varies between _Descr and _descr across these terms; each key must copy
      /// whichever form its term uses.
      /// </summary>
      public static string UI_Money_Descr { get { return LocalizationManager.GetTranslation ("UI/UI_Money_Descr"); } }
      public static string UI_Options { get { return LocalizationManager.GetTranslation ("UI/UI_Options"); } }
      public static string UI_Options_Descr { get { return LocalizationManager.GetTranslation ("UI/UI_Options_Descr"); } }
      public static string UI_Pause { get { return LocalizationManager.GetTranslation ("UI/UI_Pause"); } }
      public static string UI_Quit_Game { get { return LocalizationManager.GetTranslation ("UI/UI_Quit_Game"); } }
      public static string UI_Volume_Master { get { return LocalizationManager.GetTranslation ("UI/UI_Volume_Master"); } }
      public static string UI_Volume_Music { get { return LocalizationManager.GetTranslation ("UI/UI_Volume_Music"); } }
      public static string UI_Volume_SFX { get { return LocalizationManager.GetTranslation ("UI/UI_Volume_SFX"); } }
      /// <summary>
      /// Statistic labels; each getter is independent, so reading several of them makes one lookup
      /// per property read.
      /// </summary>
      public static string UI_Statistic_Accuracy { get { return LocalizationManager.GetTranslation ("UI/UI_Statistic_Accuracy"); } }
      public static string UI_Statistic_Crit { get { return LocalizationManager.GetTranslation ("UI/UI_Statistic_Crit"); } }
      public static string UI_Statistic_Dexterity { get { return LocalizationManager.GetTranslation ("UI/UI_Statistic_Dexterity"); } }
      /// <summary>
      /// The key text Dogde is what the lookup matches; renaming the property alone leaves the key
      /// unchanged, but editing the string needs the same change to the term.
      /// </summary>
      public static string UI_Statistic_Dogde { get { return LocalizationManager.GetTranslation ("UI/UI_Statistic_Dogde"); } }
      public static string UI_Statistic_Domination { get { return LocalizationManager.GetTranslation ("UI/UI_Statistic_Domination"); } }
      public static string UI_Statistic_Protection { get { return LocalizationManager.GetTranslation ("UI/UI_Statistic_Protection"); } }
      public static string UI_Statistic_Strength { get { return LocalizationManager.GetTranslation ("UI/UI_Statistic_Strength"); } }
      public static string UI_Statistic_Will { get { return LocalizationManager.GetTranslation ("UI/UI_Statistic_Will"); } }
      public static string UI_SkillDesc_HP { get { return LocalizationManager.GetTranslation ("UI/UI_SkillDesc_HP"); } }
      public static string UI_SkillDesc_Armor { get { return LocalizationManager.GetTranslation ("UI/UI_SkillDesc_Armor"); } }
      public static string UI_SkillDesc_Stat { get { return LocalizationManager.GetTranslation ("UI/UI_SkillDesc_Stat"); } }
      public static string UI_SkillDesc_Damned { get { return LocalizationManager.GetTranslation ("UI/UI_SkillDesc_Damned"); } }
      public static string UI_SkillDesc_CardAdd { get { return LocalizationManager.GetTranslation ("UI/UI_SkillDesc_CardAdd"); } }
      public static string UI_SkillDesc_StatusEffect { get { return LocalizationManager.GetTranslation ("UI/UI_SkillDesc_StatusEffect"); } }
      /// <summary>
      /// Stele and redraw terms come as title and description pairs, each read through its own key.
      /// </summary>
      public static string UI_turnStele_descr { get { return LocalizationManager.GetTranslation ("UI/UI_turnStele_descr"); } }
      public static string UI_turnStele_title { get { return LocalizationManager.GetTranslation ("UI/UI_turnStele_title"); } }
      public static string UI_Redraw_Descr { get { return LocalizationManager.GetTranslation ("UI/UI_Redraw_Descr"); } }
      public static string UI_Redraw_title { get { return LocalizationManager.GetTranslation ("UI/UI_Redraw_title"); } }
      public static string UI_player_shout_unplayable { get { return LocalizationManager.GetTranslation ("UI/UI_player_shout_unplayable"); } }
      public static string UI_DeckChange_CardCreation_Drag { get { return LocalizationManager.GetTranslation ("UI/UI_DeckChange_CardCreation_Drag"); } }
      /// <summary>
      /// Deck preview filter options; the property name repeats the full term name after the
      /// category prefix.
      /// </summary>
      public static string UI_Deck_preview_Cards_filter_option_Profanum { get { return LocalizationManager.GetTranslation ("UI/UI_Deck_preview_Cards_filter_option_Profanum"); } }
      public static string UI_Deck_preview_Cards_filter_option_Sacrum { get { return LocalizationManager.GetTranslation ("UI/UI_Deck_preview_Cards_filter_option_Sacrum"); } }
      public static string UI_DeckChange_CardCreation_Cancel { get { return LocalizationManager.GetTranslation ("UI/UI_DeckChange_CardCreation_Cancel"); } }
      /// <summary>
      /// The key spelled EmpyAbilitiesError must match the term exactly; whatever GetTranslation
      /// returns for it is passed through unchanged.
      /// </summary>
      public static string UI_DeckChange_CardCreation_EmpyAbilitiesError { get { return LocalizationManager.GetTranslation ("UI/UI_DeckChange_CardCreation_EmpyAbilitiesError"); } }
      public static string UI_AbilitiesPreview_Header { get { return LocalizationManager.GetTranslation ("UI/UI_AbilitiesPreview_Header"); } }
      /// <summary>
      /// Kept apart from UI_Statistic_Strength above; property order has no effect on lookups,
      /// since each getter carries its full key.
      /// </summary>
      public static string UI_Statistic_Strength_descr { get { return LocalizationManager.GetTranslation ("UI/UI_Statistic_Strength_descr"); } }
    }
  }
  
}
