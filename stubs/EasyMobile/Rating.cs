// Stand-in for Easy Mobile's native rating prompt (EasyMobile.MobileNativeRatingRequest,
// RatingDialogContent): no store here, so rating cannot be requested unless a test sets
// MobileNativeRatingRequest.CanRequest; requests are recorded.
using System.Collections.Generic;

namespace EasyMobile
{
    public class RatingDialogContent
    {
        public RatingDialogContent(string title, string message, string lowRatingMessage, string highRatingMessage,
            string postponeButtonText, string refuseButtonText, string rateButtonText, string cancelButtonText,
            string feedbackButtonText)
        {
            Title = title;
            Message = message;
            LowRatingMessage = lowRatingMessage;
            HighRatingMessage = highRatingMessage;
            PostponeButtonText = postponeButtonText;
            RefuseButtonText = refuseButtonText;
            RateButtonText = rateButtonText;
            CancelButtonText = cancelButtonText;
            FeedbackButtonText = feedbackButtonText;
        }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public string LowRatingMessage { get; private set; }
        public string HighRatingMessage { get; private set; }
        public string PostponeButtonText { get; private set; }
        public string RefuseButtonText { get; private set; }
        public string RateButtonText { get; private set; }
        public string CancelButtonText { get; private set; }
        public string FeedbackButtonText { get; private set; }
    }

    public static class MobileNativeRatingRequest
    {
        /// <summary>What CanRequestRating answers; false unless a test sets it.</summary>
        public static bool CanRequest = false;

        /// <summary>Every RequestRating call, in order.</summary>
        public static readonly List<RatingDialogContent> Requests = new List<RatingDialogContent>();

        public static bool CanRequestRating()
        {
            return CanRequest;
        }

        public static void RequestRating(RatingDialogContent content)
        {
            // Shows no dialog, unlike Easy Mobile, whose RequestRating displays the native rating
            // prompt; here the content is only appended to Requests, whether or not CanRequest is
            // true.
            Requests.Add(content);
        }
    }
}
