// Stand-in for the I2 Localization plug-in (package not here).
using UnityEngine;

namespace I2.Loc
{
    /// <summary>Marks a string field as a term key; the editor's picker is not here, so it only keeps the filter.</summary>
    public class TermsPopupAttribute : PropertyAttribute
    {
        public string Filter { get; private set; }

        public TermsPopupAttribute(string filter = null)
        {
            Filter = filter;
        }
    }
}
