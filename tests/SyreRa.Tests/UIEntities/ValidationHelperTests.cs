/*
 * Checks that ValidationHelper turns server error codes and exceptions into translated texts. Each
 * result is compared with what TranslateHelper gives for the expected resource key in the current
 * culture. xUnit creates a new instance for every test, so each test gets its own helper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyreRa.Core.Common;
using SyreRa.Core.Entities.Resources;
using SyreRa.Tests.Core;
using SyreRa.UI.Entities.Implementations.Common;
using Xunit;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// How server error codes and exceptions become the messages the screens show.
    /// </summary>
    public class ValidationHelperTests
    {
        /// <summary>
        /// The helper reads its texts through a ResourcesHelper built from TestDevice.
        /// </summary>
        readonly ValidationHelper _helper = new ValidationHelper(new ResourcesHelper(new TestDevice()));

        /// <summary>
        /// Fails the test on a missing or empty text, so two empty lookups can never pass an
        /// equality check by accident.
        /// </summary>
        static string Text(string key)
        {
            var text = TranslateHelper.GetValue(CultureInfo.CurrentCulture, key);
            Assert.NotEmpty(text);
            return text;
        }

        [Fact]
        public void TimeClockCodesAreListedOnePerLine()
        {
            var message = _helper.GetTimeClockErroMessages(new List<int> { -1701, -1713 });

            // Every code's text is followed by a newline, including the last one: for -1701 then
            // -1713 the result is text1, newline, text2, newline, in list order.
            Assert.Equal(Text("ErrorCodeTC-1701") + "\n" + Text("ErrorCodeTC-1713") + "\n", message);
        }

        [Fact]
        public void LostConnectionHasItsOwnMessage()
        {
            // This connection-failure message gets the lost-connection body, and an unrelated
            // message such as boom gets the default body.
            var lost = _helper.GetExceptionErrorMessage(new Exception("Connection failure, please check your network connection."));
            var other = _helper.GetExceptionErrorMessage(new Exception("boom"));

            Assert.Equal(Text("UpdateFail_ConnectionLost_Body"), lost.Content);
            Assert.Equal(Text("Default_Error_Body"), other.Content);
        }

        [Fact]
        public void GeneralFailureCodeOutranksTheOthers()
        {
            // -2001 is last in both lists yet still decides the message, so its position does not
            // matter; the prefix does not appear in Content.
            var purchaseOrder = _helper.GetPurchaseOrderErrorMessage(new List<int> { -2201, -2001 }, "prefix");
            var selection = _helper.GetSpecsAndSelectionSaveErrorMessage(new List<int> { -1617, -2001 });

            Assert.Equal(Text("Default_Error_Body"), purchaseOrder.Content);
            Assert.Equal(Text("Default_Error_Body"), selection.Content);
        }

        [Fact]
        public void ChangedMarkupSettingsReplaceTheWholeSelectionMessage()
        {
            // With -1623 present, the title is the markup-change text even though -1617 is also
            // listed.
            var message = _helper.GetSpecsAndSelectionSaveErrorMessage(new List<int> { -1623, -1617 });

            Assert.Equal(Text("MarkupConfigHasChanged"), message.Title);
        }

        [Fact]
        public void AScheduleCodeHasItsOwnTitleAndMessage()
        {
            var lost = _helper.GetSchedulingErrorMessage(-1423);

            // Title and body come from two different keys and are checked together as one tuple.
            Assert.Equal((Text("ErrorCodeSCT-1423"), Text("ErrorCodeSC-1423")), (lost.Title, lost.Content));
        }
    }
}
