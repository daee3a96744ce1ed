namespace I2.Loc
{
    /// <summary>
    /// ILanguageSource provides the source data used by the localization system.
    /// </summary>
    public interface ILanguageSource
    {
        /// <summary>
        /// Gets or sets the source data.
        /// </summary>
        /// <value>The source data.</value>
        LanguageSourceData SourceData { get; set; }

    }

    /// <summary>
    /// Interface for the localization param manager.
    /// </summary>
    public interface ILocalizationParamsManager
    {
        /// <summary>
        /// Gets the parameter value associated to the param name.
        /// </summary>
        /// <returns>The parameter value.</returns>
        /// <param name="Param">Parameter.</param>
        string GetParameterValue(string Param);
    }
}
