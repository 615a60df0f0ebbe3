/*
 * One character-level difference: the character, its starting position and change type, which
 * defaults to Same.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Shared
{
    public class StringCompareResult
    {
        public char ChangedCharacter { get; set; }

        public int StartingPosition { get; set; }

        public StringCompareChangeType StringCompareChangeType { get; set; } = StringCompareChangeType.Same;
    }
}
