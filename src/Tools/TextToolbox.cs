/*
 * Static string helpers for display and debug output. They format durations as clock strings, pull
 * a signed integer out of free text, insert spaces into camel-case words, give a sign for a value
 * relative to a pivot, and build rich-text color tags whose debug variants become empty outside
 * the Unity editor. They also format numbers with a per-value decimal count and build TextMesh Pro
 * sprite tags.
 */
using System;
using System.Globalization;
using System.Text;
using Extensions;
using UnityEngine;

namespace Tools
{
    public static class TextToolbox
    {
        /// <summary>
        /// Placeholder {0} is seconds, {1} minutes and {2} hours, matching the argument order
        /// passed to string.Format in FormatTimeToString.
        /// </summary>
        private const string HoursTimeFormat = "{2}:{1}:{0}";
        private const string MinutesTimeFormat = "{1}:{0}";
        private const string SecondsTimeFormat = "{0}";

        public static string ColorClosingTag => "</color>";

        /// <summary>
        /// Empty outside the editor, like GetColorOpeningDebugTag, so the opening and closing debug
        /// tags always appear or disappear together.
        /// </summary>
        public static string ColorClosingDebugTag
        {
            get
            {
                if (!Application.isEditor) return "";
                return ColorClosingTag;
            }
        }

        /// <summary>
        /// Minutes are not capped at 59: 3725.5 seconds gives "62:05.5". Milliseconds are left out
        /// when zero, and trailing zeros are dropped.
        /// </summary>
        public static string FormatTimeToMinutesString(float seconds, bool addMiliseconds)
        {
            // A TimeSpan tick is 100 ns, so one second is 10,000,000 ticks. The cast truncates any
            // fraction of a tick.
            TimeSpan t = new TimeSpan((long)(seconds * 10000000));

            StringBuilder str = new StringBuilder(8);
            str.Append(Math.Floor(t.TotalMinutes).ToString("#0"));
            // In ":00" the colon is a literal and 00 pads to two digits, so 5 seconds becomes
            // ":05".
            str.Append(t.Seconds.ToString(":00"));
            if(addMiliseconds && t.Milliseconds>0)
                str.Append("." + t.Milliseconds.ToString("000").TrimEnd('0'));

            return str.ToString();
        }

        /// <summary>
        /// With the defaults, 3725 seconds gives hours=1, remainder 125, minutes=2 and seconds=5.
        /// The !trimMinutes branch pads minutes and seconds, and a non-zero hour picks
        /// HoursTimeFormat, so the result is "1:02:05". For 65 seconds the hour is 0, so the result
        /// is "01:05".
        /// </summary>
        public static string FormatTimeToString(float totalSeconds, bool trimHours = true, bool trimMinutes = false, bool trimSeconds = false)
        {
            int hours = Mathf.FloorToInt(totalSeconds / 3600); ;
            var remainderSeconds = totalSeconds - hours * (3600);

            var minutes = (short)Mathf.Floor(remainderSeconds / 60);
            // Fractional seconds are floored away, so 59.9 shows as 59.
            var seconds = (short)Mathf.Floor(remainderSeconds - minutes * 60);

            string timeFormatting;
            string hoursString = hours.ToString("0");
            string minutesString = minutes.ToString("0");
            string secondsString = seconds.ToString("0");

            // Padding depends only on the first trim flag that is false. A later flag is ignored
            // once an earlier one is false.
            if (!trimHours)
            {
                hoursString = hours.ToString("00");
                minutesString = minutes.ToString("00");
                secondsString = seconds.ToString("00");
            }
            else if (!trimMinutes)
            {
                minutesString = minutes.ToString("00");
                secondsString = seconds.ToString("00");
            }
            else if (!trimSeconds)
            {
                secondsString = seconds.ToString("00");
            }

            // Hours are shown whenever trimHours is false or the hour is non-zero. Minutes are
            // dropped only when trimMinutes is set and the minute is 0.
            if (trimHours)
            {
                if (hours == 0)
                {
                    if (trimMinutes)
                    {
                        if (minutes == 0)
                        {
                            if (trimSeconds)
                            {
                                // With every trim flag set and a total under one second, this
                                // returns an empty string.
                                timeFormatting = seconds == 0 ? string.Empty : SecondsTimeFormat;
                            }
                            else
                            {
                                timeFormatting = SecondsTimeFormat;
                            }
                        }
                        else 
                        {
                            timeFormatting = MinutesTimeFormat;
                        }
                    }
                    else
                    {
                        timeFormatting = MinutesTimeFormat;
                    }
                }
                else
                {
                    timeFormatting = HoursTimeFormat;
                }
            }
            else
            {
                timeFormatting = HoursTimeFormat;
            }

            return string.Format(timeFormatting, secondsString, minutesString, hoursString);
        }

