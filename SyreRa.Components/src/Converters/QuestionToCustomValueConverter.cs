using System;
using System.Globalization;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Comments;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    /// <summary>
    /// Picks QuestionValue for a question: a CommentType of Question, or a Comment that is the
    /// question or the answer of a question thread; OtherValue for anything else.
    /// </summary>
    public class QuestionToCustomValueConverter : IValueConverter
    {
        public object QuestionValue { get; set; }

        public object OtherValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isQuestion = value is CommentType type ? type == CommentType.Question : value is Comment comment && (comment.IsQuestion || comment.IsAnswer);
            return isQuestion ? QuestionValue : OtherValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
