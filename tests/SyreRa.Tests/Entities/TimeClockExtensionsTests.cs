/*
 * Checks TimeClockEntry.Clone: one test fills every writable property by reflection with a
 * non-default value and requires the clone to match on all of them, the other changes a clone's
 * start time and note and requires the original to stay as it was.
 */
using System;
using System.Linq;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.TimeClock;
using Xunit;

namespace SyreRa.Tests.Entities
{
    /// <summary>
    /// Offline time entries are shown through clones, and the queue finds an entry's messages by
    /// its GUID, so a clone must carry every value of the entry.
    /// </summary>
    public class TimeClockExtensionsTests
    {
        [Fact]
        public void CloneCopiesEveryProperty()
        {
            // A property of any type not handled below throws, so a newly added type fails the
            // test instead of going unchecked.
            var entry = new TimeClockEntry();
            // The fixed seed gives the same values on every run.
            var random = new Random(7);
            foreach (var property in typeof(TimeClockEntry).GetProperties().Where(p => p.CanWrite))
            {
                // Nullable properties are unwrapped so an int? or DateTime? gets a value of its
                // underlying type.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // Each value differs from its type's default: strings carry their property's name,
                // ints start at 1 and doubles above 1, so a property the clone leaves unset shows
                // up.
                object value = type == typeof(string) ? property.Name
                    : type == typeof(int) ? random.Next(1, 1000)
                    : type == typeof(double) ? random.NextDouble() + 1
                    : type == typeof(bool) ? true
                    : type == typeof(DateTime) ? new DateTime(2024, 3, 5).AddMinutes(random.Next(1, 1000))
                    : type == typeof(Guid) ? Guid.NewGuid()
                    : type == typeof(Position) ? new Position()
                    : throw new InvalidOperationException($"No test value for {property.Name}");
                property.SetValue(entry, value);
            }

            var clone = entry.Clone();

            Assert.NotSame(entry, clone);
            // All properties are compared, read-only ones too, using object.Equals so boxed values
            // compare by value.
            foreach (var property in typeof(TimeClockEntry).GetProperties())
                Assert.True(Equals(property.GetValue(entry), property.GetValue(clone)), $"{property.Name} was not copied");
        }

        [Fact]
        public void CloneCanBeChangedWithoutTouchingTheEntry()
        {
            var entry = new TimeClockEntry { StartTime = new DateTime(2024, 3, 5, 8, 0, 0), Note = "Framing" };

            var clone = entry.Clone();
            // StartTime is nullable, so its value is shifted by five hours on the clone alone.
            clone.StartTime = clone.StartTime.Value.AddHours(-5);
            clone.Note = "Changed";

            Assert.Equal(new DateTime(2024, 3, 5, 8, 0, 0), entry.StartTime);
            Assert.Equal("Framing", entry.Note);
        }
    }
}
