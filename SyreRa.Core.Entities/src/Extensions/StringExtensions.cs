/*
 * String helpers for splicing text, classifying a one-character edit between two versions of a
 * text, blank checks, taking a file name from a Content-Disposition value, and splitting a URL's
 * query into a dictionary. GetTextChangedDetails returns a StringCompareResult whose change type
 * says whether the texts match, differ at equal length, differ in length by more than one, or
 * differ by exactly one added or removed character. Only in that last case does it also report
 * where the change is and which character changed.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreRa.Core.Entities.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Keeps the text before the start, inserts the new text, then appends what lies past the
        /// removed span: "abcdef", start 2, insert "XY", remove 3 gives "abXYf". A start past the
        /// string's length throws.
        /// </summary>
        public static string GetReplacedString(this string originalString, int replaceStartingPosition, string stringToInsertAtPosition, int lengthToRemoveAtPosition)
        {
            var newString = originalString.Substring(0, replaceStartingPosition) + stringToInsertAtPosition;
            newString += originalString.Length > replaceStartingPosition + lengthToRemoveAtPosition ? originalString.Substring(replaceStartingPosition + lengthToRemoveAtPosition) : "";
            return newString;
        }
        public static StringCompareResult GetTextChangedDetails(this string oldText, string newText)
        {
            var stringCompareResult = new StringCompareResult();
            if (oldText == newText)
            {
                stringCompareResult.StringCompareChangeType = StringCompareChangeType.Same;
                stringCompareResult.StartingPosition = -1;
                return stringCompareResult;
            }
            // Equal lengths are reported as edited with no position; length differences above one
            // also skip position detection.
            if (oldText.Length == newText.Length)
            {
                stringCompareResult.StringCompareChangeType = StringCompareChangeType.StringEdited;
                return stringCompareResult;
            }
            if (Math.Abs(oldText.Length - newText.Length) > 1)
            {
                stringCompareResult.StringCompareChangeType = StringCompareChangeType.MoreThanOneCharacterChanged;
                return stringCompareResult;
            }
            string bigString;
            string stringToCompare;
            if (oldText.Length > newText.Length)
            {
                stringCompareResult.StringCompareChangeType = StringCompareChangeType.StringRemoved;
                bigString = oldText;
                stringToCompare = newText;
            }
            else
            {
                stringCompareResult.StringCompareChangeType = StringCompareChangeType.StringAdded;
                stringToCompare = oldText;
                bigString = newText;
            }
            // When the shorter text is a prefix of the longer one, the change is at its end: "abc"
            // to "abcd" gives position 3 and 'd'.
            if (stringToCompare == bigString.Substring(0, stringToCompare.Length))
            {
                stringCompareResult.StartingPosition = stringToCompare.Length;
                stringCompareResult.ChangedCharacter = bigString.Substring(stringToCompare.Length, 1).ToCharArray()[0];
                return stringCompareResult;
            }
            var charsBigString = bigString.ToArray();
            // Walks back from the end, comparing each character of the longer text with the one
            // just before it in the shorter text; the first mismatch marks the change. Example
            // "abc" to "aXbc": i=3 'c' matches 'c', i=2 'b' matches 'b', i=1 'X' differs from 'a',
            // giving position 1 and 'X'.
            for (var i = charsBigString.Length - 1; i > 0; i--)
            {
                if (charsBigString[i].Equals(stringToCompare[i - 1]))
                {
                    continue;
                }
                stringCompareResult.StartingPosition = i;
                stringCompareResult.ChangedCharacter = charsBigString[i];
                return stringCompareResult;
            }
            // Reached only when every later character matched, so the difference is the first
            // character.
            stringCompareResult.StartingPosition = 0;
            stringCompareResult.ChangedCharacter = charsBigString[0];
            return stringCompareResult;
        }

        public static bool IsBlank(this string toCheck)
        {
            return string.IsNullOrWhiteSpace(toCheck) || string.IsNullOrEmpty(toCheck);
        }

        /// <summary>
        /// True for any string that is not null, empty or whitespace-only.
        /// </summary>
        public static bool IsNotBlank(this string toCheck)
        {
            return !toCheck.IsBlank();
        }

        /// <summary>
        /// Gives the same result as IsNotBlank.
        /// </summary>
        public static bool IsPopulated(this string toCheck)
        {
            return !string.IsNullOrWhiteSpace(toCheck) && !string.IsNullOrEmpty(toCheck);
        }

        /// <summary>
        /// Quotes are stripped and the whole value lowercased, so the name comes back lowercase:
        /// attachment; filename="Photo.JPG" gives photo.jpg.
        /// </summary>
        public static string GetFilename(this string contentDisposition)
        {
            var contentDispo = contentDisposition.Replace("\"", "").ToLowerInvariant();
            var filenameStart = contentDispo.IndexOf("filename=", StringComparison.InvariantCultureIgnoreCase);
            var filenameBegin = filenameStart + "filename=".Length;

            // With no filename= part, or nothing after it, the whole lowercased value plus ".png"
            // is returned.
            if (filenameStart == -1 || filenameBegin > contentDispo.Length - 1)
            {
                return contentDispo + ".png";
            }

            // Everything after filename= is returned, including any later parameters.
            return contentDispo.Substring(filenameBegin);
        }

        public static IDictionary<string, string> GetUrlParameters(this string uri)
        {
            // Splits on ? and &, drops pieces without '=', and splits key from value only at the
            // first '=': "page?a=1&b=x=y&c" gives a→1 and b→x=y. A repeated key makes ToDictionary
            // throw.
            return uri
                .Split(new[] { '?', '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('='))
                .Where(parts => parts.Count() > 1)
                .ToDictionary(parts => parts[0], parts => string.Join("=", parts.Skip(1)));
        }
    }
}
