/*
 * Gives each status converter a value and checks what it returns, one converter per theory. The
 * parameter is always null and the culture is invariant.
 */
using System;
using System.Globalization;
using SyreRa.Components.Converters;
using SyreRa.Core.Entities.Enums;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Components
{
    /// <summary>
    /// The status converters the task, media and contact rows rest on.
    /// </summary>
    public class StatusConvertersTests
    {
        /// <summary>
        /// Builder is expected to give the contractor value, and a null user type gives the partner
        /// value rather than failing.
        /// </summary>
        [Theory]
        [InlineData(UserType.Builder, "contractor")]
        [InlineData(UserType.Client, "client")]
        [InlineData(UserType.Partner, "partner")]
        [InlineData(null, "partner")]
        public void UserTypePicksTheRoleValue(UserType? userType, string expected)
        {
            var converter = new UserTypeToCustomValueConverter { ContractorValue = "contractor", ClientValue = "client", PartnerValue = "partner" };

            Assert.Equal(expected, converter.Convert(userType, typeof(string), null, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Null is expected to give None as well, without throwing.
        /// </summary>
        [Theory]
        [InlineData(TaskItemDisplayStatus.Completed, TextDecorations.Strikethrough)]
        [InlineData(TaskItemDisplayStatus.Upcoming, TextDecorations.None)]
        [InlineData(TaskItemDisplayStatus.OverdueActive, TextDecorations.None)]
        [InlineData(TaskItemDisplayStatus.InProgress, TextDecorations.None)]
        [InlineData(null, TextDecorations.None)]
        public void OnlyCompletedTasksAreStruckThrough(TaskItemDisplayStatus? status, TextDecorations expected)
        {
            var converter = new TaskDisplayStatusToTextDecorationsConverter();

            Assert.Equal(expected, converter.Convert(status, typeof(TextDecorations), null, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// None is expected to give an empty string, not null.
        /// </summary>
        [Theory]
        [InlineData(SpecialFileType.None, "")]
        [InlineData(SpecialFileType.Pano, "ThreeSixtyOverlay.png")]
        public void OnlyThreeSixtyMediaGetsAnOverlay(SpecialFileType fileType, string expected)
        {
            var converter = new SpecialFileTypeToOverlayImageConverter();

            Assert.Equal(expected, converter.Convert(fileType, typeof(string), null, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Start and Fill both map to row 0, Center to 1 and End to 2. The second assertion expects
        /// any value that is not a LayoutOptions, here a string, to throw ArgumentException instead
        /// of falling back to a row.
        /// </summary>
        [Theory]
        [InlineData(LayoutAlignment.Start, 0)]
        [InlineData(LayoutAlignment.Center, 1)]
        [InlineData(LayoutAlignment.End, 2)]
        [InlineData(LayoutAlignment.Fill, 0)]
        public void VerticalOptionsMapToRows(LayoutAlignment alignment, int row)
        {
            var converter = new VerticalOptionsToRowConverter();

            Assert.Equal(row, converter.Convert(new LayoutOptions(alignment, false), typeof(int), null, CultureInfo.InvariantCulture));
            Assert.Throws<ArgumentException>(() => converter.Convert("Start", typeof(int), null, CultureInfo.InvariantCulture));
        }
    }
}