        /// <summary>
        /// Reads the first run of consecutive digits. Example: for "abc-42px", the first digit is
        /// at index 4, the '-' just before it makes the result negative, and 'p' ends the run,
        /// giving -42. With no digits the result is 0. A run too long for int makes int.Parse throw
        /// OverflowException.
        /// </summary>
        public static int ParseNumber(string inputString, bool includeNegativeSign = true)
        {
            int firstDigitPosition = -1;
            string result = inputString;
            bool negative = false;

            for (int i = 0; i < inputString.Length; i++)
            {
                if (firstDigitPosition == -1 && int.TryParse(inputString.Substring(i, 1), out _))
                {
                    // Only a '-' directly before the first digit counts, so "- 7" parses as 7.
                    negative = includeNegativeSign && i > 0 && inputString.Substring(i - 1, 1) == "-";
                    firstDigitPosition = i;
                    result = inputString.Substring(firstDigitPosition);
                }
                else if (firstDigitPosition > -1 && !int.TryParse(inputString.Substring(i, 1), out _))
                {
                    result = inputString.Substring(firstDigitPosition, i - firstDigitPosition);
                    break;
                }
            }

            int tempResult;
            if (firstDigitPosition > -1) tempResult = int.Parse(result);
            else tempResult = 0;

            if (negative) return -tempResult;
            else return tempResult;
        }

        /// <summary>
        /// Example: "myVar" becomes "my Var". With preserveAcronyms, "HTMLParser" becomes "HTML
        /// Parser", because an upper-case letter after an upper-case letter gets a space only when
        /// the next character is lower case. Without it, no spaces are added.
        /// </summary>
        public static string AddSpacesBeforeCapitalLetters(string text, bool preserveAcronyms = true)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            StringBuilder newText = new StringBuilder(text.Length * 2);
            newText.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                if (char.IsUpper(text[i]))
                    if ((text[i - 1] != ' ' && !char.IsUpper(text[i - 1])) ||
                        (preserveAcronyms && char.IsUpper(text[i - 1]) &&
                         i < text.Length - 1 && !char.IsUpper(text[i + 1])))
                        newText.Append(' ');
                newText.Append(text[i]);
            }

            return newText.ToString();
        }

        /// <summary>
        /// Gives an empty string when the value equals the pivot, so no sign is shown.
        /// </summary>
        public static string GetSignString(float value, float pivotValue = 0f)
        {
            if (value > pivotValue) return "+";
            else if (value < pivotValue) return "-";
            else return "";
        }

        public static string GetColorOpeningTag(Color color)
        {
            // ToHtmlStringRGB gives six hex digits, so alpha is dropped from the tag.
            return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">";
        }

        public static string GetColorOpeningDebugTag(Color color)
        {
            if (!Application.isEditor) return "";
            return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">";
        }

        /// <summary>
        /// 根据数字的小数位数生成NumberFormatInfo格式化信息
        /// Returns a <see cref="NumberFormatInfo"/> that best represents a
        /// given number, depending on its precision.
        /// </summary>
        public static NumberFormatInfo GetNumberFormatInfoWithVariableDecimalDigitsCount(float number)
        {
            // The current culture's NumberFormatInfo can be read-only, and Clone returns a
            // writable copy that can take the new decimal count.
            NumberFormatInfo numberFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
            numberFormat.NumberDecimalDigits = NumbersExtensions.GetDecimalPlaces(number);

            return numberFormat;
        }

        public static NumberFormatInfo GetNumberFormatInfoWithVariableDecimalDigitsCount(double number)
        {
            NumberFormatInfo numberFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
            numberFormat.NumberDecimalDigits = NumbersExtensions.GetDecimalPlaces(number);

            return numberFormat;
        }

        /// <summary>
        /// Returns a <see cref="String"/> representing the given
        /// number, formatted as a number and
        /// with a variable number of decimal digits.
        /// </summary>
        public static string GetNumericStringWithLimitedDecimalDigits(float number)
        {
            // The "N" format uses the provider's NumberDecimalDigits and adds group separators.
            // For example, 1234.5 with one decimal place gives "1,234.5" in an en-US culture.
            return number.ToString("N", GetNumberFormatInfoWithVariableDecimalDigitsCount(number));
        }

        public static string GetNumericStringWithLimitedDecimalDigits(double number)
        {
            return number.ToString("N", GetNumberFormatInfoWithVariableDecimalDigitsCount(number));
        }

        /// <summary>
        /// Generates the Text Mesh Pro embedded sprite tag for the given icon index.
        /// 生成TMPro嵌入贴图化字符文本
        /// </summary>
        public static string GetSpriteTextEmbedTag(int iconIndex)
        {
            return $"<sprite={iconIndex}>";
        }
    }
}
